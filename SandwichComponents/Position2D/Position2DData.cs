/*
 * Holds a 2D position, its previous value and a pair of smoothing endpoints; the constructor sets
 * all four vectors to the starting position and sets SmoothingFlag.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichComponents.Position2D
{
    internal struct Position2DData
    {
        internal Vector2 CurrentPosition;
        internal Vector2 PreviousPosition;
        internal bool SmoothingFlag;
        internal Vector2 SmoothingNewPosition;
        internal Vector2 SmoothingOldPosition;

        internal Position2DData(Vector2 position)
        {
            CurrentPosition = position;
            PreviousPosition = position;
            SmoothingOldPosition = position;
            SmoothingNewPosition = position;
            SmoothingFlag = true;
        }
    }
}
