// Stand-in for SlimDX.DirectInput (and SlimDX.Result), which is Windows-only: the part that PcInput and PcGamePad use,
// handed on to MonoGame's Microsoft.Xna.Framework.Input.Joystick, so that game controllers plugged into the machine
// still drive the game.
// - GetDevices lists the connected MonoGame joysticks; each gets a Guid made from its MonoGame index (MonoGame keeps
//   that index while the joystick stays connected and gives it to the next one plugged in once it is free).
// - Axes keep MonoGame's range (-32768 to 32767). MonoGame does not say what an axis is; they are taken in the usual
//   Linux order X, Y, Z, RotationX, RotationY, so axes 0, 1, 3 and 4 are X, Y, RotationX and RotationY.
// - Buttons keep MonoGame's order; each hat is a point-of-view controller in hundredths of a degree clockwise from
//   up, -1 when centred.

namespace SlimDX
{
    using System;

    internal struct Result : IEquatable<Result>
    {
        private readonly int code;

        internal Result(int code)
        {
            this.code = code;
        }

        public static bool operator ==(Result left, Result right)
        {
            return left.code == right.code;
        }

        public static bool operator !=(Result left, Result right)
        {
            return left.code != right.code;
        }

        public bool Equals(Result other)
        {
            return this.code == other.code;
        }

        public override bool Equals(object obj)
        {
            return obj is Result && this.Equals((Result)obj);
        }

        public override int GetHashCode()
        {
            return this.code;
        }
    }
}

namespace SlimDX.DirectInput
{
    using System;
    using System.Buffers.Binary;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework.Input;
    using MonoGameJoystick = Microsoft.Xna.Framework.Input.Joystick;
    using MonoGameJoystickState = Microsoft.Xna.Framework.Input.JoystickState;

    internal enum DeviceClass
    {
        GameController
    }

    internal enum DeviceEnumerationFlags
    {
        AllDevices
    }

    internal enum ObjectDeviceType
    {
        AbsoluteAxis
    }

    internal static class ResultCode
    {
        internal static readonly Result Success = new Result(0);
        internal static readonly Result InputLost = new Result(1);
    }

    internal static class ObjectGuid
    {
        internal static readonly Guid XAxis = StandInGuid.Make(StandInGuid.AxisKind, 0);
        internal static readonly Guid YAxis = StandInGuid.Make(StandInGuid.AxisKind, 1);
        internal static readonly Guid RotationalXAxis = StandInGuid.Make(StandInGuid.AxisKind, 3);
        internal static readonly Guid RotationalYAxis = StandInGuid.Make(StandInGuid.AxisKind, 4);
        /// <summary>
        /// GetObjects never lists this Guid, since AxisGuids holds no slider, unlike DirectInput,
        /// which reports a device's sliders.
        /// </summary>
        internal static readonly Guid Slider = StandInGuid.Make(StandInGuid.AxisKind, 6);
    }

    internal sealed class DirectInputException : Exception
    {
        internal DirectInputException(string message) : base(message)
        {
        }
    }

