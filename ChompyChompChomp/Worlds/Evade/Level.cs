/*
 * Holds one evade level's layout: blocks, collision segments, index arrays for pick-up, spawn and
 * end points, the pick-up sequence, blobbidies, queens and pick-up data. The constructor stores
 * most arrays as given, so the caller's arrays are shared rather than copied. Empty provides a
 * level with no content.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Levels;

namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
    sealed class Level
    {
        internal readonly LevelBlock[] BlockCollisions;
        internal readonly BlockData[] Blocks;
        internal readonly int[] EndPoints;
        internal readonly int[] PickUpPoints;
        internal readonly int[] SpawnPoints;
        internal readonly Blobbidy[] Blobbidies;
        internal readonly int[] SequencePickUp;
        internal readonly PickUpData[] PickUpData;
        internal readonly Blobbidy[] Queens;

        internal Level(int[] blockCollisions, int[] pickUpPoints, int[] spawnPoints, int[] endPoints, int[] sequencePickUp,
                       Blobbidy[] queens, BlockData[] blocks, Blobbidy[] blobbidies,
                       PickUpData[] pickUpData)
        {
            Blocks = blocks;
            // blockCollisions is read as consecutive pairs of indices into
            // LevelData.LevelCoordinates. For example, [3, 7, 2, 5] yields two blocks: (coord 3,
            // coord 7) and (coord 2, coord 5).
            BlockCollisions = new LevelBlock[blockCollisions.Length / 2];
            for (var i = 0; i < blockCollisions.Length; i += 2)
                BlockCollisions[i / 2] = new LevelBlock(LevelData.LevelCoordinates[blockCollisions[i]],
                                                    LevelData.LevelCoordinates[blockCollisions[i + 1]]);
            PickUpPoints = pickUpPoints;
            SpawnPoints = spawnPoints;
            EndPoints = endPoints;
            SequencePickUp = sequencePickUp;
            Queens = queens;
            Blobbidies = blobbidies;
            PickUpData = pickUpData;
        }

        /// <summary>
        /// Empty passes null for sequencePickUp rather than an empty array, so code reading
        /// SequencePickUp must allow for null.
        /// </summary>
        internal static readonly Level Empty = new Level(new int[0], new int[0], new int[0], new int[0], null, new Blobbidy[0],
                                                         new BlockData[0], new Blobbidy[0], new PickUpData[0]);
    }
}
