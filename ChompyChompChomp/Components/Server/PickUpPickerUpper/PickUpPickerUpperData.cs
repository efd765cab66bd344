/*
 * Per-entity pick-up collection state: the entity id, an eaten flag starting false, and the
 * radius.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper
{
    internal struct PickUpPickerUpperData
    {
        internal float CollisionRadiusSquared;
        internal bool EatenPickUp;
        internal EntityId EntityId;

        internal PickUpPickerUpperData(EntityId entityId, float collisionRadius)
        {
            EntityId = entityId;
            // Kept squared so checks can compare squared distances.
            CollisionRadiusSquared = collisionRadius * collisionRadius;
            EatenPickUp = false;
        }
    }
}
