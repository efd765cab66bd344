/*
 * Per-entity state for something that can be chomped: its type, a chomp count, who chomped it, and
 * flags for enabled and pick-up spawned.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim
{
    internal struct ChompingVictimData
    {
        internal readonly EntityId EntityId;
        internal int Chomped;
        internal EntityId ChompedByEntityId;
        internal int Type;

        internal bool Enabled;
        internal bool SpawnedPickUp;

        internal ChompingVictimData(EntityId entityId, int type)
        {
            EntityId = entityId;
            Type = type;

            Chomped = 0;
            // Stays the default id until a chomper is recorded.
            ChompedByEntityId = default (EntityId);

            Enabled = true;
            SpawnedPickUp = false;
        }
    }
}
