/*
 * Per-entity state for spawning pick-up combinations: a current type and two counts, all starting
 * at zero, with only the entity id fixed after construction.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpCombinationSpawning
{
    internal struct PickUpCombinationSpawningData
    {
        internal readonly EntityId EntityId;
        internal int CurrentType;
        internal int CurrentTypeCount;
        internal int PreviousTypeCount;

        internal PickUpCombinationSpawningData(EntityId entityId)
        {
            EntityId = entityId;
            CurrentType = 0;
            CurrentTypeCount = 0;
            PreviousTypeCount = 0;
        }
    }
}
