/*
 * Counts down the bonus round timers stored in this server component's data, subtracting the
 * elapsed time once per Update call.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BonusRoundTimer
{
    internal sealed class BonusRoundTimerComponent : ServerComponent<BonusRoundTimerData>
    {
        public BonusRoundTimerComponent(GameData gameData) : base(gameData)
        {
        }

        internal void Update(float elapsedTime)
        {
            foreach (DataItem<BonusRoundTimerData> dataItem in Data)
            {
                // Timers at or below zero stop counting, but the last step can overshoot: 0.5
                // minus 0.8 leaves -0.3.
                if (dataItem.Data.TimeLeft > 0)
                {
                    dataItem.Data.TimeLeft -= elapsedTime;
                }
            }
        }
    }
}
