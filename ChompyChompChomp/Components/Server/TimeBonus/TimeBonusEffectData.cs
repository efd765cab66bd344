/*
 * Links a time-bonus effect to its entity; the entity id is its only field and can be changed.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.TimeBonus
{
    internal struct TimeBonusEffectData
    {
        internal EntityId EntityId;

        internal TimeBonusEffectData(EntityId entityId)
        {
            EntityId = entityId;
        }
    }
}
