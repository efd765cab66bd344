/*
 * Merges a list of input devices, supplied by a subclass, into one device. Direction and button
 * queries check the devices in list order and report true as soon as one matches. The out
 * overloads also return the first matching device, or null when none matches. Both analog axes
 * always read zero. Update passes the elapsed time on to every device.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework.Input;

namespace LorlaZa.SandwichFramework.Input
{
    internal abstract class InputManager : InputDevice
    {
        protected readonly List<InputDevice> inputDevices;

        protected InputManager(List<InputDevice> inputDevices)
        {
            this.inputDevices = inputDevices;
        }

        /// <summary>
        /// The merged manager has no analog value, so callers that need stick axes must read a
        /// single device through GetDevice.
        /// </summary>
        float InputDevice.AxisX
        {
            get
            {
                return 0;
            }
        }

        float InputDevice.AxisY
        {
            get
            {
                return 0;
            }
        }

        bool InputDevice.Down
        {
            get
            {
                foreach (var inputDevice in inputDevices)
                {
                    if (inputDevice.Down)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        bool InputDevice.Left
        {
            get
            {
                foreach (var inputDevice in inputDevices)
                {
                    if (inputDevice.Left)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        bool InputDevice.Right
        {
            get
            {
                foreach (var inputDevice in inputDevices)
                {
                    if (inputDevice.Right)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        bool InputDevice.Up
        {
            get
            {
                foreach (var inputDevice in inputDevices)
                {
                    if (inputDevice.Up)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        internal int NumberOfDevices
        {
            get
            {
                return inputDevices.Count;
            }
        }

        /// <summary>
        /// True when any one device reports the button; the search stops at the first match.
        /// </summary>
        public bool ButtonPressed(Buttons button)
        {
            foreach (var inputDevice in inputDevices)
            {
                if (inputDevice.ButtonPressed(button))
                {
                    return true;
                }
            }

            return false;
        }

        public bool ButtonPressed(Buttons button, Buttons alternateButton)
        {
            foreach (var inputDevice in inputDevices)
            {
                if (inputDevice.ButtonPressed(button, alternateButton))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first device in list order that reports the button, so a caller can tell
        /// which device acted; inputDevice is null when the result is false.
        /// </summary>
        public bool ButtonPressed(Buttons button, out InputDevice inputDevice)
        {
            foreach (var device in inputDevices)
            {
                if (device.ButtonPressed(button))
                {
                    inputDevice = device;
                    return true;
                }
            }

            inputDevice = null;
            return false;
        }


        public bool ButtonPressed(Buttons button, Buttons alternateButton, out InputDevice inputDevice)
        {
            foreach (var device in inputDevices)
            {
                if (device.ButtonPressed(button, alternateButton))
                {
                    inputDevice = device;
                    return true;
                }
            }

            inputDevice = null;
            return false;
        }

        /// <summary>
        /// The List indexer throws ArgumentOutOfRangeException for numbers outside 0 to
        /// NumberOfDevices minus one.
        /// </summary>
        public InputDevice GetDevice(int deviceNumber)
        {
            return inputDevices[deviceNumber];
        }

        /// <summary>
        /// Calls through the interface go to the same Update, so every device is updated whichever
        /// reference the caller holds.
        /// </summary>
        void InputDevice.Update(float elapsedTime)
        {
            Update(elapsedTime);
        }

        internal void Update(float elapsedTime)
        {
            foreach (var inputDevice in inputDevices)
            {
                inputDevice.Update(elapsedTime);
            }
        }
    }
}
