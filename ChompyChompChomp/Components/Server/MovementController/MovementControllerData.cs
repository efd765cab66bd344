/*
 * Holds the acceleration a controller asks for on an entity. It starts at zero, so a new entity
 * asks for no movement.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.MovementController
{
    using Framework;
    using Microsoft.Xna.Framework;

    internal struct MovementControllerData
    {
        internal EntityId EntityId;

        internal Vector2 RequestedAcceleration;

        internal MovementControllerData(EntityId entityId)
        {
            EntityId = entityId;
            RequestedAcceleration = Vector2.Zero;
        }
    }
}
