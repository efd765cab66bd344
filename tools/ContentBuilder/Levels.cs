using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ContentBuilder
{
    /// <summary>
    /// Reads the level files in Content/Levels into what LevelData and LevelDescriptionData read.
    /// </summary>
    internal static class Levels
    {
        /// <summary>
        /// The number of points in LevelData.LevelCoordinates.
        /// </summary>
        private const int Coordinates = 671;

        /// <summary>
        /// Reads a battle level (Content/Levels/Open.txt describes the lines) into the bytes LevelData.Load reads.
        /// </summary>
        /// <param name="path">The level file.</param>
        /// <param name="background">The name of the level's background texture.</param>
        /// <param name="foreground">The name of the level's foreground texture.</param>
        /// <returns>The bytes of the level.</returns>
        internal static byte[] ReadLevel(string path, out string background, out string foreground)
        {
            Dictionary<string, string[]> fields = ReadLines(path)
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .ToDictionary(words => words[0], words => words.Skip(1).ToArray());
            background = fields["background"][0];
            foreground = fields["foreground"][0];
            if (fields["spawns"].Length < 4 || fields["pickups"].Length < 1)
            {
                throw new InvalidDataException(path + ": a level needs 4 spawns and a pick-up point");
            }

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(background);
                writer.Write(foreground);
                writer.Write(fields["blocks"].Length * 2);
                foreach (string block in fields["blocks"])
                {
                    string[] corners = block.Split('-');
                    writer.Write(Coordinate(corners[0]));
                    writer.Write(Coordinate(corners[1]));
                }

                foreach (string points in new[] { "pickups", "navigation", "spawns" })
                {
                    writer.Write(fields[points].Length);
                    foreach (string point in fields[points])
                    {
                        writer.Write(Coordinate(point));
                    }
                }

                writer.Write(fields["hat"][0]);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the level list (Content/Levels/List.txt describes the lines) into the index payload LevelDescriptionData reads.
        /// </summary>
        /// <param name="path">The level list file.</param>
        /// <returns>The index payload.</returns>
        internal static byte[] ReadList(string path)
        {
            List<string[]> levels = ReadLines(path).Select(line => line.Split('|').Select(field => field.Trim()).ToArray()).ToList();
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(levels.Count);
                foreach (string[] level in levels)
                {
                    if (level.Take(2).Any(text => text.Any(c => c < ' ' || c > '~')))
                    {
                        throw new InvalidDataException(path + ": themes and names are drawn with fonts of characters 32 to 126 only");
                    }

                    writer.Write(level[0]);
                    writer.Write(level[4] == "trial");
                    writer.Write(level[1]);
                    writer.Write(level[2]);
                    writer.Write(Date(level[5]).Ticks);
                    writer.Write(Date(level[6]).Ticks);
                    writer.Write(int.Parse(level[3]));
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the lines of a file that are neither blank nor comments.
        /// </summary>
        private static IEnumerable<string> ReadLines(string path)
        {
            return File.ReadAllLines(path).Where(line => line.Trim().Length > 0 && !line.TrimStart().StartsWith('#'));
        }

        /// <summary>
        /// Reads an index into LevelData.LevelCoordinates.
        /// </summary>
        private static int Coordinate(string text)
        {
            int index = int.Parse(text);
            if (index < 0 || index >= Coordinates)
            {
                throw new InvalidDataException(text + " is not an index into LevelData.LevelCoordinates");
            }

            return index;
        }

        /// <summary>
        /// Reads a date: min, max or a date such as 12-01 (month and day are all the game uses).
        /// </summary>
        private static DateTime Date(string text)
        {
            return text == "min" ? DateTime.MinValue : text == "max" ? DateTime.MaxValue : DateTime.ParseExact("2000-" + text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
