/*
 * Texture resource that reads its width and then its height as two Int32s when constructed. It
 * loads the Texture2D by name only in Load and drops it in Unload, so its size is known while
 * unloaded.
 */
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace LorlaZa.SandwichFramework.Resources
{
    sealed class TextureData : Resource
    {
        internal readonly int Height;
        internal readonly int Width;
        internal Texture2D Texture;

        public TextureData(BinaryReader reader)
        {
            Width = reader.ReadInt32();
            Height = reader.ReadInt32();
        }

        internal override void Load(string name, ResourceContentManager contentManager)
        {
            Texture = contentManager.Load<Texture2D>(name);
        }

        internal override void Unload()
        {
            Texture = null;
        }
    }
}