    internal sealed class DirectInput
    {
        /// <summary>
        /// Both arguments are ignored, unlike SlimDX, which filters by device class and flags;
        /// every connected MonoGame joystick is listed.
        /// </summary>
        internal IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags enumerationFlags)
        {
            var devices = new List<DeviceInstance>();
            for (var index = 0; index <= MonoGameJoystick.LastConnectedIndex; index++)
            {
                if (MonoGameJoystick.GetCapabilities(index).IsConnected)
                {
                    devices.Add(new DeviceInstance(StandInGuid.Make(StandInGuid.JoystickKind, index)));
                }
            }

            return devices;
        }
    }

    internal sealed class DeviceInstance
    {
        internal DeviceInstance(Guid instanceGuid)
        {
            this.InstanceGuid = instanceGuid;
        }

        internal Guid InstanceGuid { get; }
    }

    internal sealed class DeviceObjectInstance
    {
        internal DeviceObjectInstance(ObjectDeviceType objectType, Guid objectTypeGuid)
        {
            this.ObjectType = objectType;
            this.ObjectTypeGuid = objectTypeGuid;
        }

        internal ObjectDeviceType ObjectType { get; }

        internal Guid ObjectTypeGuid { get; }
    }

    internal sealed class ObjectProperties
    {
        internal ObjectProperties(int lowerRange, int upperRange)
        {
            this.LowerRange = lowerRange;
            this.UpperRange = upperRange;
        }

        internal int LowerRange { get; }

        internal int UpperRange { get; }
    }

    internal sealed class Capabilities
    {
        internal Capabilities(int buttonCount, int povCount)
        {
            this.ButtonCount = buttonCount;
            this.PovCount = povCount;
        }

        internal int ButtonCount { get; }

        internal int PovCount { get; }
    }

    internal sealed class Joystick
    {
        private const int RotationXIndex = 3;
        private const int RotationYIndex = 4;

        private static readonly Guid[] AxisGuids =
        {
            ObjectGuid.XAxis, ObjectGuid.YAxis, Guid.Empty, ObjectGuid.RotationalXAxis, ObjectGuid.RotationalYAxis
        };

        private readonly int axisCount;
        private readonly int index;

        /// <summary>
        /// The directInput argument is not used; the joystick is found from the index packed in the
        /// Guid, and its capabilities are read once, here.
        /// </summary>
        internal Joystick(DirectInput directInput, Guid instanceGuid)
        {
            if (!StandInGuid.TryGetNumber(instanceGuid, StandInGuid.JoystickKind, out this.index))
            {
                throw new DirectInputException("No game controller has the instance Guid " + instanceGuid + ".");
            }

            JoystickCapabilities capabilities = MonoGameJoystick.GetCapabilities(this.index);
            this.axisCount = capabilities.AxisCount;
            this.Capabilities = new Capabilities(capabilities.ButtonCount, capabilities.HatCount);
        }

        internal Capabilities Capabilities { get; }

        /// <summary>
        /// Gains no access to the device, unlike DirectInput's Acquire; it only reports whether the
        /// joystick is still connected, just as Poll does.
        /// </summary>
        internal Result Acquire()
        {
            return this.Poll();
        }

        /// <summary>
        /// Refreshes nothing, unlike DirectInput's Poll, which asks the driver for new data;
        /// GetCurrentState reads MonoGame afresh on each call anyway.
        /// </summary>
        internal Result Poll()
        {
            return MonoGameJoystick.GetCapabilities(this.index).IsConnected ? ResultCode.Success : ResultCode.InputLost;
        }

        /// <summary>
        /// The objectType argument is ignored: only axes mapped to X, Y, RotationX or RotationY are
        /// listed, so a three-axis stick (axes 0, 1, 2, with 2 unmapped) gives just X and Y.
        /// </summary>
        internal IList<DeviceObjectInstance> GetObjects(ObjectDeviceType objectType)
        {
            var objects = new List<DeviceObjectInstance>();
            for (var axis = 0; axis < Math.Min(this.axisCount, AxisGuids.Length); axis++)
            {
                if (AxisGuids[axis] != Guid.Empty)
                {
                    objects.Add(new DeviceObjectInstance(ObjectDeviceType.AbsoluteAxis, AxisGuids[axis]));
                }
            }

            return objects;
        }

        /// <summary>Every MonoGame axis has the same range, so the id does not matter.</summary>
        internal ObjectProperties GetObjectPropertiesById(int id)
        {
            return new ObjectProperties(short.MinValue, short.MaxValue);
        }

        internal Result GetCurrentState(ref JoystickState state)
        {
            MonoGameJoystickState current = MonoGameJoystick.GetState(this.index);
            if (!current.IsConnected)
            {
                return ResultCode.InputLost;
            }

            if (state == null)
            {
                state = new JoystickState();
            }

            state.Set(current);
            return ResultCode.Success;
        }
    }

    internal sealed class JoystickState
    {
        private const int MaximumButtons = 128;
        private const int MaximumPovs = 4;

        private readonly bool[] buttons = new bool[MaximumButtons];
        private readonly int[] povs = new int[MaximumPovs];

        internal int X { get; private set; }

        internal int Y { get; private set; }

        internal int RotationX { get; private set; }

        internal int RotationY { get; private set; }

        internal bool[] GetButtons()
        {
            return (bool[])this.buttons.Clone();
        }

        internal int[] GetPointOfViewControllers()
        {
            return (int[])this.povs.Clone();
        }

        internal void Set(MonoGameJoystickState state)
        {
            this.X = Axis(state.Axes, 0);
            this.Y = Axis(state.Axes, 1);
            this.RotationX = Axis(state.Axes, 3);
            this.RotationY = Axis(state.Axes, 4);

            for (var button = 0; button < MaximumButtons; button++)
            {
                this.buttons[button] = button < state.Buttons.Length && state.Buttons[button] == ButtonState.Pressed;
            }

            for (var pov = 0; pov < MaximumPovs; pov++)
            {
                this.povs[pov] = pov < state.Hats.Length ? Pov(state.Hats[pov]) : -1;
            }
        }

        private static int Axis(int[] axes, int index)
        {
            return index < axes.Length ? axes[index] : 0;
        }

        private static int Pov(JoystickHat hat)
        {
            int x = (hat.Right == ButtonState.Pressed ? 1 : 0) - (hat.Left == ButtonState.Pressed ? 1 : 0);
            int y = (hat.Up == ButtonState.Pressed ? 1 : 0) - (hat.Down == ButtonState.Pressed ? 1 : 0);
            if (x == 0 && y == 0)
            {
                return -1;
            }

            // Up is 0, right 9000, down 18000, left 27000, the diagonals halfway between.
            double degrees = Math.Atan2(x, y) * 180.0 / Math.PI;
            return ((int)Math.Round(degrees * 100.0) + 36000) % 36000;
        }
    }

    /// <summary>The Guids this stand-in makes: a kind (joystick instance or axis) and a number, marked as its own.</summary>
    internal static class StandInGuid
    {
        internal const short JoystickKind = 1;
        internal const short AxisKind = 2;

        private static readonly byte[] Mark = { 0x4d, 0x6f, 0x6e, 0x6f, 0x47, 0x61, 0x6d, 0x65 }; // "MonoGame"

        internal static Guid Make(short kind, int number)
        {
            return new Guid(number, kind, 0, Mark);
        }

        internal static bool TryGetNumber(Guid guid, short kind, out int number)
        {
            number = BinaryPrimitives.ReadInt32LittleEndian(guid.ToByteArray());
            return guid == Make(kind, number);
        }
    }
}
