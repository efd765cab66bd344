/*
 * Pairs a player id with a fixed position offset; the constructor sets both once.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Splats
{
    internal struct SplatsData
    {
        internal readonly int PlayerId;
        internal readonly Vector2 PositionOffset;

        internal SplatsData(int playerId, Vector2 positionOffset)
        {
            this.PlayerId = playerId;
            this.PositionOffset = positionOffset;
        }
    }
}
