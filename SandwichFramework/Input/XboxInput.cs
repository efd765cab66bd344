/*
 * Input manager for four gamepads, one for each player index. Device number 0 is PlayerIndex.One
 * and device number 3 is PlayerIndex.Four.
 */
using System.Collections.Generic;

using LorlaZa.SandwichFramework.Input.XBox;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LorlaZa.SandwichFramework.Input
{
    internal sealed class XboxInput : InputManager
    {
        public XboxInput() : base(CreateDevices())
        {
        }

        private static List<InputDevice> CreateDevices()
        {
            return new List<InputDevice>(4)
                {
                    new XBoxGamePad(PlayerIndex.One),
                    new XBoxGamePad(PlayerIndex.Two),
                    new XBoxGamePad(PlayerIndex.Three),
                    new XBoxGamePad(PlayerIndex.Four)
                };
        }
    } 
}
