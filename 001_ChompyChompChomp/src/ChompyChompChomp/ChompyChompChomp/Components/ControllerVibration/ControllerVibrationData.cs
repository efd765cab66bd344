/*
 * Holds the one player index that a vibration entry belongs to, fixed when the entry is
 * constructed.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.ControllerVibration
{
    internal struct ControllerVibrationData
    {
        internal readonly PlayerIndex PlayerIndex;

        internal ControllerVibrationData(PlayerIndex playerIndex)
        {
            this.PlayerIndex = playerIndex;
        }
    }
}
