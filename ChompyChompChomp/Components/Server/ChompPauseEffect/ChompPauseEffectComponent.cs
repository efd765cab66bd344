/*
 * Freezes entities while the world's chomp pause runs and puts their motion back afterwards. On
 * the trigger frame each entity's velocity is saved before the zeroing step of that same frame
 * wipes it. While time remains, requested acceleration and velocity are forced to zero every
 * frame. On the finish frame the saved velocity is restored.
 */
using LorlaZa.ChompyChompChomp.Components.Server.ChompPauseTrigger;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Framework;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompPauseEffect
{
    internal sealed class ChompPauseEffectComponent : ServerComponent<ChompPauseEffectData>
    {
        internal ChompPauseEffectComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update()
        {
            DataItem<ChompPauseData> worldData = GameData.Get<ChompPauseData>(GameData.WorldEntityId);

            foreach (DataItem<ChompPauseEffectData> data in Data)
            {
                if (worldData.Data.Triggered)
                {
                    DataItem<MovementData> movementData = GameData.Get<MovementData>(data.Data.EntityId);

                    data.Data.OldVelocity = movementData.Data.Velocity;
                }

                if (worldData.Data.Finished)
                {
                    DataItem<MovementData> movementData = GameData.Get<MovementData>(data.Data.EntityId);

                    // The restored velocity is kept only if TimeRemaining is no longer positive on
                    // this frame, because the zeroing step below runs afterwards.
                    movementData.Data.Velocity = data.Data.OldVelocity;
                }

                if (worldData.Data.TimeRemaining > 0f)
                {
                    DataItem<MovementData> movementData = GameData.Get<MovementData>(data.Data.EntityId);
                    DataItem<MovementControllerData> movementControllerData =
                        GameData.Get<MovementControllerData>(data.Data.EntityId);

                    movementControllerData.Data.RequestedAcceleration.X = 0f;
                    movementControllerData.Data.RequestedAcceleration.Y = 0f;
                    movementData.Data.Velocity = Vector2.Zero;
                }
            }
        }
    }
}
