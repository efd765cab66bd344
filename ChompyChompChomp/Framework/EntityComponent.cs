/*
 * Base for entity components that defers removal of entities. Destroy queues each id at most once.
 * DestroyEntities later drains the queue, calling the derived OnDestroy hook before
 * GameData.Remove drops the entity's data. FrameworkUpdate forwards to the derived Update.
 */
using System.Collections.Generic;

namespace LorlaZa.ChompyChompChomp.Framework
{
    abstract class EntityComponent
    {
        #region Fields and Properties

        protected readonly GameData GameData;
        readonly Queue<EntityId> destroyQueue;

        #endregion

        #region Abstract Methods

        protected abstract void OnDestroy(EntityId entityId);
        protected abstract void Update(float elapsedTime);

        #endregion

        #region Constructor

        protected EntityComponent(GameData gameData)
        {
            GameData = gameData; destroyQueue = new Queue<EntityId>(128);
        }

        #endregion

        #region Internal Methods

        internal void Destroy(EntityId entityId)
        {
            // Contains scans the queue, so a repeated Destroy for the same id before the next
            // drain has no effect.
            if (!destroyQueue.Contains(entityId))
                destroyQueue.Enqueue(entityId);
        }

        internal void DestroyEntities()
        {
            while (destroyQueue.Count > 0)
            {
                var entityId = destroyQueue.Dequeue();
                OnDestroy(entityId);
                GameData.Remove(entityId);
            }
        }

        internal void FrameworkUpdate(float elapsedTime)
        {
            Update(elapsedTime);
        }

        #endregion
    }
}
