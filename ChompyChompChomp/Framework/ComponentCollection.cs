/*
 * Keeps one component instance per type, keyed by TypeCache<T>.Type. Adding a type twice throws
 * ArgumentException, and getting a type that was never added throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

namespace LorlaZa.ChompyChompChomp.Framework
{
   sealed class ComponentCollection
   {
      readonly Dictionary<Type, object> items;

      internal ComponentCollection()
      {
         items = new Dictionary<Type, object>(128);
      }

      internal T Add<T>(T item) where T : class
      {
         items.Add(TypeCache<T>.Type, item);
         return item;
      }

      internal T Get<T>() where T : class
      {
         return (T) items[TypeCache<T>.Type];
      }
   }
}
