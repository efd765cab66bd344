/*
 * Stores one T per entity with a fixed capacity. The DataItem<T> objects are allocated once and
 * reused, live entries are packed into slots 0 to Count−1, and lookup maps each entity to its
 * slot. Remove closes the gap by moving the last live entry into it. Entities added as persistent
 * are ignored by Remove. The struct enumerator visits only the live slots.
 */
using System.Collections.Generic;

namespace LorlaZa.ChompyChompChomp.Framework
{
   sealed class ServerData<T> : EntityList where T : struct
   {
      readonly DataItem<T>[] data;
      readonly Dictionary<EntityId, int> lookup;
      readonly Dictionary<EntityId, bool> persistentItems;
      int count;

      internal ServerData(int numberOfItems)
      {
         data = new DataItem<T>[numberOfItems];
         lookup = new Dictionary<EntityId, int>(numberOfItems);
         persistentItems = new Dictionary<EntityId, bool>(numberOfItems);
         for (int index = 0; index < numberOfItems; index++)
            data[index] = new DataItem<T>();
      }

      internal int Count
      {
         get { return count; }
      }

      /// <summary>
      /// This indexer does not check against Count; an index at or above Count returns a pooled
      /// entry that holds stale data.
      /// </summary>
      internal DataItem<T> this[int index]
      {
         get { return data[index]; }
      }

      public Enumerator GetEnumerator()
      {
         // The enumerator copies count when it is created, so a later Add or Remove does not
         // change how far it walks.
         return new Enumerator(data, count);
      }

      public void Remove(EntityId entityId)
      {
         if (lookup.ContainsKey(entityId))
         {
            if (persistentItems[entityId])
               return;
            persistentItems.Remove(entityId);
            int index = lookup[entityId];
            lookup.Remove(entityId);
            // For example, with count 5 and slot 1 removed, count drops to 4, slots 1 and 4 swap
            // DataItem objects, and the entity that was in slot 4 is remapped to slot 1. Removing
            // the last slot only decrements count.
            if (index != --count)
            {
               DataItem<T> temp = data[index];
               data[index] = data[count];
               data[count] = temp;
               EntityId entId = new EntityId();
               // A linear search finds the entity that maps to the old last slot.
               foreach (KeyValuePair<EntityId, int> lookups in lookup)
               {
                  if (lookups.Value == count)
                  {
                     entId = lookups.Key;
                     break;
                  }
               }
               lookup[entId] = index;
            }
         }
      }

      internal DataItem<T> Add(EntityId entityId, T item)
      {
         return Add(entityId, item, false);
      }

      /// <summary>
      /// The entry is written into the next pooled slot. A full store throws
      /// IndexOutOfRangeException. A duplicate entity throws ArgumentException from lookup.Add
      /// after the slot's Data has already been overwritten.
      /// </summary>
      internal DataItem<T> Add(EntityId entityId, T item, bool persistent)
      {
         data[count].Data = item;
         lookup.Add(entityId, count);
         persistentItems.Add(entityId, persistent);
         return data[count++];
      }

      /// <summary>
      /// An unknown entity returns null instead of throwing.
      /// </summary>
      internal DataItem<T> Get(EntityId entityId)
      {
         try
         {
            return data[lookup[entityId]];
         }
         catch (KeyNotFoundException)
         {
            return null;
         }
      }

      internal struct Enumerator
      {
         readonly int count;
         readonly DataItem<T>[] items;
         DataItem<T> current;
         int index;

         internal Enumerator(DataItem<T>[] items, int count)
         {
            this.items = items;
            this.count = count;
            index = 0;
            current = null;
         }

         public DataItem<T> Current
         {
            get { return current; }
         }

         public void Dispose()
         {}

         public bool MoveNext()
         {
            if (index < count)
            {
               current = items[index++];
               return true;
            }
            current = null;
            return false;
         }

         public void Reset()
         {
            index = 0;
            current = null;
         }
      }
   }
}
