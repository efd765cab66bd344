/*
 * State for an entity that steps through a list of target indices: the array, the current position
 * in it, and flags for a change that is in progress and one that has finished. Both flags start
 * false.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingTargetChange
{
    using Framework;

    internal struct ChompingTargetChangeData
    {
        internal int CurrentTargetIndex;

        internal EntityId EntityId;

        internal bool TargetChanged;

        internal bool TargetChanging;

        internal int[] Targets;

        /// <summary>
        /// initialIndex is stored without any check against the length of targets. The array is a
        /// reference type, so this struct and the caller share the same array.
        /// </summary>
        internal ChompingTargetChangeData(EntityId entityId, int[] targets, int initialIndex)
        {
            EntityId = entityId;
            CurrentTargetIndex = initialIndex;
            this.Targets = targets;
            TargetChanged = false;
            TargetChanging = false;
        }
    }
}
