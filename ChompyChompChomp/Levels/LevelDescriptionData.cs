/*
 * Describes the game's levels, read from a binary stream. The stream holds an Int32 count followed
 * by one record per level. Each record holds the theme, locked flag, name, preview texture, start
 * and end dates as DateTime ticks, and a resource pool number.
 */
using System;
using System.IO;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Levels
{
    public sealed class LevelDescriptionData : Resource
    {
        internal readonly LevelDescription[] Levels;

        public LevelDescriptionData(BinaryReader reader)
        {
            // read Levels data
            var levelCount = reader.ReadInt32();
            // A negative count makes this allocation throw OverflowException; zero gives an empty
            // array.
            Levels = new LevelDescription[levelCount];
            for (var i = 0; i < levelCount; ++i)
            {
                var theme = reader.ReadString();
                var locked = reader.ReadBoolean();
                var name = reader.ReadString();
                var previewTexture = reader.ReadString();
                // Each date is stored as an Int64 tick count and rebuilt with DateTime's tick
                // constructor.
                var activeStartDate = new DateTime(reader.ReadInt64());
                var activeEndDate = new DateTime(reader.ReadInt64());
                var resourcePool = reader.ReadInt32();

                // The read order differs from the constructor's parameter order, so both must be
                // changed together.
                Levels[i] = new LevelDescription(theme, name, previewTexture, resourcePool, locked, activeStartDate, activeEndDate);
            }
        }

        internal override void Load(string name, ResourceContentManager contentManager)
        {
            contentManager.Load<byte[]>(name);
        }

        internal override void Unload()
        {
        }
    }
}
