/*
 * Whenever the world entity's wave controller reports WaveEndTriggeredOnce, each update destroys
 * every entity registered in this component. The data holds only the entity id, so registering an
 * entity is enough to have it destroyed at wave end.
 */
using LorlaZa.ChompyChompChomp.Components.Server.WaveController;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.WaveEndDestruction
{
   struct WaveEndDestructionData
   {
      internal EntityId EntityId;

      internal WaveEndDestructionData(EntityId entityId)
      {
         EntityId = entityId;
      }
   }

   sealed class WaveEndDestructionComponent : ServerComponent<WaveEndDestructionData>
   {
      internal WaveEndDestructionComponent(GameData gameData)
         : base(gameData)
      {}

      internal void Update()
      {
         if (GameData.Get<WaveControllerData>(GameData.WorldEntityId).Data.WaveEndTriggeredOnce)
         {
            foreach (DataItem<WaveEndDestructionData> item in Data)
               item.Data.EntityId.DestroyEntity();
         }
      }
   }
}
