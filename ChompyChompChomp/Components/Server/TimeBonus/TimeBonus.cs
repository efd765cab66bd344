/*
 * Each update, for each entity with a time-bonus effect, checks whether that entity's picker-upper
 * record reports an eaten pick-up. If so, it scans all pick-ups for time-bonus ones marked as
 * picked up by that same entity and adds time to the timer held on the world entity for each
 * match.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.TimeBonus
{
    #region Using Directives

    

    #endregion

    #region Using Directives

    

    #endregion

    internal sealed class TimeBonusEffectComponent : ServerComponent<TimeBonusEffectData>
    {
        #region Constructors

        internal TimeBonusEffectComponent(GameData gameData) : base(gameData)
        {
        }

        #endregion

        #region Methods

        internal void Update()
        {
            foreach (DataItem<TimeBonusEffectData> item in this.Data)
            {
                DataItem<PickUpPickerUpper.PickUpPickerUpperData> pickUpPickerUpperData =
                    this.GameData.Get<PickUpPickerUpper.PickUpPickerUpperData>(item.Data.EntityId);

                // Without this gate the scan below would run every frame, including frames when
                // nothing was eaten.
                if (pickUpPickerUpperData.Data.EatenPickUp)
                {
                    foreach (
                        DataItem<PickUps.PickUpsData> pickUpsData in
                            this.GameData.GetAllData<PickUps.PickUpsData>())
                    {
                        if (pickUpsData.Data.PickUpType == PickUps.PickUpsComponent.PickUpType.TimeBonus &&
                            pickUpsData.Data.PickedUp && pickUpsData.Data.PickedUpByEntityId == item.Data.EntityId)
                        {
                            // Adds 4.0 per matching pick-up, so two matches in one pass add 8.0.
                            this.GameData.Get<Timer.TimerData>(this.GameData.WorldEntityId).Data.IncreaseTime(4.0f);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
