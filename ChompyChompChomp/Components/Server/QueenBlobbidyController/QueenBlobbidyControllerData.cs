/*
 * Per-entity controller state linked to a fixed PlayerEntityId. EndPoint starts null, so no value
 * is set yet. Acceleration starts at zero, and both can change later.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.QueenBlobbidyController
{
  internal struct QueenBlobbidyControllerData
  {
    internal readonly EntityId EntityId;
    internal readonly EntityId PlayerEntityId;
    internal int? EndPoint;
    internal Vector2 Acceleration;

    internal QueenBlobbidyControllerData(EntityId entityId, EntityId playerEntityId)
    {
      EntityId = entityId;
      PlayerEntityId = playerEntityId;
      EndPoint = null;
      Acceleration = Vector2.Zero;
    }
  }
}
