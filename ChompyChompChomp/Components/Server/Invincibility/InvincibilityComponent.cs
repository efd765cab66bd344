/*
 * Grants five seconds of invincibility when an entity eats an invincibility pick-up. It disables
 * the entity's chomping-victim data, counts the time down, and re-enables the data when the time
 * runs out or a wave end is triggered. Activated is true only on the frame the pick-up is matched.
 */
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.PickUpPickerUpper;
using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Invincibility
{
    internal sealed class InvincibilityComponent : ServerComponent<InvincibilityData>
    {
        public InvincibilityComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update(float elapsedTime)
        {
            bool waveEnd = GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.WaveEndTriggered;
            foreach (DataItem<InvincibilityData> invincibilityDataItem in Data)
            {
                invincibilityDataItem.Data.Activated = false;
                DataItem<PickUpPickerUpperData> pickUpDataItem = GameData.Get<PickUpPickerUpperData>(invincibilityDataItem.Data.EntityId);
                if (pickUpDataItem.Data.EatenPickUp)
                {
                    foreach (DataItem<PickUpsData> pickUpDataItem1 in GameData.GetAllData<PickUpsData>())
                    {
                        // Only an Invincibility pick-up marked as picked up by this same entity
                        // counts. Eating any other pick-up leaves invincibility unchanged.
                        if (pickUpDataItem1.Data.PickUpType == PickUpsComponent.PickUpType.Invincibility && pickUpDataItem1.Data.PickedUp && pickUpDataItem1.Data.PickedUpByEntityId == invincibilityDataItem.Data.EntityId)
                        {
                            invincibilityDataItem.Data.Activated = true;
                            // Collecting another one while already invincible restarts the time at
                            // 5 rather than adding to it.
                            invincibilityDataItem.Data.TimeRemaining = 5f;
                            GameData.Get<ChompingVictimData>(invincibilityDataItem.Data.EntityId).Data.Enabled = false;
                        }
                    }
                }
                
                if (invincibilityDataItem.Data.TimeRemaining > 0f)
                {
                    invincibilityDataItem.Data.TimeRemaining -= elapsedTime;
                    // The countdown starts on the pick-up frame itself. A wave end cuts
                    // invincibility short at once, and zeroing the time stops the block from
                    // re-running.
                    if ( waveEnd || invincibilityDataItem.Data.TimeRemaining <= 0f)
                    {
                        GameData.Get<ChompingVictimData>(invincibilityDataItem.Data.EntityId).Data.Enabled = true;
                        invincibilityDataItem.Data.TimeRemaining = 0f;
                    }
                }
            }
        }
    }
}
