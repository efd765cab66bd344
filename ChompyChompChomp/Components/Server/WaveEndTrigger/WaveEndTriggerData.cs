/*
 * Pairs a trigger entity with a player entity and a Triggered flag, which the constructor always
 * starts as false.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveEndTrigger
{
    internal struct WaveEndTriggerData
    {
        internal EntityId EntityId;
        internal EntityId PlayerEntityId;
        internal bool Triggered;

        internal WaveEndTriggerData(EntityId entityId, EntityId playerEntityId)
        {
            this.EntityId = entityId;
            this.PlayerEntityId = playerEntityId;
            this.Triggered = false;
        }
    }
}
