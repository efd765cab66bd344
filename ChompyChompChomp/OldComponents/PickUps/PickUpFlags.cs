/*
 * Bit flags, one per optional pick-up hook, that combine with bitwise OR; None is zero.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps {
    using System;

    [Flags]
    internal enum PickUpFlags {
        None = (0x0 << 0),
        ModifyAcceleration = (0x1 << 0),
        ModifyDirection = (0x1 << 1),
        ModifyMovement = (0x1 << 2),
        Update = (0x1 << 3)
    }
}
