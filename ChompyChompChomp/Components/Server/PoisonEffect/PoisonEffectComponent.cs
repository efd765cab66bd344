/*
 * Counts down poison time for each entity. While time remains and no wave end has been triggered,
 * it applies the poison on every update: type 0 halves movement speed, and any other type reverses
 * acceleration.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.PoisonEffect
{
    using Framework;

    internal sealed class PoisonEffectComponent : ServerComponent<PoisonEffectData>
    {
        internal PoisonEffectComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update(float elapsedTime)
        {
            var waveEndTriggered = GameData.Get<Components.Server.WaveController.WaveControllerData>(GameData.WorldEntityId).Data.WaveEndTriggered;

            foreach (var item in Data)
            {
                // Activated is cleared on every update, and nothing in this method sets it again.
                item.Data.Activated = false;

                if (item.Data.TimeRemaining > 0.0f)
                {
                    item.Data.TimeRemaining -= elapsedTime;

                    if (!waveEndTriggered && item.Data.TimeRemaining > 0.0f)
                    {
                        if (item.Data.PoisonType == 0)
                        {
                            var movement = GameData.Get<Components.Server.Movement.MovementData>(item.Data.EntityId);
                            // The halving is applied on every update to whatever value is there at
                            // that moment, for example 200 becomes 100.
                            movement.Data.PixelsPerSecond *= 0.5f;
                        }
                        else
                        {
                            var velocity = GameData.Get<Components.Server.Velocity.VelocityData>(item.Data.EntityId);
                            // Negating both components reverses the direction, for example (3,-2)
                            // becomes (-3,2).
                            velocity.Data.Acceleration.X = -velocity.Data.Acceleration.X;
                            velocity.Data.Acceleration.Y = -velocity.Data.Acceleration.Y;
                        }
                    }
                    else
                    {
                        // An expired timer or a triggered wave end sets the time to exactly zero,
                        // so the effect stops in that same frame.
                        item.Data.TimeRemaining = 0.0f;
                    }
                }
            }
        }
    }
}
