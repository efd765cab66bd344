using LorlaZa.ChompyChompChomp.Events;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Messages;
using LorlaZa.ChompyChompChomp.Translators;
using LorlaZa.SandwichFramework.Core;
using LorlaZa.SandwichFramework.Network;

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
