using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ContentBuilder
{
    /// <summary>
    /// A built font: its SpriteFont XNB file and the SpriteFontData index payload of the same metrics.
    /// </summary>
    internal sealed class Font
    {
        internal byte[] Index;
        internal byte[] Xnb;

        /// <summary>
        /// Where the glyph texels (white, premultiplied, four bytes each) start in the XNB, and how many bytes they take.
        /// </summary>
        internal int TexelStart;
        internal int TexelLength;

        /// <summary>
        /// The XNB with its glyphs drawn in a colour instead of white, as the font's name says (MenuFontDark, Red...).
        /// </summary>
        /// <param name="colour">The colour as RRGGBB.</param>
        internal byte[] Tinted(string colour)
        {
            byte[] xnb = (byte[])this.Xnb.Clone();
            int rgb = int.Parse(colour, System.Globalization.NumberStyles.HexNumber);
            for (int i = this.TexelStart; i < this.TexelStart + this.TexelLength; i += 4)
            {
                for (int channel = 0; channel < 3; channel++)
                {
                    xnb[i + channel] = (byte)(xnb[i + channel] * ((rgb >> (16 - 8 * channel)) & 0xFF) / 255);
                }
            }

            return xnb;
        }
    }

    /// <summary>
    /// Builds the fonts with MonoGame's content builder (the dotnet-mgcb tool), DejaVu Sans at each size, characters 32 to 126.
    /// </summary>
    internal static class Fonts
    {
        private const string Face = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        private const string Description =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<XnaContent xmlns:Graphics=\"Microsoft.Xna.Framework.Content.Pipeline.Graphics\">\n" +
            "  <Asset Type=\"Graphics:FontDescription\">\n" +
            "    <FontName>{0}</FontName>\n" +
            "    <Size>{1}</Size>\n" +
            "    <Spacing>0</Spacing>\n" +
            "    <UseKerning>true</UseKerning>\n" +
            "    <Style>Regular</Style>\n" +
            "    <DefaultCharacter>?</DefaultCharacter>\n" +
            "    <CharacterRegions><CharacterRegion><Start>&#32;</Start><End>&#126;</End></CharacterRegion></CharacterRegions>\n" +
            "  </Asset>\n" +
            "</XnaContent>\n";

        /// <summary>
        /// Builds the fonts.
        /// </summary>
        /// <param name="toolFolder">A folder under the one whose .config/dotnet-tools.json names dotnet-mgcb.</param>
        /// <param name="folder">The folder to build in.</param>
        /// <param name="sizes">The sizes, in points.</param>
        /// <returns>The fonts by size.</returns>
        internal static Dictionary<int, Font> Build(string toolFolder, string folder, IEnumerable<int> sizes)
        {
            Directory.CreateDirectory(Path.Combine(folder, "obj"));
            var mgcb = new ProcessStartInfo("dotnet") { WorkingDirectory = toolFolder };
            foreach (string argument in new[] { "mgcb", "/quiet", "/rebuild", "/workingDir:" + folder, "/outputDir:" + folder, "/intermediateDir:" + Path.Combine(folder, "obj"), "/platform:DesktopGL", "/importer:FontDescriptionImporter", "/processor:FontDescriptionProcessor", "/processorParam:TextureFormat=Color" })
            {
                mgcb.ArgumentList.Add(argument);
            }

            foreach (int size in sizes)
            {
                File.WriteAllText(Path.Combine(folder, "DejaVuSans" + size + ".spritefont"), string.Format(Description, Face, size));
                mgcb.ArgumentList.Add("/build:DejaVuSans" + size + ".spritefont");
            }

            using (Process process = Process.Start(mgcb))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("dotnet mgcb could not build the fonts (is " + Face + " there? was 'dotnet tool restore' run?)");
                }
            }

            return sizes.ToDictionary(size => size, size => Read(File.ReadAllBytes(Path.Combine(folder, "DejaVuSans" + size + ".xnb"))));
        }

        /// <summary>
        /// Reads the metrics of an uncompressed SpriteFont XNB file into a SpriteFontData index payload: count, spacing, line
        /// spacing, then for each character the character, its cropping rectangle and its kerning (left bearing, width, right bearing).
        /// </summary>
        private static Font Read(byte[] xnb)
        {
            using (var reader = new BinaryReader(new MemoryStream(xnb)))
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                if ((reader.ReadBytes(10)[5] & 0xC0) != 0)
                {
                    throw new InvalidDataException("the font XNB is compressed");
                }

                int readers = reader.Read7BitEncodedInt();
                for (int i = 0; i < readers; i++)
                {
                    reader.ReadString();
                    reader.ReadInt32();
                }

                // Shared resources, the SpriteFont's reader and the texture's reader, then the texture.
                reader.Read7BitEncodedInt();
                reader.Read7BitEncodedInt();
                reader.Read7BitEncodedInt();
                reader.ReadBytes(12);
                int levels = reader.ReadInt32();
                int texelLength = reader.ReadInt32();
                int texelStart = (int)reader.BaseStream.Position;
                reader.ReadBytes(texelLength);
                for (int level = 1; level < levels; level++)
                {
                    reader.ReadBytes(reader.ReadInt32());
                }

                ReadRectangles(reader);
                int[][] cropping = ReadRectangles(reader);
                reader.Read7BitEncodedInt();
                var characters = new char[reader.ReadInt32()];
                for (int i = 0; i < characters.Length; i++)
                {
                    characters[i] = reader.ReadChar();
                }

                int lineSpacing = reader.ReadInt32();
                float spacing = reader.ReadSingle();
                reader.Read7BitEncodedInt();
                reader.ReadInt32();

                writer.Write(characters.Length);
                writer.Write(spacing);
                writer.Write(lineSpacing);
                for (int i = 0; i < characters.Length; i++)
                {
                    writer.Write(characters[i]);
                    foreach (int value in cropping[i])
                    {
                        writer.Write(value);
                    }

                    writer.Write(reader.ReadSingle());
                    writer.Write(reader.ReadSingle());
                    writer.Write(reader.ReadSingle());
                }

                writer.Flush();
                return new Font { Index = stream.ToArray(), Xnb = xnb, TexelStart = texelStart, TexelLength = texelLength };
            }
        }

        /// <summary>
        /// Reads a List&lt;Rectangle&gt;: its reader, its count, then x, y, width and height of each.
        /// </summary>
        private static int[][] ReadRectangles(BinaryReader reader)
        {
            reader.Read7BitEncodedInt();
            var rectangles = new int[reader.ReadInt32()][];
            for (int i = 0; i < rectangles.Length; i++)
            {
                rectangles[i] = new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() };
            }

            return rectangles;
        }
    }
}
