/*
 * Holds a block's start and end animation names and its texture position. The constructor copies
 * the three values unchanged.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
    internal sealed class BlockData
    {
        internal string StartAnimation;
        internal string EndAnimation;
        internal Vector2 TexturePosition;

        internal BlockData(string startAnimation, string endAnimation, Vector2 texturePosition)
        {
            StartAnimation = startAnimation;
            EndAnimation = endAnimation;
            TexturePosition = texturePosition;
        }
    }
}
