/*
 * Runs the freeze pick-up. When any player has eaten a freeze pick-up this update, every entity
 * with FreezeData is activated and given 5 seconds of freeze and 5 seconds of disabled movement.
 * After that, each freeze counts down. Activated is rewritten on every update, so it is true only
 * on the frame of the pick-up, and the client ice-block effect relies on that frame to start.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.Freeze
{
    using Framework;

    internal sealed class FreezeComponent : ServerComponent<FreezeData>
    {
        public FreezeComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update(float elapsedTime)
        {
            // One flag covers all players, so a single pick-up freezes every entity that has
            // FreezeData.
            var pickedUpFreeze = false;

            foreach (var player in GameData.GetAllData<Components.Server.Player.PlayerData>())
            {
                var pickUpPickerUpperData = GameData.Get<Components.Server.PickUpPickerUpper.PickUpPickerUpperData>(player.Data.EntityId);

                if (pickUpPickerUpperData.Data.EatenPickUp)
                {
                    foreach (var pickUps in GameData.GetAllData<Components.Server.PickUps.PickUpsData>())
                    {
                        if (pickUps.Data.PickUpType == PickUps.PickUpsComponent.PickUpType.Freeze)
                        {
                            // A freeze pick-up counts only when it is marked picked up and the
                            // player who took it is this player.
                            if (pickUps.Data.PickedUp && pickUps.Data.PickedUpByEntityId == player.Data.EntityId)
                            {
                                pickedUpFreeze = true;
                            }
                        }
                    }
                }
            }

            var waveEndTriggered = GameData.Get<Components.Server.WaveController.WaveControllerData>(GameData.WorldEntityId).Data.WaveEndTriggered;

            foreach (var item in Data)
            {
                item.Data.Activated = pickedUpFreeze;

                if (pickedUpFreeze)
                {
                    var disableMovementData = GameData.Get<Components.Server.DisableMovement.DisableMovementData>(item.Data.EntityId);
                    // The chained assignment sets both timers to 5.0, so another pick-up restarts
                    // the freeze at 5 seconds instead of adding time.
                    disableMovementData.Data.TimeRemaining = item.Data.TimeRemaining = 5.0f;
                }

                // The countdown is clamped at zero, so readers can test for <= 0. For example,
                // 0.01 s left and a 0.016 s frame gives -0.006, which becomes 0. A wave end zeroes
                // the freeze time at once, but this code does not change the DisableMovement time.
                if (item.Data.TimeRemaining > 0.0f)
                {
                    item.Data.TimeRemaining -= elapsedTime;

                    if (waveEndTriggered || item.Data.TimeRemaining <= 0.0f)
                    {
                        item.Data.TimeRemaining = 0.0f;
                    }
                }
            }
        }
    }
}
