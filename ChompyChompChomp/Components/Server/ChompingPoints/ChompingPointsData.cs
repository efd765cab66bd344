/*
 * Holds the entity id that a chomping points record belongs to; the id cannot change after
 * construction.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingPoints
{
    internal struct ChompingPointsData
    {
        internal readonly EntityId EntityId;

        internal ChompingPointsData(EntityId entityId)
        {
            EntityId = entityId;
        }
    }
}
