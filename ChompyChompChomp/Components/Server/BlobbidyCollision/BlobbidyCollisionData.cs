/*
 * Pairs an entity id with its collision radius; both fields remain writable after construction.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCollision
{
   struct BlobbidyCollisionData
   {
      internal float CollisionRadius;
      internal EntityId EntityId;

      internal BlobbidyCollisionData(EntityId entityId, float collisionRadius)
      {
         EntityId = entityId;
         CollisionRadius = collisionRadius;
      }
   }
}
