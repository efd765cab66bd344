/*
 * Reads a level list from a binary stream: an Int32 count, then one fixed-layout record per level,
 * each turned into a LevelDescription.
 */
using System.IO;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace LorlaZa.ChompyChompChomp.Levels {
    public sealed class LevelDescriptionData : Resource {
        public readonly LevelDescription[] Levels;

        public LevelDescriptionData(BinaryReader reader) {
            int levelCount = reader.ReadInt32();
            // A count of zero gives an empty array, while a negative count makes the allocation
            // throw.
            Levels = new LevelDescription[levelCount];

            for (int level = 0; level < levelCount; level++) {
                // The stream order is theme, trial flag, name, preview texture, resource pool,
                // which differs from the constructor's argument order, so these reads cannot be
                // reordered.
                string theme = reader.ReadString();
                bool trial = reader.ReadBoolean();
                string name = reader.ReadString();
                string previewTexture = reader.ReadString();
                int resourcePool = reader.ReadInt32();

                Levels[level] = new LevelDescription(theme, name, previewTexture, resourcePool, trial);
            }
        }

        public override void Load(string name, ResourceContentManager contentManager) {
            //Load level definition
            ((ContentManager)contentManager).Load<byte[]>(name);
        }

        public override void Unload() {
        }
    }
}
