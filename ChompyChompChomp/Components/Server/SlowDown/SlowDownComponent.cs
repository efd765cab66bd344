/*
 * Applies timed slow-downs. While an entry has time left, each update subtracts the elapsed time
 * and, if some time remains, halves the current speed in that entity's movement data.
 */
using LorlaZa.ChompyChompChomp.Components.Server.Movement;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.SlowDown
{
    internal sealed class SlowDownComponent : ServerComponent<SlowDownData>
    {
        internal SlowDownComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update(float elapsedTime)
        {
            foreach (DataItem<SlowDownData> item in Data)
                if (item.Data.TimeRemaining > 0)
                {
                    item.Data.TimeRemaining -= elapsedTime;

                    // Time is floored at zero, and the update that runs it out leaves the speed
                    // alone.
                    if (item.Data.TimeRemaining <= 0)
                        item.Data.TimeRemaining = 0;
                    else
                        GameData.Get<MovementData>(item.Data.EntityId).Data.PixelsPerSecond *= 0.5f;
                }
        }
    }
}
