/*
 * Bit flags naming pick-up hooks; the Flags attribute lets values be combined with bitwise OR.
 */
using System;

namespace LorlaZa.ChompyChompChomp.Components.PickUps {
    [Flags]
    internal enum PickUpFlags {
        None = 0x0,
        ModifyAcceleration = 0x1,
        ModifyDirection = 0x2,
        ModifyMovement = 0x04,
        Update = 0x08
    }
}
