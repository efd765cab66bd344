/*
 * Holds per-entity collision state on the server: a collided flag for each axis, a radius, and
 * that radius squared. The constructor computes the square once (radius 3 gives 9) and starts both
 * flags false.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.Collision
{
    using Framework;

    internal struct CollisionData
    {
        #region Fields

        internal bool CollidedX;
        internal bool CollidedY;
        internal float CollisionRadius;
        internal float CollisionRadiusSquared;
        internal EntityId EntityId;

        #endregion

        #region Constructors and Destructors

        internal CollisionData(EntityId entityId, float collisionRadius)
        {
            this.CollidedX = false;
            this.CollidedY = false;
            this.CollisionRadius = collisionRadius;
            this.CollisionRadiusSquared = collisionRadius * collisionRadius;
            this.EntityId = entityId;
        }

        #endregion
    }
}
