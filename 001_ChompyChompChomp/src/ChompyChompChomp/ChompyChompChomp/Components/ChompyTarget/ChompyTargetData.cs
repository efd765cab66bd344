/*
 * Per-player target record. It pairs readonly ids for the marker's position, movement and arrow,
 * and for the standard, change and end graphics and animations, with mutable targeting state:
 * current, new and enemy targets, a possible-target count and squared distances. PickUpsComponent
 * reads StandardGraphicsId, ChangeGraphicsId and EndGraphicsId to swap the spotlight textures when
 * a player stores or uses a pickup.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.ChompyTarget
{
    internal struct ChompyTargetData
    {
        internal readonly int ArrowGraphicsId;
        internal readonly int ChangeAnimationId;
        internal readonly int ChangeGraphicsId;
        internal readonly int EndAnimationId;
        internal readonly int EndGraphicsId;
        internal readonly int MovementId;
        internal readonly int PositionId;
        internal readonly int StandardAnimationId;
        internal readonly int StandardGraphicsId;
        internal bool Assigned;
        internal bool ChompyIsFacingTarget;
        internal Color Colour;
        /// <summary>
        /// These are squared distances, so comparisons avoid a square root; compare them only with
        /// other squared values.
        /// </summary>
        internal float DistanceToEnemySquared;
        internal float DistanceToTargetSquared;
        internal int Enemy;
        internal int NewTarget;
        internal int PossibeTargets;
        internal int Target;

        internal ChompyTargetData(int positionId, int movementId, Color colour, int arrowGraphicsId, int standardGraphicsId, int changeGraphicsId, int endGraphicsId, int standardAnimationId, int changeAnimationId, int endAnimationId)
        {
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.Colour = colour;
            this.ArrowGraphicsId = arrowGraphicsId;
            this.StandardGraphicsId = standardGraphicsId;
            this.ChangeGraphicsId = changeGraphicsId;
            this.EndGraphicsId = endGraphicsId;
            this.StandardAnimationId = standardAnimationId;
            this.ChangeAnimationId = changeAnimationId;
            this.EndAnimationId = endAnimationId;

            // NewTarget starts at -1 while Target and Enemy start at 0, so NewTarget's unset value
            // differs from that of the other two.
            this.NewTarget = -1;
            this.Assigned = false;
            this.Target = 0;
            this.Enemy = 0;
            this.PossibeTargets = 0;
            this.DistanceToTargetSquared = 0;
            this.DistanceToEnemySquared = 0;
            this.ChompyIsFacingTarget = false;
        }
    }
}
