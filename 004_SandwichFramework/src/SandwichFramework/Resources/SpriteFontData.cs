/*
 * Holds per-character cropping rectangles and kerning triples read from the index, and measures
 * text with them alone, so measuring does not touch the SpriteFont. Load fetches the SpriteFont by
 * name and copies Spacing onto it. Both MeasureString bodies run the same algorithm, one over a
 * StringBuilder and one over a String.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorlaZa.SandwichFramework.Resources
{
    public sealed class SpriteFontData : Resource
    {
        public Single Spacing;
        public SpriteFont SpriteFont;
        private readonly Dictionary<Char, Rectangle> croppingData;
        /// <summary>
        /// Each triple is used as leading space (X), glyph width (Y) and trailing space (Z).
        /// </summary>
        private readonly Dictionary<Char, Vector3> kerning;
        /// <summary>
        /// Stored as Single; the LineSpacing getter truncates it to Int32.
        /// </summary>
        private Single lineSpacing;

        public SpriteFontData(BinaryReader reader)
        {
            // Layout: an Int32 count and an Int32 line spacing, then, for each character, the
            // char, four Int32 values for the rectangle and three Singles for the kerning.
            Int32 count = reader.ReadInt32();
            lineSpacing = reader.ReadInt32();
            croppingData = new Dictionary<Char, Rectangle>(count);
            kerning = new Dictionary<Char, Vector3>(count);
            for (Int32 i = 0; i < count; i++)
            {
                Char character = reader.ReadChar();
                croppingData.Add(character,
                                 new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(),
                                               reader.ReadInt32()));
                kerning.Add(character,
                            new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
            }
        }

        public Int32 LineSpacing
        {
            get { return (Int32) lineSpacing; }
            set { this.lineSpacing = value; }
        }

        public override void Load(String name, ResourceContentManager contentManager)
        {
            this.SpriteFont = contentManager.Load<SpriteFont>(name);
            // Copied only at load time, so a later change to Spacing affects MeasureString but not
            // the loaded font.
            this.SpriteFont.Spacing = this.Spacing;
        }

        public override void Unload()
        {
            // Only the reference is dropped; the pool's Unload disposes the content manager that
            // loaded the font.
            this.SpriteFont = null;
        }

        /// <summary>
        /// Measures at a scale of one.
        /// </summary>
        public Vector2 MeasureString(StringBuilder text)
        {
            return MeasureString(text, Vector2.One);
        }

        public Vector2 MeasureString(StringBuilder text, Vector2 scale)
        {
            if (text.Length == 0)
            {
                return Vector2.Zero;
            }

            Vector2 line = Vector2.Zero;
            // A line is at least lineSpacing tall.
            line.Y = this.lineSpacing;
            Single width = 0;
            Int32 height = 0;
            Single lastCharacterTrailingSpace = 0;
            Boolean firstCharacter = true;

            for (Int32 i = 0; i < text.Length; ++i)
            {
                // Carriage returns add no width.
                if (text[i] == '\r')
                {
                    continue;
                }

                if (text[i] == '\n')
                {
                    // A newline closes the line: its trailing space is added if positive, the
                    // widest line so far is kept, the next line starts fresh and the line count
                    // goes up.
                    line.X += Math.Max(lastCharacterTrailingSpace, 0);
                    lastCharacterTrailingSpace = 0;
                    width = Math.Max(line.X, width);
                    line = Vector2.Zero;
                    line.Y = this.lineSpacing;
                    firstCharacter = true;
                    ++height;
                    continue;
                }

                // A character missing from the font throws KeyNotFoundException.
                Vector3 characterKerning = this.kerning[text[i]];

                if (firstCharacter)
                {
                    characterKerning.X = Math.Max(characterKerning.X, 0);
                }
                else
                {
                    // Between characters, the gap is Spacing plus the previous character's
                    // trailing space.
                    line.X += (this.Spacing + lastCharacterTrailingSpace);
                }

                line.X += (characterKerning.X + characterKerning.Y);
                lastCharacterTrailingSpace = characterKerning.Z;

                Rectangle cropping = this.croppingData[text[i]];
                // Only the last line can grow past lineSpacing through a tall glyph; earlier lines
                // are counted at 445 as lineSpacing each.
                line.Y = Math.Max(line.Y, cropping.Height);
                firstCharacter = false;
            }

            line.X += Math.Max(lastCharacterTrailingSpace, 0);
            // For example, with lineSpacing 20, three lines and a 24-pixel glyph on the last line,
            // the height is 24 + 2 * 20 = 64.
            line.Y += height*lineSpacing;
            line.X = Math.Max(line.X, width);
            return line*scale;
        }

        public Vector2 MeasureString(String text)
        {
            return MeasureString(text, Vector2.One);
        }

        /// <summary>
        /// A null text throws, and an empty text measures as zero.
        /// </summary>
        public Vector2 MeasureString(String text, Vector2 scale)
        {
            if (text.Length == 0)
            {
                return Vector2.Zero;
            }

            Vector2 line = Vector2.Zero;
            line.Y = this.lineSpacing;
            Single width = 0;
            Int32 height = 0;
            Single lastCharacterTrailingSpace = 0;
            Boolean firstCharacter = true;

            foreach (Char character in text)
            {
                if (character == '\r')
                {
                    continue;
                }

                if (character == '\n')
                {
                    line.X += Math.Max(lastCharacterTrailingSpace, 0);
                    lastCharacterTrailingSpace = 0;
                    width = Math.Max(line.X, width);
                    line = Vector2.Zero;
                    line.Y = this.lineSpacing;
                    firstCharacter = true;
                    ++height;
                    continue;
                }

                Vector3 characterKerning = this.kerning[character];

                if (firstCharacter)
                {
                    // The first character of a line keeps any positive leading space but drops a
                    // negative one, so the line never starts left of zero.
                    characterKerning.X = Math.Max(characterKerning.X, 0);
                }
                else
                {
                    line.X += (this.Spacing + lastCharacterTrailingSpace);
                }

                // For example, "AB" with Spacing 1, A = (-1, 10, 2) and B = (0, 8, 1): A gives 0 +
                // 10 = 10 with trailing space 2; B adds 1 + 2, then 0 + 8, reaching 21; the final
                // trailing space brings the width to 22.
                line.X += (characterKerning.X + characterKerning.Y);
                lastCharacterTrailingSpace = characterKerning.Z;

                Rectangle cropping = this.croppingData[character];
                line.Y = Math.Max(line.Y, cropping.Height);
                firstCharacter = false;
            }

            line.X += Math.Max(lastCharacterTrailingSpace, 0);
            line.Y += height*lineSpacing;
            // The width is that of the widest line.
            line.X = Math.Max(line.X, width);
            // Scales each axis separately.
            return line*scale;
        }
    }
}
