/*
 * Keeps moving entities out of the level's blocks and inside fixed playfield margins, treating
 * each entity as a circle of radius 25 against axis-aligned block rectangles. DetectCollisions
 * reads each entry's current and previous position from the position component and pushes the
 * circle out of any block it reaches. It zeroes velocity on a blocked axis through the movement
 * component and writes both values back. Each entity's sweep over the blocks repeats until a full
 * pass moves nothing, because one push can land it in another block. AddLevelBlocks must be called
 * before DetectCollisions; FixPositions then clamps positions to the screen margins.
 */
namespace LorlaZa.ChompyChompChomp.Components.Collision
{
    using Levels;
    using Microsoft.Xna.Framework;
    using Movement;
    using SandwichComponents;
    using SandwichComponents.Position2D;
    using SandwichFramework;
    using System;

    /// <summary>
    /// A collision component.
    /// </summary>
    internal sealed class CollisionComponent : Component<CollisionData>
    {
        /// <summary>
        /// The movement component.
        /// </summary>
        private readonly MovementComponent movement;

        /// <summary>
        /// The position component.
        /// </summary>
        private readonly Position2DComponent position;

        /// <summary>
        /// The screen bounds.
        /// </summary>
        private readonly ScreenBounds screenBounds;

        /// <summary>
        /// The level blocks.
        /// </summary>
        private LevelBlock[] levelBlocks;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollisionComponent" /> class.
        /// </summary>
        internal CollisionComponent(ScreenBounds screenBounds, Position2DComponent position, MovementComponent movement)
        {
            this.screenBounds = screenBounds;
            this.position = position;
            this.movement = movement;
        }

        /// <summary>
        /// Add a collision component.
        /// </summary>
        internal int Add(int positionId, int movementId)
        {
            return AddComponentData(new CollisionData(positionId, movementId));
        }

        /// <summary>
        /// Adds the level blocks.
        /// </summary>
        internal void AddLevelBlocks(LevelBlock[] newLevelBlocks)
        {
            // Keeps the caller's array itself; a later call replaces it wholesale.
            levelBlocks = newLevelBlocks;
        }

