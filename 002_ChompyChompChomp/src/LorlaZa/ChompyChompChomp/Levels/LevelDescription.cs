/*
 * Holds one level's theme, name, preview texture name, resource pool number and trial flag as
 * read-only values that only same-assembly code can construct.
 */
namespace LorlaZa.ChompyChompChomp.Levels {
    public struct LevelDescription {
        public readonly string Name;
        public readonly string PreviewTextureName;
        public readonly int ResourcePool;
        public readonly string Theme;
        public readonly bool Trial;

        internal LevelDescription(string theme, string name, string previewTextureName, int resourcePool, bool trial) {
            Theme = theme;
            Name = name;
            PreviewTextureName = previewTextureName;
            ResourcePool = resourcePool;
            Trial = trial;
        }
    }
}
