/*
 * Holds an entity's velocity state: the acceleration for the current frame, which starts at zero,
 * and an accelerating flag, which starts true.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Velocity
{
    internal struct VelocityData
    {
        internal readonly EntityId EntityId;
        internal Vector2 Acceleration;
        internal bool Accelerating;

        internal VelocityData(EntityId entityId)
        {
            EntityId = entityId;
            Acceleration = Vector2.Zero;
            Accelerating = true;
        }
    }
}
