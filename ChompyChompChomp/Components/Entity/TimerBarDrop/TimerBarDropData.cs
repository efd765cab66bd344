/*
 * Per-drop state: the graphic being faded out and the seconds since the drop was created, which
 * starts at zero.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;

namespace LorlaZa.ChompyChompChomp.Components.Entity.TimerBarDrop
{
    internal sealed class TimerBarDropData
    {
        internal GraphicsData Graphics;
        internal float ElapsedTime;

        internal void Initialise(GraphicsData graphics)
        {
            Graphics = graphics;
            ElapsedTime = 0f;
        }
    }
}