        /// <summary>
        /// Detects the collisions.
        /// </summary>
        internal void DetectCollisions()
        {
            CollisionData[] collisionData = Data;
            int totalCollisionData = NumberOfItems;

            for (int i = 0; i < totalCollisionData; i++)
            {
                // Cleared on every call, so the flags only describe contacts found in this pass.
                collisionData[i].CollidedY = false;
                collisionData[i].CollidedX = false;

                CollisionData currentCollisionData = collisionData[i];
                Vector2 currentPosition = position[currentCollisionData.PositionId].CurrentPosition;
                Vector2 previousPosition = position[currentCollisionData.PositionId].PreviousPosition;

                bool collisionTest = true;

                // Repeats until a full pass over all blocks makes no push; every branch that moves
                // the entity sets collisionTest again.
                while (collisionTest)
                {
                    collisionTest = false;

                    for (int j = 0; j < levelBlocks.Length; j++)
                    {
                        // Gap from the entity centre to the block's nearest vertical edge,
                        // negative when the centre lies within the block's horizontal span; e.g.
                        // block X 200 with HalfWidth 50 and entity X 270 gives 270 - 200 - 50 =
                        // 20.
                        float xDifference = Math.Abs(currentPosition.X - levelBlocks[j].PositionX) - levelBlocks[j].HalfWidth;
                        float yDifference = Math.Abs(currentPosition.Y - levelBlocks[j].PositionY) - levelBlocks[j].HalfHeight;

                        // Both gaps under 25 means the circle's bounding square touches the block;
                        // the branches below decide whether it hit a side or a corner.
                        if (xDifference < 25.0f && yDifference < 25.0f)
                        {
                            // Read per block, so an axis zeroed and written back for an earlier
                            // block stays zero.
                            Vector2 newVelocity = movement[currentCollisionData.MovementId].Velocity;

                            // The centre is within the block's horizontal span, so it is pushed
                            // vertically onto the side it came from, judged by the previous Y;
                            // e.g. previous Y 100 with block Y 200 places the centre at Top - 25.
                            if (xDifference <= 0.0f)
                            {
                                currentPosition.Y = previousPosition.Y < levelBlocks[j].PositionY ? levelBlocks[j].Top - 25.0f : levelBlocks[j].Bottom + 25.0f;
                                newVelocity.Y = 0.0f;
                                collisionData[i].CollidedY = true;
                                collisionTest = true;
                            }
                            else if (yDifference <= 0.0f)
                            {
                                // The centre is within the vertical span, so it is pushed
                                // horizontally to the side given by the previous X, and horizontal
                                // velocity stops.
                                currentPosition.X = previousPosition.X < levelBlocks[j].PositionX ?  levelBlocks[j].Left - 25.0f : levelBlocks[j].Right + 25.0f;
                                newVelocity.X = 0.0f;
                                collisionData[i].CollidedX = true;
                                collisionTest = true;
                            }
                            else if (xDifference * xDifference + yDifference * yDifference < 624.99f)
                            {
                                // Corner case: both gaps are positive and the corner lies within
                                // 25 (squared distance below 625). The 624.99 limit keeps a circle
                                // that was just pushed to exactly 25 from being caught again. When
                                // the block centre is left of the entity, the nearest corner uses
                                // the block's Right edge.
                                bool blockToRight = levelBlocks[j].PositionX < currentPosition.X;
                                bool blockBelow = levelBlocks[j].PositionY < currentPosition.Y;

                                // Together these give the vector from the nearest block corner to
                                // the entity centre.
                                float overlapX = blockToRight ? (currentPosition.X - levelBlocks[j].Right) : (currentPosition.X - levelBlocks[j].Left);
                                float overlapY = blockBelow ? (currentPosition.Y - levelBlocks[j].Bottom) : (currentPosition.Y - levelBlocks[j].Top);

                                Vector2 overlap = new Vector2(overlapX, overlapY);

                                // Rescaled to length 25, so adding -overlap plus the scaled vector
                                // moves the centre along the same line to exactly 25 from the
                                // corner; e.g. (3, 4) becomes (15, 20) and the centre moves by
                                // (12, 16). Velocity is left unchanged in this case.
                                overlap = (overlap * 25.0f) / overlap.Length();

                                currentPosition.X += -overlapX + overlap.X;
                                currentPosition.Y += -overlapY + overlap.Y;

                                collisionTest = true;
                            }

                            // Written for every touching block; the local currentPosition carries
                            // each push on to the blocks tested after it.
                            position.SetPosition(currentCollisionData.PositionId, currentPosition);
                            movement.SetVelocity(currentCollisionData.MovementId, newVelocity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixes the positions.
        /// </summary>
        internal void FixPositions()
        {
            CollisionData[] collisionData = Data;
            int totalCollisionData = NumberOfItems;

            // Clamps every entry on each call, X to the range 126 to Width - 125 and Y to 147 to
            // Height - 86; e.g. with Width 1280 an X of 1200 becomes 1155. The position is written
            // back even when it is unchanged.
            for (int i = 0; i < totalCollisionData; i++)
            {
                Vector2 currentPosition = position[collisionData[i].PositionId].CurrentPosition;

                if (currentPosition.X < 126.0f)
                {
                    currentPosition.X = 126.0f;
                }
                else if (currentPosition.X > screenBounds.Width - 100.0f - 25.0f)
                {
                    currentPosition.X = screenBounds.Width - 100.0f - 25.0f;
                }

                if (currentPosition.Y < 147.0f)
                {
                    currentPosition.Y = 147.0f;
                }
                else if (currentPosition.Y > screenBounds.Height - 61.0f - 25.0f)
                {
                    currentPosition.Y = screenBounds.Height - 61.0f - 25.0f;
                }

                position.SetPosition(collisionData[i].PositionId, currentPosition);
            }
        }
    }
}
