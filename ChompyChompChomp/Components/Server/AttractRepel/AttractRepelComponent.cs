/*
 * Sets each entity's attract-repel flags once per frame from the wave controller and the pickup
 * state. Activated is true only on a frame where an attract-repel pickup picked up by the entity
 * is found. Active stays set across frames until a wave end clears it.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.AttractRepel {
    using Framework;

    using PickUpPickerUpper;

    using PickUps;

    using WaveController;

    internal sealed class AttractRepelComponent : ServerComponent<AttractRepelData> {
        public AttractRepelComponent(GameData gameData) : base(gameData) {
        }

        internal void Update() {
            bool waveEnd = this.GameData.Get<WaveControllerData>(this.GameData.WorldEntityId).Data.WaveEndTriggered;

            foreach (DataItem<AttractRepelData> attractRepel in this.Data) {
                attractRepel.Data.Activated = false;

                // The wave-end check runs before the pickup check, so a pickup eaten on the
                // wave-end frame still leaves Active set.
                if (waveEnd) {
                    attractRepel.Data.Active = false;
                }

                DataItem<PickUpPickerUpperData> pickupPickerUpper = this.GameData.Get<PickUpPickerUpperData>(attractRepel.Data.EntityId);

                if (pickupPickerUpper.Data.EatenPickUp) {
                    foreach (DataItem<PickUpsData> checkPickup in this.GameData.GetAllData<PickUpsData>()) {
                        if (checkPickup.Data.PickUpType == PickUpsComponent.PickUpType.AttractRepel &&
                            checkPickup.Data.PickedUp &&
                            checkPickup.Data.PickedUpByEntityId == attractRepel.Data.EntityId) {
                            attractRepel.Data.Activated = true;
                            attractRepel.Data.Active = true;
                        }
                    }
                }
            }
        }
    }
}
