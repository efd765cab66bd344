/*
 * Holds the end points of a timer's green and yellow bars, both starting at the initial time
 * limit.
 */
namespace LorlaZa.ChompyChompChomp.Components.Entity.Timer
{
    internal struct TimerEntityData
    {
        internal float GreenBarEnd;
        internal float YellowBarEnd;

        internal TimerEntityData(float initialTimeLimit)
        {
            YellowBarEnd = initialTimeLimit;
            GreenBarEnd = initialTimeLimit;
        }
    }
}
