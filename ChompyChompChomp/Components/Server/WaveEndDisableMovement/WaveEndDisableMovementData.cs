/*
 * Holds one entity identifier for a wave-end movement-disable record. The struct has no other
 * state and no logic.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveEndDisableMovement
{
    internal struct WaveEndDisableMovementData
    {
        internal EntityId EntityId;

        internal WaveEndDisableMovementData(EntityId entityId)
        {
            EntityId = entityId;
        }
    }
}
