/*
 * Holds per-entity movement state as a struct. PositionId links it to a position entry, and a
 * fixed default speed sits alongside the changeable speed, direction, acceleration, input
 * acceleration and velocity.
 */
namespace LorlaZa.ChompyChompChomp.Components.Movement
{
    using Microsoft.Xna.Framework;

    internal struct MovementData
    {
        internal readonly float DefaultPixelsPerSecond;

        internal readonly int PositionId;

        internal bool Accelerating;

        internal Vector2 Acceleration;

        internal Vector2 Direction;

        internal Vector2 InputAcceleration;

        internal float PixelsPerSecond;

        internal Vector2 Velocity;

        /// <summary>
        /// Starts every vector at zero and Accelerating at false, and sets PixelsPerSecond to 0
        /// rather than to the default speed.
        /// </summary>
        internal MovementData(int positionId, float defaultPixelsPerSecond)
        {
            this.PositionId = positionId;
            this.DefaultPixelsPerSecond = defaultPixelsPerSecond;
            this.PixelsPerSecond = 0.0f;
            this.Direction = Vector2.Zero;
            this.Acceleration = Vector2.Zero;
            this.InputAcceleration = Vector2.Zero;
            this.Velocity = Vector2.Zero;
            this.Accelerating = false;
        }
    }
}
