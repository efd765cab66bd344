/*
 * Records an entity id with a destruction countdown; the constructor marks the countdown as not
 * yet set, starting at zero seconds.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BonusLevelEndDestruction
{
   struct BonusLevelEndDestructionData
   {
      internal readonly EntityId EntityId;
      internal bool NotSet;
      internal float TimeToDestruction;

      internal BonusLevelEndDestructionData(EntityId entityId)
      {
         EntityId = entityId;
         NotSet = true;
         TimeToDestruction = 0f;
      }
   }
}
