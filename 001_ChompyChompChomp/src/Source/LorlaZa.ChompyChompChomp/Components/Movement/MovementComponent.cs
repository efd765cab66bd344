/*
 * Holds each entity's motion state and turns input into movement once per frame.
 * UpdateAcceleration copies the input acceleration. UpdateVelocity turns it into a velocity of at
 * most unit length, with a short ramp-up or a decay towards zero. UpdateDirection remembers the
 * last non-zero velocity, and UpdatePosition moves the linked position entry by velocity times
 * speed times elapsed time. UpdateVelocity resets speed to its default, so a change made through
 * SetPixelsPerSecond, such as the sticky pool's slowdown, lasts only until its next call.
 */
namespace LorlaZa.ChompyChompChomp.Components.Movement
{
    using Microsoft.Xna.Framework;
    using SandwichComponents;
    using SandwichComponents.Position2D;
    using Settings;
    using System;

    /// <summary>
    /// A movement component.
    /// </summary>
    internal sealed class MovementComponent : Component<MovementData>
    {
        /// <summary>
        /// PerspectiveFactor
        /// </summary>
        private const float PerspectiveFactor = 0.8f;

        /// <summary>
        /// The position component.
        /// </summary>
        private readonly Position2DComponent position;

        /// <summary>
        /// The settings.
        /// </summary>
        private readonly ChompyChompChompSettings settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="MovementComponent" /> class.
        /// </summary>
        internal MovementComponent(ChompyChompChompSettings settings, Position2DComponent position)
        {
            this.settings = settings;
            this.position = position;
        }

        /// <summary>
        /// Add a movement component.
        /// </summary>
        internal int Add(int positionId, float pixelsPerSecond)
        {
            return AddComponentData(new MovementData(positionId, pixelsPerSecond));
        }

        /// <summary>
        /// Sets the acceleration.
        /// </summary>
        internal void SetAcceleration(int id, Vector2 value)
        {
            Data[id].Acceleration = value;
        }

        /// <summary>
        /// Sets the direction.
        /// </summary>
        internal void SetDirection(int id, Vector2 value)
        {
            Data[id].Direction = value;
        }

        /// <summary>
        /// Sets the input acceleration.
        /// </summary>
        internal void SetInputAcceleration(int id, Vector2 value)
        {
            Data[id].InputAcceleration = value;
        }

        /// <summary>
        /// Sets the pixels per second.
        /// </summary>
        internal void SetPixelsPerSecond(int id, float value)
        {
            Data[id].PixelsPerSecond = value;
        }

        /// <summary>
        /// Sets the velocity.
        /// </summary>
        internal void SetVelocity(int id, Vector2 value)
        {
            // Collision uses this to zero a blocked axis after a push.
            Data[id].Velocity = value;
        }

        /// <summary>
        /// Updates the acceleration.
        /// </summary>
        internal void UpdateAcceleration()
        {
            MovementData[] movementData = Data;
            int totalMovementData = NumberOfItems;

            for (int i = 0; i < totalMovementData; i++)
            {
                // Overwrites Acceleration for every entry, so a value set earlier with
                // SetAcceleration is lost once this runs.
                movementData[i].Acceleration = movementData[i].InputAcceleration;
            }
        }

        /// <summary>
        /// Updates the direction.
        /// </summary>
        internal void UpdateDirection()
        {
            MovementData[] movementData = Data;
            int totalMovementData = NumberOfItems;

            for (int i = 0; i < totalMovementData; i++)
            {
                // Direction is left unchanged while the entity is stopped, so it keeps the last
                // heading.
                if (movementData[i].Velocity.X != 0.0f || movementData[i].Velocity.Y != 0.0f)
                {
                    movementData[i].Direction.X = movementData[i].Velocity.X;
                    movementData[i].Direction.Y = movementData[i].Velocity.Y;
                }
            }
        }

