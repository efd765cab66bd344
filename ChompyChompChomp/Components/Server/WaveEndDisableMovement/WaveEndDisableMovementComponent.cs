/*
 * Stops every registered entity once the world's wave controller reports that the wave end has
 * been triggered and the walk is over. It does this by zeroing each entity's requested
 * acceleration on every Update while that state lasts.
 */
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveEndDisableMovement
{
    /// <summary>
    /// Holds entities still between waves, once the players have walked to their spawn points.
    /// </summary>
    internal sealed class WaveEndDisableMovementComponent : ServerComponent<WaveEndDisableMovementData>
    {
        internal WaveEndDisableMovementComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            DataItem<WaveControllerData> waveController = GameData.Get<WaveControllerData>(GameData.WorldEntityId);

            if (waveController.Data.WaveEndTriggered && !waveController.Data.Walking)
            {
                foreach (DataItem<WaveEndDisableMovementData> item in Data)
                {
                    // Every registered entity must also have MovementControllerData, since its
                    // result is used without a null check.
                    DataItem<MovementControllerData> movementController = GameData.Get<MovementControllerData>(item.Data.EntityId);
                    movementController.Data.RequestedAcceleration.X = 0f;
                    movementController.Data.RequestedAcceleration.Y = 0f;
                }
            }
        }
    }
}
