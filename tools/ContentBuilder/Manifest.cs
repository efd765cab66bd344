using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ContentBuilder
{
    /// <summary>
    /// One resource of a pool: the name the game asks for, the type ResourcePoolFactory creates, its index payload and its XNB file.
    /// </summary>
    internal sealed class Entry
    {
        internal string Name;
        internal string Type;
        internal byte[] Index;
        internal byte[] Xnb;

        /// <summary>
        /// The size of a font entry, whose index and XNB come from the built font; 0 for other entries.
        /// </summary>
        internal int FontSize;

        /// <summary>
        /// The colour of a font entry's glyphs as RRGGBB; null for white.
        /// </summary>
        internal string FontColour;
    }

    /// <summary>
    /// Reads a manifest (Content/Data.txt describes the lines) into the entries of each pool.
    /// </summary>
    internal static class Manifest
    {
        #region Type names given to Type.GetType by ResourcePoolFactory

        private const string TextureData = "LorlaZa.SandwichFramework.Resources.TextureData";
        private const string SpriteFontData = "LorlaZa.SandwichFramework.Resources.SpriteFontData";
        private const string SoundEffectData = "LorlaZa.SandwichFramework.Resources.SoundEffectData";
        private const string LevelData = "LorlaZa.ChompyChompChomp.Levels.LevelData";
        private const string LevelDescriptionData = "LorlaZa.ChompyChompChomp.Levels.LevelDescriptionData";

        #endregion

        /// <summary>
        /// The 16 orientation names the game builds: (i * 22.5f) with '_' for '.'.
        /// </summary>
        private static readonly string[] Angles = Enumerable.Range(0, 16)
            .Select(i => (i * 22.5f).ToString(CultureInfo.InvariantCulture).Replace('.', '_')).ToArray();

        private static readonly byte[] Sound = Xnb.Sound();

        /// <summary>
        /// Reads a manifest.
        /// </summary>
        /// <param name="path">The manifest file; the files it names are relative to its folder.</param>
        /// <returns>The entries of each pool, in order.</returns>
        internal static List<List<Entry>> Read(string path)
        {
            var pools = new List<List<Entry>>();
            string[] lines = File.ReadAllLines(path);
            for (int line = 0; line < lines.Length; line++)
            {
                string[] words = lines[line].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith('#'))
                {
                    continue;
                }

                try
                {
                    if (words[0] == "pool")
                    {
                        if (int.Parse(words[1]) != pools.Count)
                        {
                            throw new InvalidDataException("pools must come in order, this one is " + pools.Count);
                        }

                        pools.Add(new List<Entry>());
                    }
                    else
                    {
                        foreach (Entry entry in Read(words, Path.GetDirectoryName(path)))
                        {
                            if (pools[pools.Count - 1].Exists(e => e.Name == entry.Name))
                            {
                                throw new InvalidDataException(entry.Name + " is already in this pool");
                            }

                            pools[pools.Count - 1].Add(entry);
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw new InvalidDataException(string.Format("{0}({1}): {2}", path, line + 1, exception.Message), exception);
                }
            }

            return pools;
        }

        /// <summary>
        /// Reads the entries of one line.
        /// </summary>
        /// <param name="words">The words of the line: the kind of entry, the name, then what the kind needs.</param>
        /// <param name="folder">The folder the files named are relative to.</param>
        /// <returns>The entries.</returns>
        private static IEnumerable<Entry> Read(string[] words, string folder)
        {
            List<string> names = Expand(words[1]).ToList();
            for (int i = 0; i < names.Count; i++)
            {
                switch (words[0])
                {
                    case "texture":
                        string[] size = words[2 + i % (words.Length - 2)].Split('x');
                        yield return Texture(names[i], int.Parse(size[0]), int.Parse(size[1]));
                        break;
                    case "font":
                        string colour = words.Length > 3 ? words[3 + i % (words.Length - 3)] : null;
                        yield return new Entry { Name = names[i], Type = SpriteFontData, FontSize = int.Parse(words[2]), FontColour = colour };
                        break;
                    case "sound":
                        yield return new Entry { Name = names[i], Type = SoundEffectData, Index = new byte[0], Xnb = Sound };
                        break;
                    case "levels":
                        byte[] list = Levels.ReadList(Path.Combine(folder, words[2]));
                        yield return new Entry { Name = names[i], Type = LevelDescriptionData, Index = list, Xnb = Xnb.Bytes(new byte[0]) };
                        break;
                    case "level":
                        string background, foreground;
                        byte[] level = Levels.ReadLevel(Path.Combine(folder, words[2]), out background, out foreground);
                        yield return new Entry { Name = names[i], Type = LevelData, Index = new byte[0], Xnb = Xnb.Bytes(level) };
                        yield return Texture(background, 1280, 720);
                        yield return Texture(foreground, 1280, 720);
                        break;
                    default:
                        throw new InvalidDataException("unknown kind of entry " + words[0]);
                }
            }
        }

        /// <summary>
        /// Creates a texture entry.
        /// </summary>
        private static Entry Texture(string name, int width, int height)
        {
            var index = new byte[8];
            BitConverter.TryWriteBytes(index.AsSpan(0), width);
            BitConverter.TryWriteBytes(index.AsSpan(4), height);
            return new Entry { Name = name, Type = TextureData, Index = index, Xnb = Xnb.Texture(width, height) };
        }

        /// <summary>
        /// Expands a name: "{a,b}" gives each choice in turn and "{angle}" each orientation, e.g. "X/{a,b}/{angle}" gives X/a/0 to X/b/337_5.
        /// </summary>
        private static IEnumerable<string> Expand(string pattern)
        {
            int open = pattern.IndexOf('{');
            if (open < 0)
            {
                yield return pattern;
                yield break;
            }

            int close = pattern.IndexOf('}', open);
            string choices = pattern.Substring(open + 1, close - open - 1);
            foreach (string choice in choices == "angle" ? Angles : choices.Split(','))
            {
                foreach (string rest in Expand(pattern.Substring(close + 1)))
                {
                    yield return pattern.Substring(0, open) + choice + rest;
                }
            }
        }
    }
}