        /// <summary>
        /// Updates the position.
        /// </summary>
        internal void UpdatePosition(float elapsedTime)
        {
            MovementData[] movementData = Data;
            int totalMovementData = NumberOfItems;

            for (int i = 0; i < totalMovementData; i++)
            {
                // Passes the loop index as playerId, which NewPosition uses to index this
                // component's data.
                Vector2 newPosition = NewPosition(i, position[movementData[i].PositionId].CurrentPosition, elapsedTime);

                position.SetPosition(movementData[i].PositionId, newPosition);
            }
        }

        /// <summary>
        /// News the position.
        /// </summary>
        internal Vector2 NewPosition(int playerId, Vector2 currentPosition, float elapsedTime)
        {
            MovementData[] movementData = Data;
            // E.g. velocity (1, 0) at 200 pixels per second over 0.016 s gives a 3.2 pixel step in
            // X.
            currentPosition.X += movementData[playerId].Velocity.X * movementData[playerId].PixelsPerSecond * elapsedTime;
            // Only Y is scaled by PerspectiveFactor 0.8, so the same speed straight down covers
            // 2.56 pixels in that frame.
            currentPosition.Y += (movementData[playerId].Velocity.Y * movementData[playerId].PixelsPerSecond * elapsedTime) * PerspectiveFactor;

            return currentPosition;
        }

        /// <summary>
        /// Updates the velocity.
        /// </summary>
        internal void UpdateVelocity(float elapsedTime)
        {
            MovementData[] movementData = Data;
            int totalMovementData = NumberOfItems;

            for (int i = 0; i < totalMovementData; i++)
            {
                // Reset on every call, before any modifier is applied.
                movementData[i].PixelsPerSecond = movementData[i].DefaultPixelsPerSecond;

                // PlayerSettings is indexed by the movement entry index, so entry i is matched
                // with player i's settings.
                if (settings.PlayerSettings[i].NetworkGamer == null)
                {
                    // Slowed only when there is no network gamer and no player index, and only on
                    // Easy.
                    if (!settings.PlayerSettings[i].PlayerIndex.HasValue && settings.GameConfiguration.Difficulty == Difficulty.Easy)
                    {
                        movementData[i].PixelsPerSecond *= 0.95f; // Cpu is made a little slower on easy.
                    }
                }

                if (movementData[i].Acceleration != Vector2.Zero)
                {
                    // Normalised in place, so the stored acceleration becomes a unit direction.
                    movementData[i].Acceleration.Normalize();

                    if (movementData[i].Accelerating)
                    {
                        float velocityLength = movementData[i].Velocity.Length();
                        // Keeps the current speed, points it along the new direction and adds 4
                        // per second; from rest at 60 frames per second, the speed gains about
                        // 0.067 a frame and passes 1 after about 15 frames.
                        movementData[i].Velocity.X = movementData[i].Acceleration.X * velocityLength + (4.0f * movementData[i].Acceleration.X * elapsedTime);
                        movementData[i].Velocity.Y = movementData[i].Acceleration.Y * velocityLength + (4.0f * movementData[i].Acceleration.Y * elapsedTime);

                        if (movementData[i].Velocity.LengthSquared() > 1.0f)
                        {
                            // Capped at unit length, which ends the ramp; from then on velocity
                            // simply equals the acceleration each frame.
                            movementData[i].Velocity.Normalize();
                            movementData[i].Accelerating = false;
                        }
                    }
                    else
                    {
                        // After the ramp, turns are instant and speed stays at 1.
                        movementData[i].Velocity = movementData[i].Acceleration;
                    }
                }
                else
                {
                    // With no input, velocity loses 8 × elapsed of itself each frame, about 13% at
                    // 60 frames per second.
                    movementData[i].Velocity.X -= 8.0f * movementData[i].Velocity.X * elapsedTime;
                    movementData[i].Velocity.Y -= 8.0f * movementData[i].Velocity.Y * elapsedTime;

                    // Snaps to zero only when both axes are below 0.01.
                    if (Math.Abs(movementData[i].Velocity.X) < 0.01f && Math.Abs(movementData[i].Velocity.Y) < 0.01f)
                    {
                        movementData[i].Velocity = Vector2.Zero;
                    }

                    // Re-arms the ramp, so the next input builds up from whatever speed is left.
                    movementData[i].Accelerating = true;
                }
            }
        }
    }
}
