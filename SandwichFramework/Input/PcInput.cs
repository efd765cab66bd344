/*
 * Builds the input device list from three keyboard gamepads followed by one PcGamePad per
 * DirectInput game controller, and records each controller's instance GUID. While MenuMode is on,
 * a timer rescans every five seconds on a thread-pool thread and appends any controller whose GUID
 * is not yet recorded. This code only adds devices and never removes them. Gamepad numbers come
 * from a static counter shared by all instances.
 */
namespace LorlaZa.SandwichFramework.Input;

using System;
using System.Collections.Generic;
using System.Threading;
using Pc;
using SlimDX.DirectInput;

internal sealed class PcInput : InputManager
{
    private static readonly DirectInput DirectInput = new DirectInput();

    private static int gamePadNumber = 1;

    private readonly List<Guid> deviceIds;

    private Timer timer;

    public PcInput() : base(CreateDevices())
    {
        this.deviceIds = new List<Guid>();

        // Entries from index 3 onward are the gamepads, because CreateDevices puts the three
        // keyboard devices first.
        for (var index = 3; index < this.inputDevices.Count; index++)
        {
            this.deviceIds.Add(((PcGamePad)this.inputDevices[index]).Guid);
        }
    }

    internal bool MenuMode
    {
        set
        {
            // Each assignment disposes any running timer first: false stops the polling, and true
            // starts a new timer.
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }

            if (value)
            {
                this.timer = new Timer(this.UpdateInternal, null, 5000, 5000);
            }
        }
    }

    private static List<InputDevice> CreateDevices()
    {
        var deviceList = DirectInput.GetDevices(SlimDX.DirectInput.DeviceClass.GameController, DeviceEnumerationFlags.AllDevices);
        var result = new List<InputDevice>(deviceList.Count + 3)
        {
            new KeyboardMenuGamePad(),
            new KeyboardOneGamePad(),
            new KeyboardTwoGamePad()
        };

        foreach (var device in deviceList)
        {
            result.Add(new PcGamePad(DirectInput, device.InstanceGuid, gamePadNumber++));
        }

        return result;
    }

    private void UpdateInternal(object state)
    {
        var deviceList = DirectInput.GetDevices(SlimDX.DirectInput.DeviceClass.GameController, DeviceEnumerationFlags.AllDevices);

        // A rescan runs only when the controller count differs from the number of gamepads held.
        if (deviceList.Count != this.inputDevices.Count - 3)
        {
            bool isNewDevice;

            foreach (var device in deviceList)
            {
                isNewDevice = true;

                foreach (var deviceId in this.deviceIds)
                {
                    if (deviceId == device.InstanceGuid)
                    {
                        isNewDevice = false;
                    }
                }

                if (isNewDevice)
                {
                    this.inputDevices.Add(new PcGamePad(DirectInput, device.InstanceGuid, gamePadNumber++));
                    this.deviceIds.Add(device.InstanceGuid);
                }
            }
        }
    }
}
