/*
 * Moves entities with a simple velocity model. Input becomes acceleration, acceleration steers and
 * ramps up the velocity or friction slows it, and velocity scaled by speed moves the linked
 * position entry. The last non-zero velocity is kept as the facing direction. All per-entity state
 * lives in MovementData, reached by the id that Add returns, and the setters let other code
 * override any field between the update passes.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.Movement
{
    using System;
    using Microsoft.Xna.Framework;
    using LorlaZa.SandwichComponents;
    using LorlaZa.SandwichComponents.Position2D;

    internal sealed class MovementComponent : Component<MovementData>
    {
        #region Fields

        /// <summary>
        /// Vertical travel is scaled by this, so movement up and down the screen covers less
        /// distance than movement across it.
        /// </summary>
        private const float PerspectiveFactor = 0.8F;

        private readonly Position2DComponent position;

        #endregion

        #region Constructors and Destructors

        internal MovementComponent(Position2DComponent position)
        {
            this.position = position;
        }

        #endregion

        #region Public Methods

        internal int Add(int positionId, float pixelsPerSecond)
        {
            return this.AddComponentData(new MovementData(positionId, pixelsPerSecond));
        }

        /// <summary>
        /// Returns the given position moved by velocity times speed times time, with Y scaled by
        /// PerspectiveFactor, and stores nothing; velocity (1,1) at 100 pixels per second for 0.1
        /// from (0,0) gives (10,8).
        /// </summary>
        internal Vector2 NewPosition(int id, Vector2 currentPosition, float elapsedTime)
        {
            MovementData[] data = this.Data;
            currentPosition.X += data[id].Velocity.X * data[id].PixelsPerSecond * elapsedTime;
            currentPosition.Y += data[id].Velocity.Y * data[id].PixelsPerSecond * elapsedTime * PerspectiveFactor;
            return currentPosition;
        }

        internal void SetAcceleration(int id, Vector2 value)
        {
            this.Data[id].Acceleration = value;
        }

        internal void SetDefaultPixelsPerSecond(int id, float value)
        {
            this.Data[id].DefaultPixelsPerSecond = value;
        }

        internal void SetDirection(int id, Vector2 value)
        {
            this.Data[id].Direction = value;
        }

        internal void SetInputAcceleration(int id, Vector2 value)
        {
            this.Data[id].InputAcceleration = value;
        }

        internal void SetPixelsPerSecond(int id, float value)
        {
            this.Data[id].PixelsPerSecond = value;
        }

        internal void SetVelocity(int id, Vector2 value)
        {
            this.Data[id].Velocity = value;
        }

        internal void UpdateAcceleration()
        {
            MovementData[] data = this.Data;
            int numberOfItems = this.NumberOfItems;
            for (int i = 0; i < numberOfItems; i++)
            {
                // Acceleration is overwritten from input on every call, so a value set with
                // SetAcceleration only lasts until the next call here.
                data[i].Acceleration = data[i].InputAcceleration;
            }
        }

        internal void UpdateDirection()
        {
            MovementData[] data = this.Data;
            int numberOfItems = this.NumberOfItems;
            for (int i = 0; i < numberOfItems; i++)
            {
                // A stopped entity keeps its previous direction instead of taking a zero vector.
                if (data[i].Velocity.X != 0F || data[i].Velocity.Y != 0F)
                {
                    data[i].Direction.X = data[i].Velocity.X;
                    data[i].Direction.Y = data[i].Velocity.Y;
                }
            }
        }

        internal void UpdatePosition(float elapsedTime)
        {
            MovementData[] data = this.Data;
            int numberOfItems = this.NumberOfItems;
            for (int i = 0; i < numberOfItems; i++)
            {
                // Reads the current position from the position component and writes the moved one
                // back through SetPosition.
                Vector2 currentPosition = this.NewPosition(i, this.position[data[i].PositionId].CurrentPosition, elapsedTime);
                this.position.SetPosition(data[i].PositionId, currentPosition);
            }
        }

        internal void UpdateVelocity(float elapsedTime)
        {
            MovementData[] data = this.Data;
            int numberOfItems = this.NumberOfItems;
            for (int i = 0; i < numberOfItems; i++)
            {
                // Speed is reset to the default every frame, so a changed PixelsPerSecond only
                // survives if it is set again after this call.
                data[i].PixelsPerSecond = data[i].DefaultPixelsPerSecond;

                if (data[i].Acceleration != Vector2.Zero)
                {
                    // Normalizes the stored acceleration in place, so only its direction matters
                    // from here on.
                    data[i].Acceleration.Normalize();
                    if (data[i].Accelerating)
                    {
                        // While ramping up, the current speed is turned to face the acceleration
                        // and grows by 4 per second. From rest with elapsedTime 0.1 the speed goes
                        // 0.4, 0.8, then 1.2; passing 1 normalizes it and ends the ramp, after
                        // which velocity simply equals the acceleration.
                        float velocityLength = data[i].Velocity.Length();
                        data[i].Velocity.X = (data[i].Acceleration.X * velocityLength)
                                             + (4 * data[i].Acceleration.X * elapsedTime);
                        data[i].Velocity.Y = (data[i].Acceleration.Y * velocityLength)
                                             + (4 * data[i].Acceleration.Y * elapsedTime);

                        if (data[i].Velocity.LengthSquared() > 1F)
                        {
                            data[i].Velocity.Normalize();
                            data[i].Accelerating = false;
                        }
                    }
                    else
                    {
                        data[i].Velocity = data[i].Acceleration;
                    }
                }
                else
                {
                    // With no acceleration, velocity decays by 8 times itself per second. With
                    // elapsedTime 0.1 each frame keeps 20%, so 1 becomes 0.2, 0.04, then 0.008,
                    // which is under 0.01 on both axes and snaps to zero.
                    data[i].Velocity.X -= 8 * data[i].Velocity.X * elapsedTime;
                    data[i].Velocity.Y -= 8 * data[i].Velocity.Y * elapsedTime;
                    if (Math.Abs(data[i].Velocity.X) < 0.01F && Math.Abs(data[i].Velocity.Y) < 0.01F)
                    {
                        data[i].Velocity = Vector2.Zero;
                    }

                    // Any frame without acceleration re-arms the ramp for the next push.
                    data[i].Accelerating = true;
                }
            }
        }

        #endregion
    }
}
