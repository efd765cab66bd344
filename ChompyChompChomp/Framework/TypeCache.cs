/*
 * Caches typeof(T) once per closed generic type in a static readonly field.
 */
using System;

namespace LorlaZa.ChompyChompChomp.Framework
{
    internal static class TypeCache<T>
    {
        internal static readonly Type Type;

        static TypeCache()
        {
            Type = typeof (T);
        }
    }
}
