/*
 * Pulls a player onto a wave-end trigger point once they come close, but only while the world
 * timer has time left. Triggered is cleared every frame and set only on the frame the player is
 * snapped onto the point. Within range, the player's position is moved directly and their
 * requested acceleration and velocity are zeroed, so input and movement cannot fight the pull.
 */
using System;
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Components.Server.MovementController;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.Timer;
using LorlaZa.ChompyChompChomp.Framework;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveEndTrigger
{
    internal sealed class WaveEndTriggerComponent : ServerComponent<WaveEndTriggerData>
    {
        internal WaveEndTriggerComponent(GameData gameData) : base(gameData)
        {
            
        }

        internal void Update(float elapsedTime)
        {
            if (GameData.Get<TimerData>(GameData.WorldEntityId).Data.TimeLeft > 0f)
            {
                foreach (DataItem<WaveEndTriggerData> data in Data)
                {
                    data.Data.Triggered = false;

                    Vector2 position = GameData.Get<PositionData>(data.Data.EntityId).Data.Position;
                    DataItem<PositionData> playerPosition = GameData.Get<PositionData>(data.Data.PlayerEntityId);
                    float distanceSquared;
                    Vector2.DistanceSquared(ref position, ref playerPosition.Data.Position, out distanceSquared);

                    // The range is 40 units, compared as squared distances so no square root is
                    // needed.
                    if (distanceSquared < 40f * 40f)
                    {
                        Vector2 step = position - playerPosition.Data.Position;
                        // Normalizing a zero vector would give NaN, so a player exactly on the
                        // point keeps a zero step; distance and step are then both zero and the
                        // snap branch fires.
                        if (step.X != 0f || step.Y != 0f)
                        {
                            step.Normalize();
                        }

                        step *= 200f * elapsedTime;

                        // Snaps when the pull would reach or overshoot the point. At 200 units per
                        // second and 1/60 second per frame the step is about 3.3 units, so a
                        // player that close lands exactly on the point.
                        if (distanceSquared <= step.LengthSquared())
                        {
                            playerPosition.Data.Position = position;
                            data.Data.Triggered = true;
                        }
                        else
                        {
                            playerPosition.Data.Position = playerPosition.Data.Position + step;
                        }

                        DataItem<MovementControllerData> movementControllerData =
                            GameData.Get<MovementControllerData>(data.Data.PlayerEntityId);
                        movementControllerData.Data.RequestedAcceleration.X = 0f;
                        movementControllerData.Data.RequestedAcceleration.Y = 0f;

                        DataItem<MovementData> movementData = GameData.Get<MovementData>(data.Data.PlayerEntityId);
                        movementData.Data.Velocity.X = 0f;
                        movementData.Data.Velocity.Y = 0f;
                    }
                }
            }
        }
    }
}
