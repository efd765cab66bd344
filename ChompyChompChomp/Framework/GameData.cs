using System;
using System.Collections.Generic;

namespace LorlaZa.ChompyChompChomp.Framework
{
    /// <summary>
    /// Holds one ServerData&lt;T&gt; store per component type, keyed by T. It also holds the
    /// component collection that EntityFactory reads from.
    /// </summary>
    internal sealed class GameData
    {
        internal readonly EntityId WorldEntityId;

        private readonly ComponentCollection entityComponents;
        private readonly Dictionary<Type, EntityList> keyedItems; 

        internal GameData(EntityId worldEntityId, ComponentCollection entityComponents)
        {
            WorldEntityId = worldEntityId;
            keyedItems = new Dictionary<Type, EntityList>(128);
            this.entityComponents = entityComponents;
        }

        /// <summary>
        /// Throws KeyNotFoundException if AddServerData has not been called for T first.
        /// </summary>
        internal DataItem<T> Add<T>(EntityId entityId, T item) where T : struct
        {
            // the ServerData class looks after the actual data, but it's got to be stored as an EntityList here so it can be stored in
            // one dictionary
            return ((ServerData<T>)keyedItems[TypeCache<T>.Type]).Add(entityId, item);
        }

        internal DataItem<T> AddPersistent<T>(EntityId entityId, T item) where T : struct
        {
            // the ServerData class looks after the actual data, but it's got to be stored as an EntityList here so it can be stored in
            // one dictionary
            return ((ServerData<T>)keyedItems[TypeCache<T>.Type]).Add(entityId, item, true);
        }

        /// <summary>
        /// Each type can be registered once. A second store for the same T makes Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        internal ServerData<T> AddServerData<T>(ServerData<T> item) where T : struct
        {
            keyedItems.Add(TypeCache<T>.Type, item);

            return item;
        }

        internal T EntityFactory<T>() where T : class
        {
            return entityComponents.Get<T>();
        }

        internal DataItem<T> Get<T>(EntityId entityId) where T : struct
        {
            // A KeyNotFoundException gives null rather than propagating. This covers a T with no
            // registered store and the same exception thrown from the store's own Get.
            try
            {
                return ((ServerData<T>)keyedItems[TypeCache<T>.Type]).Get(entityId);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        internal ServerData<T> GetAllData<T>() where T : struct
        {
            return (ServerData<T>)keyedItems[TypeCache<T>.Type];
        }

        /// <summary>
        /// Removes the entity from every registered store, including types it never had data in.
        /// </summary>
        internal void Remove(EntityId entityId)
        {
            foreach (var keyedItem in keyedItems)
            {
                keyedItem.Value.Remove(entityId);
            }
        }
    }
}
