/*
 * Immutable pairing of an entity with its stun time; both fields are set only by the constructor.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingStun
{
    internal struct ChompingStunData
    {
        internal readonly EntityId EntityId;
        internal readonly float StunTime;

        internal ChompingStunData(EntityId entityId, float stunTime)
        {
            EntityId = entityId;
            StunTime = stunTime;
        }
    }
}
