/*
 * Holds an entity's current and previous position; the constructor sets the previous one to zero
 * rather than to the given position.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Position
{
    struct PositionData
    {
        internal Vector2 Position;
        internal Vector2 PreviousPosition;

        internal PositionData(Vector2 position)
        {
            Position = position; 
            PreviousPosition = Vector2.Zero;
        }
    }
}
