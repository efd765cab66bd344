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
            var numberOfLeves = reader.ReadInt32();
            Levels = new LevelDescription[numberOfLeves];
            for (var i = 0; i < numberOfLeves; ++i)
            {
                var levelName = reader.ReadString();
                var locked = reader.ReadBoolean();
                var description = reader.ReadString();
                var soundTrack = reader.ReadString();
                var playLastTime = new DateTime(reader.ReadInt64());
                var previousPlayLastTime = new DateTime(reader.ReadInt64());
                var previousScore = reader.ReadInt32();

                Levels[i] = new LevelDescription(levelName, description, soundTrack, previousScore, locked, playLastTime, previousPlayLastTime);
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
