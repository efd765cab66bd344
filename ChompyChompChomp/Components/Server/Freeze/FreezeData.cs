/*
 * Per-entity freeze state. The constructor starts it inactive with no time remaining, and EntityId
 * is fixed once built.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.Freeze
{
  internal struct FreezeData
  {
    internal readonly EntityId EntityId;
    internal bool Activated;
    internal float TimeRemaining;

    internal FreezeData(EntityId entityId)
    {
      EntityId = entityId;
      Activated = false;
      TimeRemaining = 0.0f;
    }
  }
}
