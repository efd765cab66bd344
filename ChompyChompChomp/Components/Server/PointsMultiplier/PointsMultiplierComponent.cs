/*
 * Raises a player's points multiplier when that player has just eaten a multiplier pick-up. Each
 * update reads every entity with multiplier data and checks the eaten flag on that entity's
 * pick-up data. It then looks through all pick-ups for picked-up multipliers owned by that entity.
 * Each entity needs pick-up picker-upper data and points data.
 */
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper;
using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.PointsMultiplier {
	internal sealed class PointsMultiplierComponent : ServerComponent<PointsMultiplierData> {
		internal PointsMultiplierComponent(GameData gameData) : base(gameData) {
		}

		internal void Update() {
			foreach( DataItem<PointsMultiplierData> item in this.Data ) {
				DataItem<PickUpPickerUpperData> pickUpPickerUpper =
					this.GameData.Get<PickUpPickerUpperData>(item.Data.EntityId);

				// The pick-up scan only runs on an update where the entity's eaten flag is set.
				if( pickUpPickerUpper.Data.EatenPickUp == true ) {
					foreach( DataItem<PickUpsData> pickUp in this.GameData.GetAllData<PickUpsData>() ) {
						if( pickUp.Data.PickUpType == PickUpsComponent.PickUpType.Multiplier &&
						    pickUp.Data.PickedUp == true && pickUp.Data.PickedUpByEntityId == item.Data.EntityId ) {
							// The multiplier rises once for each matching pick-up, so two matching
							// multipliers in one scan raise it twice.
							this.GameData.Get<PointsData>(item.Data.EntityId).Data.IncreaseMultiplier();
						}
					}
				}
			}
		}
	} // PointsMultiplierComponent
} // LorlaZa.ChompyChompChomp.Components.Server.PointsMultiplier
