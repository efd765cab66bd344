/*
 * Poison effect state for one entity: the entity id, fixed at construction, plus a time remaining,
 * an integer poison type and an activated flag, all starting at zero or false.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.PoisonEffect
{
    internal struct PoisonEffectData
    {
        internal readonly EntityId EntityId;
        internal float TimeRemaining;
        internal int PoisonType;
        internal bool Activated;

        internal PoisonEffectData(EntityId entityId)
        {
            EntityId = entityId;
            TimeRemaining = 0.0f;
            PoisonType = 0;
            Activated = false;
        }
    }
}
