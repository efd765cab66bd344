/*
 * Turns each human-controlled entity's input into requested acceleration on that entity's
 * MovementControllerData while the world timer has time left. Outside bonus rounds, pressing A
 * also sets the entity's chomping target-change and victim-type-change flags. When time is up,
 * acceleration is set to zero.
 */
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingTargetChange;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictimTypeChange;
using Microsoft.Xna.Framework.Input;

namespace LorlaZa.ChompyChompChomp.Components.Server.HumanController
{
    internal sealed class HumanControllerComponent : ServerComponent<HumanControllerData>
    {
        internal HumanControllerComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            foreach (var data in Data)
            {
                var movement = GameData.Get<MovementControllerData>(data.Data.EntityId);

                // The check uses the single world timer, so every human entity stops at the same
                // moment.
                if (GameData.Get<TimerData>(GameData.WorldEntityId).Data.TimeLeft > 0.0f)
                {
                    movement.Data.RequestedAcceleration.X = data.Data.Input.AxisX;
                    // The vertical axis has its sign flipped, e.g. AxisY 0.5 requests Y
                    // acceleration -0.5.
                    movement.Data.RequestedAcceleration.Y = -data.Data.Input.AxisY;

                    if (!GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.BonusRound &&
                        data.Data.Input.ButtonPressed(Buttons.A))
                    {
                        // Both flags are set together on the same entity from one press.
                        GameData.Get<ChompingTargetChangeData>(data.Data.EntityId).Data.TargetChanging = true;
                        GameData.Get<ChompingVictimTypeChangeData>(data.Data.EntityId).Data.TypeChanged = true;
                    }
                }
                else
                {
                    // Zeroed every frame instead of left unchanged, so the last input does not
                    // keep pushing after time runs out.
                    movement.Data.RequestedAcceleration.X = 0.0f;
                    movement.Data.RequestedAcceleration.Y = 0.0f;
                }
            }
        }
    }
}
