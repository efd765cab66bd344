/*
 * Bundles the three texture asset paths that make up a splat: the main splat image and two images
 * of bits.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.CollisionDetection;
using LorlaZa.ChompyChompChomp.Settings;

namespace LorlaZa.ChompyChompChomp.Components.Splats
{
    /// <summary>
    /// Fixed once built; the constructor takes the splat path first, then the two bits paths.
    /// </summary>
    sealed class SplatTextures
    {
        internal SplatTextures(string splatTexture, string bitsTextureOne, string bitsTextureTwo)
        {
            this.SplatTexture = splatTexture;
            this.BitsTextureOne = bitsTextureOne;
            this.BitsTextureTwo = bitsTextureTwo;
        }

        internal readonly string BitsTextureOne;
        internal readonly string BitsTextureTwo;
        internal readonly string SplatTexture;
    }
}
