using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ContentBuilder
{
    /// <summary>
    /// Writes the game's content from the text in Content/: Data.pak, LevelData.pak and MusicData.pak in the format
    /// ResourcePoolFactory reads, and the two XNB files the game embeds (LorlaZa.Font.xnb, LorlaZa.UtopianSplashScreen.xnb).
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The size, in points, of the font ExceptionGame draws with (LorlaZa.Font.xnb).
        /// </summary>
        private const int ExceptionFontSize = 24;

        /// <summary>
        /// The .pak files, each written from the manifest of the same name.
        /// </summary>
        private static readonly string[] Paks = { "Data", "LevelData", "MusicData" };

        /// <summary>
        /// Builds the content.
        /// </summary>
        /// <param name="args">The Content folder, then the folder to write to.</param>
        /// <returns>0 when every file was written, 1 otherwise.</returns>
        private static int Main(string[] args)
        {
            try
            {
                string contentFolder = Path.GetFullPath(args[0]);
                string outputFolder = Path.GetFullPath(args[1]);
                string splashScreen = Path.Combine(outputFolder, "LorlaZa.UtopianSplashScreen.xnb");

                // The splash screen is written last, so that a build that stops half way leaves it missing and runs again.
                Directory.CreateDirectory(outputFolder);
                File.Delete(splashScreen);

                var paks = new Dictionary<string, List<List<Entry>>>();
                foreach (string pak in Paks)
                {
                    paks.Add(pak, Manifest.Read(Path.Combine(contentFolder, pak + ".txt")));
                }

                List<Entry> fontEntries = paks.Values.SelectMany(pools => pools).SelectMany(pool => pool).Where(entry => entry.FontSize > 0).ToList();
                Dictionary<int, Font> fonts = Fonts.Build(contentFolder, Path.Combine(outputFolder, "Fonts"),
                                                          fontEntries.Select(entry => entry.FontSize).Append(ExceptionFontSize).Distinct());
                foreach (Entry entry in fontEntries)
                {
                    entry.Index = fonts[entry.FontSize].Index;
                    entry.Xnb = entry.FontColour == null ? fonts[entry.FontSize].Xnb : fonts[entry.FontSize].Tinted(entry.FontColour);
                }

                foreach (KeyValuePair<string, List<List<Entry>>> pak in paks)
                {
                    string path = Path.Combine(outputFolder, pak.Key + ".pak");
                    Write(path, pak.Value);
                    Console.WriteLine("{0}: {1} pools, {2} entries, {3:N0} bytes", path, pak.Value.Count, pak.Value.Sum(pool => pool.Count), new FileInfo(path).Length);
                }

                File.WriteAllBytes(Path.Combine(outputFolder, "LorlaZa.Font.xnb"), fonts[ExceptionFontSize].Xnb);
                File.WriteAllBytes(splashScreen, Xnb.Video(3000, 1280, 720));
                return 0;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("ContentBuilder: error: " + exception.Message);
                return 1;
            }
        }

        /// <summary>
        /// Writes a .pak file: the pool count, every pool's index, then each pool's XNB files back to back in index order.
        /// </summary>
        /// <param name="path">The file to write.</param>
        /// <param name="pools">The entries of each pool.</param>
        private static void Write(string path, List<List<Entry>> pools)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(pools.Count);
                var offsetPositions = new long[pools.Count];
                for (int pool = 0; pool < pools.Count; pool++)
                {
                    offsetPositions[pool] = writer.BaseStream.Position;
                    writer.Write(0L);
                    writer.Write(pools[pool].Count);
                    foreach (Entry entry in pools[pool])
                    {
                        writer.Write(entry.Name);
                        writer.Write(entry.Type);
                        writer.Write(entry.Xnb.Length);
                        writer.Write(entry.Index);
                    }
                }

                for (int pool = 0; pool < pools.Count; pool++)
                {
                    long offset = writer.BaseStream.Position;
                    foreach (Entry entry in pools[pool])
                    {
                        writer.Write(entry.Xnb);
                    }

                    writer.BaseStream.Position = offsetPositions[pool];
                    writer.Write(offset);
                    writer.BaseStream.Position = writer.BaseStream.Length;
                }
            }
        }
    }
}
