/*
 * Names which XNA controller, by PlayerIndex, a vibration entry drives; the index is fixed at
 * construction.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.ControllerVibration
{
   struct ControllerVibrationData
   {
      internal readonly PlayerIndex PlayerIndex;
      internal ControllerVibrationData(PlayerIndex playerIndex)
      {
         PlayerIndex = playerIndex;
      }
   }
}
