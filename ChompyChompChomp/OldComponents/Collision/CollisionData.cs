/*
 * Stores a collision radius together with its square, the ids of the position and movement records
 * it applies to, and per-axis collision flags that start false.
 */
#region Using Directives

using System;

#endregion

namespace LorlaZa.ChompyChompChomp.OldComponents.Collision
{
    #region Using Directives

    

    #endregion

    internal struct CollisionData
    {
        #region Fields

        internal readonly Single CollisionRadius;

        internal readonly Single CollisionRadiusSquared;

        internal readonly Int32 MovementId;

        internal readonly Int32 PositionId;

        internal Boolean CollidedX;

        internal Boolean CollidedY;

        #endregion

        #region Constructors

        internal CollisionData(Int32 positionId, Int32 movementId, Single collisionRadius)
        {
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.CollisionRadius = collisionRadius;
            // Precomputed once; a radius of 3 gives 9, and the square of a negative radius is
            // positive.
            this.CollisionRadiusSquared = collisionRadius*collisionRadius;

            // Both axis flags start cleared for a new record.
            this.CollidedX = false;
            this.CollidedY = false;
        }

        #endregion
    }
}
