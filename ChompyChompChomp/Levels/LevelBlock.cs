/*
 * Stores an axis-aligned rectangle given by two corner points, working out its edges, half extents
 * and centre once in the constructor so that later reads need no arithmetic.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Levels
{
    internal struct LevelBlock
    {
        internal readonly float Bottom;
        internal readonly float HalfHeight;
        internal readonly float HalfWidth;
        internal readonly float Left;
        internal readonly float PositionX;
        internal readonly float PositionY;
        internal readonly float Right;
        internal readonly float Top;

        internal LevelBlock(Vector2 topLeft, Vector2 bottomRight)
        {
            // Example: corners (10,20) and (50,80) give HalfWidth 20 and HalfHeight 30, so the
            // centre is (30,50).
            HalfWidth = (bottomRight.X - topLeft.X)/2;
            HalfHeight = (bottomRight.Y - topLeft.Y)/2;
            PositionX = topLeft.X + HalfWidth;
            PositionY = topLeft.Y + HalfHeight;
            Top = topLeft.Y;
            Bottom = bottomRight.Y;
            Left = topLeft.X;
            Right = bottomRight.X;
        }

        /// <summary>
        /// Looks up both corners by index in a shared coordinate array. An index outside the array
        /// throws IndexOutOfRangeException before any field is set.
        /// </summary>
        internal LevelBlock(Vector2[] levelCoordinates, int topLeft, int bottomRight)
            : this(levelCoordinates[topLeft], levelCoordinates[bottomRight])
        {
        }
    }
}
