/*
 * Immutable pairing of a player id with a position offset, both set once by the constructor.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.Splats
{
    internal struct SplatsData
    {
        internal readonly int PlayerId;
        internal readonly Vector2 PositionOffset;

        internal SplatsData(int playerId, Vector2 positionOffset)
        {
            PlayerId = playerId;
            PositionOffset = positionOffset;
        }
    }
}
