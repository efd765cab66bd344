/*
 * Holds a texture's size, read up front from a binary stream, and loads or drops the Texture2D
 * itself on demand through a content manager.
 */
namespace LorlaZa.SandwichFramework.Resources {
    using System.IO;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Texture information.
    /// </summary>
    public sealed class TextureData : Resource {
        public readonly int Height;
        public readonly int Width;

        /// <summary>
        /// The actual texture.
        /// </summary>
        public Texture2D Texture;

        public TextureData (BinaryReader reader) {
            // Width is read before Height, so the stream must store them in that order.
            Width = reader.ReadInt32();
            Height = reader.ReadInt32();
        }

        public override void Load (string name, ResourceContentManager contentManager) {
            this.Texture = contentManager.Load<Texture2D> (name);
        }

        public override void Unload() {
            this.Texture = null;
        }
    }
}
