/*
 * For every stun item, sets that entity's movement-disable timer to its StunTime whenever its
 * ChompingData has Chomped above zero. This restarts the countdown on each update while that
 * holds.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Components.Server.Chomping;
using LorlaZa.ChompyChompChomp.Components.Server.DisableMovement;
using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingStun
{
  internal sealed class ChompingStunComponent : ServerComponent<ChompingStunData>
  {
    internal ChompingStunComponent(GameData gameData)
        : base(gameData)
    {
    }

    internal void Update()
    {
      foreach(DataItem<ChompingStunData> dataItem in Data)
      {
        DataItem<ChompingData> chomping = GameData.Get<ChompingData>(dataItem.Data.EntityId);
        DataItem<DisableMovementData> disableMovement = GameData.Get<DisableMovementData>(dataItem.Data.EntityId);
        // This assumes both lookups found data for the entity. The timer is only set here and is
        // never cleared.
        if(chomping.Data.Chomped > 0)
          disableMovement.Data.TimeRemaining = dataItem.Data.StunTime;
      }
    }
  }
}
