/*
 * Holds the three texture names for one splat: the splat itself and two bits textures, all fixed
 * at construction.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.Splats
{
    internal sealed class SplatTextures
    {
        internal readonly string BitsTextureOne;
        internal readonly string BitsTextureTwo;
        internal readonly string SplatTexture;

        internal SplatTextures(string splatTexture, string bitsTextureOne, string bitsTextureTwo)
        {
            this.SplatTexture = splatTexture;
            this.BitsTextureOne = bitsTextureOne;
            this.BitsTextureTwo = bitsTextureTwo;
        }
    }
}
