/*
 * Resolves overlaps between circular entities and level blocks using separate position and
 * movement components addressed by id. DetectCollisions works on local copies of each entity's
 * position and velocity and writes them back through SetPosition and SetVelocity. It repeats until
 * a full pass over the blocks changes nothing. FixPositions then clamps each centre inside fixed
 * margins of the screen bounds, and SetCollisions lets callers overwrite an entry's collision
 * flags.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichFramework;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;

namespace LorlaZa.ChompyChompChomp.OldComponents.Collision
{
    internal sealed class CollisionComponent : Component<CollisionData>
    {
        private readonly MovementComponent movement;
        private readonly Position2DComponent position;
        private readonly ScreenBounds screenBounds;

        /// <summary>
        /// Must be set through AddLevelBlocks before DetectCollisions runs, since that loop
        /// enumerates this array.
        /// </summary>
        private LevelBlock[] levelBlocks;

        internal CollisionComponent(ScreenBounds screenBounds, Position2DComponent position, MovementComponent movement)
        {
            this.screenBounds = screenBounds;
            this.position = position;
            this.movement = movement;
        }

        internal int Add(int positionId, int movementId, float collisionRadius)
        {
            // Stores the position and movement ids so later passes can look the entity up in those
            // components.
            return AddComponentData(new CollisionData(positionId, movementId, collisionRadius));
        }

        internal void AddLevelBlocks(LevelBlock[] newLevelBlocks)
        {
            // Replaces any previous block set rather than adding to it.
            levelBlocks = newLevelBlocks;
        }

        internal void DetectCollisions()
        {
            CollisionData[] allData = Data;
            for (int index = 0; index < NumberOfItems; index++)
            {
                // Flags are cleared on the array slot before the passes begin, so within an entity
                // each axis can be snapped at most once.
                allData[index].CollidedY = false;
                allData[index].CollidedX = false;
                CollisionData data = allData[index];
                // Position is read once into locals; later pushes update currentPosition, so every
                // block after a push is tested against the moved centre.
                Vector2 currentPosition = position[data.PositionId].CurrentPosition;
                Vector2 previousPosition = position[data.PositionId].PreviousPosition;

                bool checkCollisions = true;
                while (checkCollisions)
                {
                    checkCollisions = false;
                    foreach (LevelBlock levelBlock in levelBlocks)
                    {
                        float xDifference = Math.Abs(currentPosition.X - levelBlock.PositionX) - levelBlock.HalfWidth;
                        float yDifference = Math.Abs(currentPosition.Y - levelBlock.PositionY) - levelBlock.HalfHeight;

                        if (xDifference < Data[index].CollisionRadius && yDifference < Data[index].CollisionRadius)
                        {
                            // Velocity is fetched fresh for every overlapping block and written
                            // back at the end of that block's check.
                            Vector2 velocity = movement[data.MovementId].Velocity;
                            // A centre within the block's horizontal span means a hit on the top
                            // or bottom, with the side chosen by the previous Y.
                            if (xDifference <= 0 && !Data[index].CollidedY)
                            {
                                // Colliding with a block.
                                currentPosition.Y =
                                    previousPosition.Y < levelBlock.PositionY
                                        ? levelBlock.Top - Data[index].CollisionRadius
                                        : levelBlock.Bottom + Data[index].CollisionRadius;
                                velocity.Y = 0;
                                Data[index].CollidedY = true;
                                checkCollisions = true; // Recalculate.
                            }
                            else if (yDifference <= 0 && !Data[index].CollidedX)
                            {
                                // Colliding with a block.
                                currentPosition.X =
                                    previousPosition.X < levelBlock.PositionX
                                        ? levelBlock.Left - Data[index].CollisionRadius
                                        : levelBlock.Right + Data[index].CollisionRadius;
                                velocity.X = 0;
                                Data[index].CollidedX = true;
                                checkCollisions = true; // Recalculate.
                            }
                            else if (xDifference * xDifference + yDifference * yDifference < Data[index].CollisionRadiusSquared - 0.01f)
                            {
                                // Colliding with a corner.
                                bool goingRight = levelBlock.PositionX < currentPosition.X;
                                // Centre outside both spans and within the radius of the nearest
                                // corner, less 0.01: the centre is pushed out along the
                                // corner-to-centre line to exactly one radius away, so an offset
                                // of (3, 4) with radius 10 becomes (6, 8).
                                bool goingUp = levelBlock.PositionY < currentPosition.Y;
                                float changeX = goingRight ? currentPosition.X - levelBlock.Right : currentPosition.X - levelBlock.Left;
                                float changeY = goingUp ? currentPosition.Y - levelBlock.Bottom : currentPosition.Y - levelBlock.Top;
                                Vector2 pullBack = new Vector2(changeX, changeY);
                                pullBack = (pullBack * Data[index].CollisionRadius) / pullBack.Length();

                                currentPosition.X = currentPosition.X - changeX + pullBack.X;
                                currentPosition.Y = currentPosition.Y - changeY + pullBack.Y;
                                checkCollisions = true; // Recalculate.
                            }

                            // Writes back after every overlapping block, even when no branch moved
                            // it.
                            position.SetPosition(data.PositionId, currentPosition);
                            movement.SetVelocity(data.MovementId, velocity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clamps each centre to fixed margins inside the screen bounds: 101 from the left, 100
        /// from the right, 122 from the top and 61 from the bottom, each plus the radius. With
        /// radius 20 the lowest X is 121, and velocity is not touched.
        /// </summary>
        internal void FixPositions()
        {
            CollisionData[] allData = Data;
            int numberOfItems = NumberOfItems;
            for (int index = 0; index < numberOfItems; index++)
            {
                Vector2 currentPosition = position[allData[index].PositionId].CurrentPosition;

                if (currentPosition.X < 101 + allData[index].CollisionRadius)
                {
                    currentPosition.X = 101 + allData[index].CollisionRadius;
                }
                else if (currentPosition.X > screenBounds.Width - 100 - allData[index].CollisionRadius)
                {
                    currentPosition.X = screenBounds.Width - 100 - allData[index].CollisionRadius;
                }

                if (currentPosition.Y < 122 + allData[index].CollisionRadius)
                {
                    currentPosition.Y = 122 + allData[index].CollisionRadius;
                }
                else if (currentPosition.Y > screenBounds.Height - 61 - allData[index].CollisionRadius)
                {
                    currentPosition.Y = screenBounds.Height - 61 - allData[index].CollisionRadius;
                }

                position.SetPosition(allData[index].PositionId, currentPosition);
            }
        }

        /// <summary>
        /// Overwrites the flags of the entry at index id in Data directly.
        /// </summary>
        internal void SetCollisions(int id, bool collidedX, bool collidedY)
        {
            Data[id].CollidedX = collidedX;
            Data[id].CollidedY = collidedY;
        }
    }
}
