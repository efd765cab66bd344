/*
 * Each update tests every picker-upper entity against every pick-up, using the squared distance
 * between their positions, and flags both sides on a hit. EatenPickUp is cleared first so it
 * reflects only this update. A pick-up's PickedUp flag is only ever set here. When several
 * picker-uppers overlap one pick-up, the last one visited becomes PickedUpByEntityId.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper
{
  internal sealed class PickUpPickerUpperComponent : ServerComponent<PickUpPickerUpperData>
  {
    internal PickUpPickerUpperComponent(GameData gameData)
        : base(gameData)
    {
    }

    internal void Update()
    {
      foreach(DataItem<PickUpPickerUpperData> pickerUpperItem in Data)
      {
        pickerUpperItem.Data.EatenPickUp = false;
        Vector2 positionAsPlayer = GameData.Get<PositionData>(pickerUpperItem.Data.EntityId).Data.Position;
        foreach(DataItem<PickUpsData> pickUpItem in GameData.GetAllData<PickUpsData>())
        {
          Vector2 positionAsPickUp = GameData.Get<PositionData>(pickUpItem.Data.EntityId).Data.Position;
          float distanceSquared;
          Vector2.DistanceSquared(ref positionAsPlayer, ref positionAsPickUp, out distanceSquared);
          // Comparing squared values avoids a square root, so CollisionRadiusSquared must already
          // hold the radius squared: a radius of 3 means 9. The test is strictly less-than, so an
          // exact touch is not a hit.
          if(distanceSquared < pickerUpperItem.Data.CollisionRadiusSquared)
          {
            pickerUpperItem.Data.EatenPickUp = true;
            pickUpItem.Data.PickedUp = true;
            pickUpItem.Data.PickedUpByEntityId = pickerUpperItem.Data.EntityId;
          }
        }
      }
    }
  }
}
