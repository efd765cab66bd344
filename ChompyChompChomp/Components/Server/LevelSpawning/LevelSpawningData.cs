/*
 * Mutable per-entity record for level spawning: an entity id plus a Spawned flag, which the
 * constructor starts at false.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.LevelSpawning
{
    internal struct LevelSpawningData
    {
        internal EntityId EntityId;
        internal bool Spawned;

        internal LevelSpawningData(EntityId entityId)
        {
            EntityId = entityId;
            Spawned = false;
        }
    }
}
