/*
 * Holds a level's blocks for collision; the array reference is stored as given, not copied.
 */
using LorlaZa.ChompyChompChomp.Levels;

namespace LorlaZa.ChompyChompChomp.Components.Server.StaticCollision
{
   struct StaticCollisionData
   {
      internal readonly LevelBlock[] Blocks;

      internal StaticCollisionData(LevelBlock[] blocks)
      {
         Blocks = blocks;
      }
   }
}
