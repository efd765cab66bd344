/*
 * Builds an axis-aligned rectangle from two points picked by index out of a shared coordinate
 * array. It stores both the four edges and the center with half extents, all computed once in the
 * constructor and read-only afterwards.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Levels {
    public struct LevelBlock {
        public readonly float Bottom;
        public readonly float HalfHeight;
        public readonly float HalfWidth;
        public readonly float Left;
        public readonly float PositionX;
        public readonly float PositionY;
        public readonly float Right;
        public readonly float Top;

        public LevelBlock(Vector2[] levelCoordinates, int topLeft, int bottomRight) {
            Vector2 tL = levelCoordinates[topLeft];
            Vector2 bR = levelCoordinates[bottomRight];

            // With topLeft (10,20) and bottomRight (30,60), half extents are 10 and 20 and the
            // center is (20,40); a bottom-right point left of or above the top-left gives negative
            // half extents.
            HalfWidth = (bR.X - tL.X) / 2.0f;
            HalfHeight = (bR.Y - tL.Y) / 2.0f;
            PositionX = tL.X + HalfWidth;
            PositionY = tL.Y + HalfHeight;
            Top = tL.Y;
            Bottom = bR.Y;
            Left = tL.X;
            Right = bR.X;
        }
    }
}
