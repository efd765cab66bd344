/*
 * Holds only the id of the entity this entry belongs to, readonly once constructed.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BlockDestroyer
{
   struct BlockDestroyerData
   {
      internal readonly EntityId EntityId;
      internal BlockDestroyerData(EntityId entityId)
      {
         EntityId = entityId;
      }
   }
}
