/*
 * Declares a single operation that removes an entity by its EntityId.
 */
namespace LorlaZa.ChompyChompChomp.Framework {
    internal interface EntityList {
        void Remove(EntityId entityId);
    }
}
