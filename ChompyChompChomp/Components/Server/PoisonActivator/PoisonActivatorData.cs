/*
 * Marks an entity as a poison activator; it carries only the owning entity's id.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.PoisonActivator
{
    internal struct PoisonActivatorData
    {
        internal readonly EntityId EntityId;

        internal PoisonActivatorData(EntityId entityId)
        {
            EntityId = entityId;
        }
    }
}
