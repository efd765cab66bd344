/*
 * Pairs an entity id with two integer target type values. The constructor copies the three
 * arguments as given, without checks.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget
{
    internal struct ChompingTargetData
    {
        internal EntityId EntityId;
        internal int TargetType1;
        internal int TargetType2;

        internal ChompingTargetData(EntityId entityId, int targetType1, int targetType2)
        {
            EntityId = entityId;
            TargetType1 = targetType1;
            TargetType2 = targetType2;
        }
    }
}
