/*
 * For each entity with this component, every update scans all chomping victims. Each victim with
 * Chomped above zero that this entity chomped either extends a run of the same Type or starts a
 * new run, and the new run keeps the old run's length. A run of three, or a run of two that
 * follows a run of two, spawns a linked pair of pick-ups for types 3 and 4 and then resets both
 * counts. SpawnPickUps keeps at most two pairs on the map through the static LinkNumbers. It frees
 * slots whose pick-ups are gone and alternates which slot it tries first. When both slots are
 * taken, it destroys the oldest pair.
 */
using LorlaZa.ChompyChompChomp.Components.Entity.PickUp;
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Components.Server.PickUps;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Levels;


namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpCombinationSpawning
{
   sealed class PickUpCombinationSpawningComponent : ServerComponent<PickUpCombinationSpawningData>
   {
      /// <summary>
      /// There are two placement slots, and each holds two indexes into LevelData.LevelCoordinates;
      /// the two pick-ups of a pair go to the two entries of one slot.
      /// </summary>
      static readonly int[][] Indexes = new[] {new[] {412, 649}, new[] {429, 632}};
      /// <summary>
      /// This array is static, so every instance shares it. A value of 0 marks a free slot; any
      /// other value is the link number of the pair in that slot.
      /// </summary>
      static readonly int[] LinkNumbers = new int[2];
      bool indexSwitch;
      /// <summary>
      /// Link numbers start at 1 and only increase. Live links are therefore never 0, and the
      /// smallest live link is the oldest pair.
      /// </summary>
      int linkNumber = 1;
      /// <summary>
      /// This picks which of a slot's two coordinates gets the first pick-up type; it flips on
      /// every second spawn.
      /// </summary>
      int positionSwitch;

      public PickUpCombinationSpawningComponent(GameData gameData)
         : base(gameData)
      {}

      internal void Update()
      {
         foreach (DataItem<PickUpCombinationSpawningData> item in Data)
         {
            foreach (DataItem<ChompingVictimData> chomping in GameData.GetAllData<ChompingVictimData>())
            {
               if (chomping.Data.Chomped > 0 && chomping.Data.ChompedByEntityId == item.Data.EntityId)
               {
                  if (item.Data.CurrentType == chomping.Data.Type)
                     item.Data.CurrentTypeCount++;
                  else
                  {
                     // The old run's length is saved when the type changes. For example, the types
                     // 3,3,4,4 leave PreviousTypeCount 2 and CurrentTypeCount 2, which spawns the
                     // second kind of pair.
                     item.Data.PreviousTypeCount = item.Data.CurrentTypeCount;
                     item.Data.CurrentType = chomping.Data.Type;
                     item.Data.CurrentTypeCount = 1;
                  }
               }
               // This check runs for every victim scanned, not only for matching ones. When a
               // threshold is met, SpawnedPickUp is set on the victim the scan is currently on.
               if (item.Data.CurrentTypeCount == 3)
               {
                  // Types other than 3 and 4 still reset the counts but spawn nothing; for
                  // example, 5,5,5 clears the run.
                  if (item.Data.CurrentType == 3)
                     SpawnPickUps(PickUpsComponent.PickUpType.BonusPoints, PickUpsComponent.PickUpType.TimeBonus);
                  else if (item.Data.CurrentType == 4)
                     SpawnPickUps(PickUpsComponent.PickUpType.BonusPoints, PickUpsComponent.PickUpType.Multiplier);
                  item.Data.CurrentTypeCount = 0;
                  item.Data.PreviousTypeCount = 0;
                  chomping.Data.SpawnedPickUp = true;
               }
               else if (item.Data.CurrentTypeCount == 2 && item.Data.PreviousTypeCount == 2)
               {
                  if (item.Data.CurrentType == 3)
                     SpawnPickUps(PickUpsComponent.PickUpType.AttractRepel, PickUpsComponent.PickUpType.Freeze);
                  else if (item.Data.CurrentType == 4)
                     SpawnPickUps(PickUpsComponent.PickUpType.AttractRepel, PickUpsComponent.PickUpType.Invincibility);
                  item.Data.CurrentTypeCount = 0;
                  item.Data.PreviousTypeCount = 0;
                  chomping.Data.SpawnedPickUp = true;
               }
            }
         }
      }

      void SpawnPickUps(PickUpsComponent.PickUpType firstType, PickUpsComponent.PickUpType secondType)
      {
         for (int index = 0; index < LinkNumbers.Length; index++)
         {
            // A slot whose link no longer matches any pick-up is freed, so a pair is forgotten
            // once both of its pick-ups are gone.
            bool linkGone = true;
            foreach (DataItem<PickUpsData> pickup in GameData.GetAllData<PickUpsData>())
               if (pickup.Data.Link == LinkNumbers[index])
                  linkGone = false;
            if (linkGone)
               LinkNumbers[index] = 0;
         }
         {
            int currentLink = linkNumber++;
            int lookIndex = -1;
            // The search order flips on each spawn: when indexSwitch is true, slot 1 is tried
            // before slot 0. Setting index to Length ends the loop at the first free slot. On the
            // very first spawn both slots are free and slot 1 is chosen.
            indexSwitch = !indexSwitch;
            for (int index = 0; index < LinkNumbers.Length; index++)
            {
               int slot = indexSwitch ? 1 - index : index;
               if (LinkNumbers[slot] == 0)
               {
                  lookIndex = slot;
                  index = LinkNumbers.Length;
               }
            }
            // When both slots are in use, the smallest link number is the oldest pair. All
            // pick-ups with that link are destroyed and their slot is reused.
            if (lookIndex < 0)
            {
               int oldestLink = int.MaxValue;
               for (int index = 0; index < LinkNumbers.Length; index++)
                  if (LinkNumbers[index] < oldestLink)
                  {
                     oldestLink = LinkNumbers[index];
                     lookIndex = index;
                  }
               foreach (DataItem<PickUpsData> pickup in GameData.GetAllData<PickUpsData>())
                  if (pickup.Data.Link == oldestLink)
                     pickup.Data.EntityId.DestroyEntity();
            }
            // positionSwitch flips only when indexSwitch is true, so the coordinate order changes
            // on every other spawn.
            if (indexSwitch)
               positionSwitch = 1 - positionSwitch;
            GameData.EntityFactory<PickUpEntity>()
                    .Create(firstType, LevelData.LevelCoordinates[Indexes[lookIndex][positionSwitch]], 0f, currentLink);
            GameData.EntityFactory<PickUpEntity>()
                    .Create(secondType, LevelData.LevelCoordinates[Indexes[lookIndex][1 - positionSwitch]], 0f,
                            currentLink);
            // Recording the link marks the slot as taken until both of its pick-ups are gone.
            LinkNumbers[lookIndex] = currentLink;
         }
      }
   }
}
