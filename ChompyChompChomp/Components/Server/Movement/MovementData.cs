/*
 * Per-entity movement state: velocity and current speed in pixels per second.
 * DefaultPixelsPerSecond keeps the constructed speed while PixelsPerSecond may be changed, as the
 * slow-down component does.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Movement
{
    internal struct MovementData
    {
        internal float DefaultPixelsPerSecond;
        internal EntityId EntityId;
        internal float PixelsPerSecond;
        internal Vector2 Velocity;

        internal MovementData(EntityId entityId, float pixelsPerSecond)
        {
            EntityId = entityId;
            PixelsPerSecond = pixelsPerSecond;
            Velocity = Vector2.Zero;
            DefaultPixelsPerSecond = pixelsPerSecond;
        }
    }
}
