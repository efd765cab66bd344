/*
 * Builds the arcade levels, naming every position by its index into LevelCoordinates through
 * Centre or Grid. Each level method passes Create a set of blocks, its walking blobbidies and its
 * pick-ups. Create turns each block's top-left grid point into collision corners and drawn parts,
 * and hands them to a new Level with the spawn, end, pick-up and queen data that all levels share.
 * Walk builds each blobbidy's route by rotating one of two fixed four-point paths to begin at a
 * chosen corner. Each call makes a new Level and new walkers, but the static arrays and the two
 * queens are the same objects every time.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.PickUps;

namespace LorlaZa.ChompyChompChomp.Worlds.Evade.Levels
{
    /// <summary>
    /// The arcade levels. Every position is an index into LevelCoordinates: the first 391 are the grid's lines (17 rows of 23),
    /// the other 280 the centres of its cells (14 rows of 20).
    /// </summary>
    internal static class LevelData
    {
        #region Fields

        /// <summary>
        /// The arcade levels use the same coordinates as the battle levels.
        /// </summary>
        internal static readonly Vector2[] LevelCoordinates = ChompyChompChomp.Levels.LevelData.LevelCoordinates;

        /// <summary>
        /// Cells at the left and right ends of row 6: Centre(6, 0) is 391 + 120 = 511 and Centre(6,
        /// 19) is 530.
        /// </summary>
        private static readonly int[] SpawnPoints = { Centre(6, 0), Centre(6, 19) };

        /// <summary>
        /// Cells 8 and 11 of row 6 (indices 519 and 522), between where the middle blocks stand:
        /// those cover cells 6–7 and 14–15 of rows 6–7.
        /// </summary>
        private static readonly int[] EndPoints = { Centre(6, 8), Centre(6, 11) };

        /// <summary>
        /// The points the queens find their way around the blocks by.
        /// </summary>
        private static readonly int[] PickUpPoints =
        {
            Centre(1, 1), Centre(1, 9), Centre(1, 18), Centre(4, 3), Centre(4, 9), Centre(4, 16),
            Centre(7, 3), Centre(7, 9), Centre(7, 16), Centre(12, 1), Centre(12, 9), Centre(12, 18)
        };

        /// <summary>
        /// Two type-0 blobbidies, each with a single navigation point (indices 420 and 641). The
        /// initializer reads LevelCoordinates, so that field must stay declared above this one:
        /// static initializers run in textual order, and it would still be null. Every level Create
        /// builds gets these same two objects.
        /// </summary>
        private static readonly Blobbidy[] Queens =
        {
            new Blobbidy(0, new[] { LevelCoordinates[Centre(1, 9)] }),
            new Blobbidy(0, new[] { LevelCoordinates[Centre(12, 10)] })
        };

        /// <summary>
        /// A path round the edge of the level, clear of every block.
        /// </summary>
        private static readonly int[] OuterPath = { Centre(1, 1), Centre(1, 18), Centre(12, 18), Centre(12, 1) };

        /// <summary>
        /// A path round the middle of the level, between the middle blocks and the others.
        /// </summary>
        private static readonly int[] InnerPath = { Centre(4, 3), Centre(4, 16), Centre(7, 16), Centre(7, 3) };

        /// <summary>
        /// Two blocks in the middle (the top left grid point of each).
        /// </summary>
        private static readonly int[][] MiddleBlocks = { new[] { 6, 6 }, new[] { 6, 14 } };

        /// <summary>
        /// Four blocks, above and below the middle ones.
        /// </summary>
        private static readonly int[][] CornerBlocks = { new[] { 3, 6 }, new[] { 3, 14 }, new[] { 10, 6 }, new[] { 10, 14 } };

        /// <summary>
        /// The middle blocks first, then the corner ones, as new arrays; this order sets the order
        /// of the blocks' entries in the collision and drawing arrays.
        /// </summary>
        private static readonly int[][] AllBlocks = { new[] { 6, 6 }, new[] { 6, 14 }, new[] { 3, 6 }, new[] { 3, 14 }, new[] { 10, 6 }, new[] { 10, 14 } };

        /// <summary>
        /// Empty, so Create makes zero-length collision and block arrays from it.
        /// </summary>
        private static readonly int[][] NoBlocks = new int[0][];

        #endregion

        #region Levels

        /// <summary>
        /// Middle blocks only; six walkers alternate types 3 and 4, one from each corner of the
        /// outer path and two from opposite corners (0 and 2) of the inner one. One pick-up sits in
        /// cell 9 of row 10, index 600.
        /// </summary>
        internal static Level Level1()
        {
            return Create(MiddleBlocks,
                          new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 1), Walk(3, OuterPath, 2), Walk(4, OuterPath, 3), Walk(3, InnerPath, 0), Walk(4, InnerPath, 2) },
                          new[] { new PickUpData(PickUpsComponent.PickUpType.Multiplier, LevelCoordinates[Centre(10, 9)], 3f, 8f) });
        }

        /// <summary>
        /// The walkers of Level1 with the inner pair's types swapped, on the corner blocks, and a
        /// second pick-up at Centre(2, 10), index 441.
        /// </summary>
        internal static Level Level2()
        {
            return Create(CornerBlocks,
                          new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 1), Walk(3, OuterPath, 2), Walk(4, OuterPath, 3), Walk(4, InnerPath, 0), Walk(3, InnerPath, 2) },
                          new[] { new PickUpData(PickUpsComponent.PickUpType.Multiplier, LevelCoordinates[Centre(10, 9)], 3f, 8f),
                                  new PickUpData(PickUpsComponent.PickUpType.TimeBonus, LevelCoordinates[Centre(2, 10)], 6f, 8f) });
        }

        /// <summary>
        /// All six blocks and eight walkers, one from every corner of both paths.
        /// </summary>
        internal static Level Level3()
        {
            return Create(AllBlocks,
                          new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 1), Walk(3, OuterPath, 2), Walk(4, OuterPath, 3), Walk(3, InnerPath, 0), Walk(4, InnerPath, 1), Walk(3, InnerPath, 2), Walk(4, InnerPath, 3) },
                          new[] { new PickUpData(PickUpsComponent.PickUpType.Poison, LevelCoordinates[Centre(10, 9)], 3f, 8f),
                                  new PickUpData(PickUpsComponent.PickUpType.BonusPoints, LevelCoordinates[Centre(2, 10)], 6f, 8f) });
        }

        /// <summary>
        /// The walkers of Level3 with types 3 and 4 exchanged, so each path starts with type 4.
        /// </summary>
        internal static Level Level4()
        {
            return Create(CornerBlocks,
                          new[] { Walk(4, OuterPath, 0), Walk(3, OuterPath, 1), Walk(4, OuterPath, 2), Walk(3, OuterPath, 3), Walk(4, InnerPath, 0), Walk(3, InnerPath, 1), Walk(4, InnerPath, 2), Walk(3, InnerPath, 3) },
                          new[] { new PickUpData(PickUpsComponent.PickUpType.Freeze, LevelCoordinates[Centre(10, 9)], 3f, 8f),
                                  new PickUpData(PickUpsComponent.PickUpType.Invincibility, LevelCoordinates[Centre(2, 10)], 6f, 8f) });
        }

        /// <summary>
        /// The walkers of Level4, on all six blocks.
        /// </summary>
        internal static Level Level5()
        {
            return Create(AllBlocks,
                          new[] { Walk(4, OuterPath, 0), Walk(3, OuterPath, 1), Walk(4, OuterPath, 2), Walk(3, OuterPath, 3), Walk(4, InnerPath, 0), Walk(3, InnerPath, 1), Walk(4, InnerPath, 2), Walk(3, InnerPath, 3) },
                          new[] { new PickUpData(PickUpsComponent.PickUpType.AttractRepel, LevelCoordinates[Centre(10, 9)], 3f, 8f),
                                  new PickUpData(PickUpsComponent.PickUpType.TimeBonus, LevelCoordinates[Centre(2, 10)], 6f, 8f) });
        }

        /// <summary>
        /// Levels 6 to 9 share two walkers from opposite corners of the outer path and have no
        /// pick-ups; only the block set grows, from none to middle, corner and all.
        /// </summary>
        internal static Level Level6()
        {
            return Create(NoBlocks, new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 2) }, new PickUpData[0]);
        }

        internal static Level Level7()
        {
            return Create(MiddleBlocks, new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 2) }, new PickUpData[0]);
        }

        internal static Level Level8()
        {
            return Create(CornerBlocks, new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 2) }, new PickUpData[0]);
        }

        internal static Level Level9()
        {
            return Create(AllBlocks, new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 2) }, new PickUpData[0]);
        }

        /// <summary>
        /// The two walkers move to the inner path, with no blocks.
        /// </summary>
        internal static Level Level10()
        {
            return Create(NoBlocks, new[] { Walk(3, InnerPath, 0), Walk(4, InnerPath, 2) }, new PickUpData[0]);
        }

        /// <summary>
        /// No blocks, the four outer walkers of Level1 and a single Freeze pick-up.
        /// </summary>
        internal static Level QueenTutorial()
        {
            return Create(NoBlocks,
                          new[] { Walk(3, OuterPath, 0), Walk(4, OuterPath, 1), Walk(3, OuterPath, 2), Walk(4, OuterPath, 3) },
                          new[] { new PickUpData(PickUpsComponent.PickUpType.Freeze, LevelCoordinates[Centre(10, 9)], 3f, 8f) });
        }

        /// <summary>
        /// Bonus levels give every walker one type: 3 in the odd-numbered ones, 4 in the even.
        /// </summary>
        internal static Level BonusLevel1()
        {
            return Create(NoBlocks,
                          new[] { Walk(3, OuterPath, 0), Walk(3, OuterPath, 1), Walk(3, OuterPath, 2), Walk(3, OuterPath, 3), Walk(3, InnerPath, 0), Walk(3, InnerPath, 2) },
                          new PickUpData[0]);
        }

        internal static Level BonusLevel2()
        {
            return Create(NoBlocks,
                          new[] { Walk(4, OuterPath, 0), Walk(4, OuterPath, 1), Walk(4, OuterPath, 2), Walk(4, OuterPath, 3), Walk(4, InnerPath, 0), Walk(4, InnerPath, 2) },
                          new PickUpData[0]);
        }

        internal static Level BonusLevel3()
        {
            return Create(MiddleBlocks,
                          new[] { Walk(3, OuterPath, 0), Walk(3, OuterPath, 1), Walk(3, OuterPath, 2), Walk(3, OuterPath, 3), Walk(3, InnerPath, 0), Walk(3, InnerPath, 1), Walk(3, InnerPath, 2), Walk(3, InnerPath, 3) },
                          new PickUpData[0]);
        }

        internal static Level BonusLevel4()
        {
            return Create(MiddleBlocks,
                          new[] { Walk(4, OuterPath, 0), Walk(4, OuterPath, 1), Walk(4, OuterPath, 2), Walk(4, OuterPath, 3), Walk(4, InnerPath, 0), Walk(4, InnerPath, 1), Walk(4, InnerPath, 2), Walk(4, InnerPath, 3) },
                          new PickUpData[0]);
        }

        internal static Level BonusLevel5()
        {
            return Create(CornerBlocks,
                          new[] { Walk(3, OuterPath, 0), Walk(3, OuterPath, 1), Walk(3, OuterPath, 2), Walk(3, OuterPath, 3), Walk(3, InnerPath, 0), Walk(3, InnerPath, 1), Walk(3, InnerPath, 2), Walk(3, InnerPath, 3) },
                          new PickUpData[0]);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The index of the centre of a grid cell.
        /// </summary>
        private static int Centre(int row, int column)
        {
            // Cells follow the 391 grid-line points, 20 to a row, so rows 0–13 and columns 0–19
            // stay in range; Centre(1, 1) is 391 + 20 + 1 = 412. Nothing checks the range.
            return 391 + row * 20 + column;
        }

        /// <summary>
        /// The index of a point where the grid's lines cross.
        /// </summary>
        private static int Grid(int row, int column)
        {
            // Rows of 23 points, so rows 0–16 and columns 0–22 stay below 391; Grid(6, 6) is 138 +
            // 6 = 144.
            return row * 23 + column;
        }

        /// <summary>
        /// A blobbidy that walks round a path, starting at one of its points.
        /// </summary>
        private static Blobbidy Walk(int type, int[] path, int start)
        {
            // The route visits every point of the path once, beginning at index start and wrapping
            // with the modulo: start 2 on OuterPath gives Centre(12, 18), Centre(12, 1), Centre(1,
            // 1), Centre(1, 18). A negative start gives a negative index and throws.
            var navigationPoints = new Vector2[path.Length];
            for (var i = 0; i < path.Length; i++)
                navigationPoints[i] = LevelCoordinates[path[(start + i) % path.Length]];

            // Each call makes its own point array, so no two walkers share one.
            return new Blobbidy(type, navigationPoints);
        }

        /// <summary>
        /// A level of 1x1 blocks, each two grid cells wide and two high, given by its top left grid point.
        /// </summary>
        private static Level Create(int[][] blocks, Blobbidy[] blobbidies, PickUpData[] pickUpData)
        {
            // Both arrays hold two entries per block.
            var blockCollisions = new int[blocks.Length * 2];
            var blockData = new BlockData[blocks.Length * 2];
            for (var i = 0; i < blocks.Length; i++)
            {
                // A block's collision is its two opposite corners, two grid lines apart: block {6,
                // 6} gives Grid(6, 6) = 144 and Grid(8, 8) = 192.
                blockCollisions[i * 2] = Grid(blocks[i][0], blocks[i][1]);
                blockCollisions[i * 2 + 1] = Grid(blocks[i][0] + 2, blocks[i][1] + 2);

                // Both drawn parts sit at the block's centre, the grid point one line in from each
                // side: 168 for block {6, 6}.
                Vector2 position = LevelCoordinates[Grid(blocks[i][0] + 1, blocks[i][1] + 1)];
                // Even slots take the shadow and odd slots the block itself, so each shadow comes
                // just before its block.
                blockData[i * 2] = new BlockData("1x1a_Shadow_Start", "1x1a_Shadow_End", position);
                blockData[i * 2 + 1] = new BlockData("1x1a_Start", "1x1a_End", position);
            }

            // The spawn, end, pick-up point and queen arrays are the same objects in every level;
            // only the blocks, walkers and pick-ups differ.
            return new Level(blockCollisions, PickUpPoints, SpawnPoints, EndPoints, null, Queens, blockData, blobbidies, pickUpData);
        }

        #endregion
    }
}
