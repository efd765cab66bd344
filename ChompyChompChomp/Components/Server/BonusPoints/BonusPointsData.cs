/*
 * Links a bonus-points record to the entity it belongs to by its id.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BonusPoints
{
    internal struct BonusPointsData
    {
        internal EntityId EntityId;

        internal BonusPointsData(EntityId entityId)
        {
            EntityId = entityId;
         }
    }
}
