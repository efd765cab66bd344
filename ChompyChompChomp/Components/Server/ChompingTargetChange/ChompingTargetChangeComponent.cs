/*
 * Moves each entity's target list on by one when its TargetChanging flag is set, and copies the
 * new target into that entity's ChompingTargetData.TargetType1. TargetChanged is cleared at the
 * start of every update, so it is true only for the update that made the change.
 */
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget;
using LorlaZa.ChompyChompChomp.Framework;


namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingTargetChange
{
   sealed class ChompingTargetChangeComponent : ServerComponent<ChompingTargetChangeData>
   {
      internal ChompingTargetChangeComponent(GameData gameData)
         : base(gameData)
      {}

      internal void Update()
      {
         foreach (DataItem<ChompingTargetChangeData> item in Data)
         {
            item.Data.TargetChanged = false;
            if (item.Data.TargetChanging)
            {
               // The index wraps round: with three targets, index 2 becomes 0. An empty Targets
               // array makes the modulo throw DivideByZeroException.
               item.Data.CurrentTargetIndex = (item.Data.CurrentTargetIndex + 1)%item.Data.Targets.Length;
               GameData.Get<ChompingTargetData>(item.Data.EntityId).Data.TargetType1 =
                  item.Data.Targets[item.Data.CurrentTargetIndex];
               item.Data.TargetChanged = true;
               item.Data.TargetChanging = false;
            }
         }
      }
   }
}
