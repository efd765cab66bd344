/*
 * Stores, for each collidable entity, the position and movement ids it uses, plus separate flags
 * recording whether it collided along X or along Y.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Levels;

namespace LorlaZa.ChompyChompChomp.Components.Collision
{
    struct CollisionData
    {
        internal CollisionData(int positionId, int movementId)
        {
            this.PositionId = positionId;
            this.MovementId = movementId;
            this.CollidedX = false;
            this.CollidedY = false;
        }

        internal readonly int PositionId;
        internal readonly int MovementId;

        internal bool CollidedX;
        internal bool CollidedY;
    }
}
