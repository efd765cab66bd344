/*
 * Pushes each collidable entity's circle out of every static level block, then clamps it inside a
 * rectangular limit. For each entity it edits the shared position data and, on a side hit, zeroes
 * the matching axis of the movement data. Collisions are resolved repeatedly until a pass over all
 * blocks changes nothing.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.StaticCollision;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Collision
{
    internal sealed class CollisionComponent : ServerComponent<CollisionData>
    {
        /// <summary>
        /// X and Y are the lowest allowed coordinates, while Width and Height are compared as the
        /// highest coordinates, not as sizes added to X and Y.
        /// </summary>
        private Rectangle limit;

        internal CollisionComponent(GameData gameData, Rectangle limit) : base(gameData)
        {
            this.limit = limit;
        }

        internal void Update()
        {
            foreach (DataItem<CollisionData> data in Data)
            {
                // Flags are cleared each update and set by a snap, so each axis can be snapped at
                // most once per update.
                data.Data.CollidedY = false;
                data.Data.CollidedX = false;
                DataItem<PositionData> position = GameData.Get<PositionData>(data.Data.EntityId);

                bool checkCollisions = true;
                // Any push sets checkCollisions, so every block is checked again against the moved
                // position.
                while (checkCollisions)
                {
                    checkCollisions = false;
                    foreach (DataItem<StaticCollisionData> collisionData in GameData.GetAllData<StaticCollisionData>())
                    {
                        foreach (Levels.LevelBlock levelBlock in collisionData.Data.Blocks)
                        {
                            // Gap from the block's edge to the entity centre along each axis,
                            // negative when the centre lies within the block's span; for a block
                            // at x 100 with half width 20, an entity at 125 gives 5.
                            float xDifference = Math.Abs(position.Data.Position.X - levelBlock.PositionX) - levelBlock.HalfWidth;
                            float yDifference = Math.Abs(position.Data.Position.Y - levelBlock.PositionY) - levelBlock.HalfHeight;

                            if (xDifference < data.Data.CollisionRadius && yDifference < data.Data.CollisionRadius)
                            {
                                DataItem<MovementData> movement = GameData.Get<MovementData>(data.Data.EntityId);
                                // A centre inside the block's horizontal span means the hit is on
                                // the top or bottom; the previous Y picks the side it came from.
                                if (xDifference <= 0 && !data.Data.CollidedY)
                                {
                                    // Colliding with a block.
                                    position.Data.Position.Y = position.Data.PreviousPosition.Y < levelBlock.PositionY
                                                                   ? levelBlock.Top - data.Data.CollisionRadius
                                                                   : levelBlock.Bottom + data.Data.CollisionRadius;
                                    movement.Data.Velocity.Y = 0;
                                    data.Data.CollidedY = true;
                                    checkCollisions = true; // Recalculate.
                                }
                                else if (yDifference <= 0 && !data.Data.CollidedX)
                                {
                                    // Colliding with a block.
                                    position.Data.Position.X = position.Data.PreviousPosition.X < levelBlock.PositionX
                                                                   ? levelBlock.Left - data.Data.CollisionRadius
                                                                   : levelBlock.Right + data.Data.CollisionRadius;
                                    movement.Data.Velocity.X = 0;
                                    data.Data.CollidedX = true;
                                    checkCollisions = true; // Recalculate.
                                }
                                else if (xDifference * xDifference + yDifference * yDifference < data.Data.CollisionRadiusSquared - 0.01f)
                                {
                                    // Colliding with a corner.
                                    bool goingRight = levelBlock.PositionX < position.Data.Position.X;
                                    bool goingUp = levelBlock.PositionY < position.Data.Position.Y;
                                    // Outside both spans the nearest point is a block corner, and
                                    // a hit needs the centre closer than the radius, less 0.01 so
                                    // a circle already pushed to exactly the radius does not count
                                    // again. (changeX, changeY) runs from that corner to the
                                    // centre and is rescaled to the radius, so an offset of (3, 4)
                                    // with radius 10 becomes (6, 8).
                                    float changeX = goingRight ? position.Data.Position.X - levelBlock.Right : position.Data.Position.X - levelBlock.Left;
                                    float changeY = goingUp ? position.Data.Position.Y - levelBlock.Bottom : position.Data.Position.Y - levelBlock.Top;
                                    Vector2 pullBack = new Vector2(changeX, changeY);
                                    pullBack = (pullBack * data.Data.CollisionRadius) / pullBack.Length();

                                    position.Data.Position.X = position.Data.Position.X - changeX + pullBack.X;
                                    position.Data.Position.Y = position.Data.Position.Y - changeY + pullBack.Y;

                                    checkCollisions = true; // Recalculate.
                                }
                            }
                        }
                    }
                }

                // After block resolution the centre is clamped one radius inside the limit on each
                // axis; velocity is left unchanged here.
                if (position.Data.Position.X < limit.X + data.Data.CollisionRadius)
                {
                    position.Data.Position.X = limit.X + data.Data.CollisionRadius;
                }
                else if (position.Data.Position.X > limit.Width - data.Data.CollisionRadius)
                {
                    position.Data.Position.X = limit.Width - data.Data.CollisionRadius;
                }

                if (position.Data.Position.Y < limit.Y + data.Data.CollisionRadius)
                {
                    position.Data.Position.Y = limit.Y + data.Data.CollisionRadius;
                }
                else if (position.Data.Position.Y > limit.Height - data.Data.CollisionRadius)
                {
                    position.Data.Position.Y = limit.Height - data.Data.CollisionRadius;
                }
            }
        }
    }
}
