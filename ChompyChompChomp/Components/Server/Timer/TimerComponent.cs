/*
 * Countdown timers measured against a clock value passed to Update. When a timer is stopped,
 * TimeLeft holds the real value and EndTime is recomputed from it on each update. When a timer is
 * running, EndTime holds the real value and TimeLeft is derived from it.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Timer
{
    internal struct TimerData
    {
        internal bool Running;
        internal float EndTime;
        internal float TimeLeft;

        internal float WarningTime;

        internal TimerData(float initialValue)
        {
            TimeLeft = initialValue;
            EndTime = 0;
            Running = false;
            WarningTime = 0;
        }

        /// <summary>
        /// Adds time only while some remains, and only to whichever field currently holds the real
        /// value.
        /// </summary>
        internal void IncreaseTime(float increase)
        {
            if (TimeLeft > 0)
            {
                if (Running)
                    EndTime += increase;
                else
                    TimeLeft += increase;
            }
        }
    }

    internal sealed class TimerComponent : ServerComponent<TimerData>
    {
        internal TimerComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update(float currentTime)
        {
            foreach (DataItem<TimerData> item in Data)
                if (item.Data.Running)
                {
                    item.Data.TimeLeft = item.Data.EndTime - currentTime;
                    // Caps the remaining time at 60: at clock 100 with an end of 175, TimeLeft
                    // becomes 60 and EndTime becomes 160.
                    if (item.Data.TimeLeft > 60)
                    {
                        item.Data.TimeLeft = 60;
                        item.Data.EndTime = (item.Data.TimeLeft + currentTime);
                    }
                }
                else
                    item.Data.EndTime = item.Data.TimeLeft + currentTime;
        }
    }
}
