using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace LorlaZa.SandwichFramework.Resources
{
	/// <summary>
	///   Represents a sprite font retrieved with ResourcePool, which is to be a font resource.
	/// </summary>
	sealed class SpriteFontData : Resource
	{
		internal SpriteFont SpriteFont;
		/// <summary>
		/// Glyph rectangle per character; only its Height is used when measuring.
		/// </summary>
		readonly Dictionary<char, Rectangle> croppingData;
		/// <summary>
		/// Per character: X is the left bearing, Y the glyph width and Z the right bearing.
		/// </summary>
		readonly Dictionary<char, Vector3> kerning;
		float lineSpacing;

		/// <summary>
		/// Layout is the count, spacing (float) and line spacing (int), then per character a char,
		/// four ints for the rectangle and three floats for the kerning. A repeated character
		/// throws ArgumentException.
		/// </summary>
		public SpriteFontData(BinaryReader reader)
		{
			int characters = reader.ReadInt32();
			Spacing = reader.ReadSingle();
			lineSpacing = reader.ReadInt32();
			croppingData = new Dictionary<char, Rectangle>(characters);
			kerning = new Dictionary<char, Vector3>(characters);
			for (int i = 0; i < characters; i++)
			{
				char character = reader.ReadChar();
				int x = reader.ReadInt32();
				int y = reader.ReadInt32();
				int width = reader.ReadInt32();
				int height = reader.ReadInt32();
				float left = reader.ReadSingle();
				float spacing = reader.ReadSingle();
				float right = reader.ReadSingle();
				croppingData.Add(character, new Rectangle(x, y, width, height));
				kerning.Add(character, new Vector3(left, spacing, right));
			}
		}

		/// <summary>
		///   Gets or sets the amount of line spacing to use with the font, in pixels
		/// </summary>
		internal int LineSpacing
		{
			get
			{
				// Truncated to whole pixels.
				return (int)lineSpacing;
			}
			set
			{
				lineSpacing = value;
			}
		}

		/// <summary>
		///   Gets the amount of spacing between the font's characters, in pixels
		/// </summary>
		internal float Spacing { get; private set; }

		/// <summary>
		///   Loads the resource for use used the specified content manager
		/// </summary>
		/// <param name="name">
		///   The name of the resource to load
		/// </param>
		/// <param name="contentManager">
		///   The content manager to use to load the resource
		/// </param>
		internal override void Load(string name, ResourceContentManager contentManager)
		{
			// the sprite font is loaded using the proper title content reader
			SpriteFont = contentManager.Load<SpriteFont>(name);
			// Copied so the loaded font draws with the same spacing that MeasureString assumes.
			SpriteFont.Spacing = Spacing;
		}

		/// <summary>
		///   Measures the width of the specified string when drawn with the sprite font
		/// </summary>
		/// <param name="text">
		///   The string to measure
		/// </param>
		/// <returns>
		///   The width of the string
		/// </returns>
		internal Vector2 MeasureString(StringBuilder text)
		{
			return MeasureString(text, Vector2.One);
		}

		/// <summary>
		///   Measures the width of the specified string when drawn with the sprite font
		/// </summary>
		/// <param name="text">
		///   The string to measure
		/// </param>
		/// <param name="scale">
		///   The scale to be used for the string
		/// </param>
		/// <returns>
		///   The width of the string
		/// </returns>
		internal Vector2 MeasureString(StringBuilder text, Vector2 scale)
		{
			// Width is the widest line. Height is the last line's height plus lineSpacing per line
			// break, so taller glyphs on earlier lines are not counted: "a\nb" with lineSpacing 20
			// and short glyphs gives 40.
			if (text.Length == 0)
			{
				return Vector2.Zero;
			}

			Vector2 size = Vector2.Zero;
			size.Y = lineSpacing;

			float widestLineSize = 0;
			int finalLineBreakCount = 0;
			float extraKerningSize = 0;
			bool firstLetter = true;

			for (int i = 0; i < text.Length; i++)
			{

				// Skipped so "\r\n" counts as one break.
				if (text[i] == '\r')
					continue;

				if (text[i] == '\n')
				{
					size.X = size.X + System.Math.Max(extraKerningSize, 0);
					extraKerningSize = 0;

					// Track the size of the widest line so far.
					widestLineSize = System.Math.Max(size.X, widestLineSize);

					// Jump to the next line.
					size = Vector2.Zero;
					size.Y = lineSpacing;
					firstLetter = true;
					finalLineBreakCount++;

					// Move on to the next character.
					continue;
				}

				// A character missing from the font throws KeyNotFoundException.
				Vector3 characterKerning = kerning[text[i]];

				// If this is the first letter on the line, subtract the left edge, so that the text cannot crash into the left hand side of the view.
				if (firstLetter)
				{
					// Only the first letter's negative left bearing is clamped.
					characterKerning.X = System.Math.Max(characterKerning.X, 0);
				}
				else
				{
					// Between letters, this adds Spacing plus the previous letter's right bearing,
					// even when that bearing is negative.
					size.X = size.X + (Spacing + extraKerningSize);
				}

				// Add the kerned width into the widthso far.
				size.X = size.X + (characterKerning.X + characterKerning.Y);
				// Held until the next letter or the line end, where it counts only if positive.
				// With Spacing 1 and letters (1,10,2) then (-1,8,0.5), the width runs 11, then
				// 11+1+2-1+8 = 21, then 21.5.
				extraKerningSize = characterKerning.Z;

				// Update the maximum height so far.
				Rectangle characterBoundaries = croppingData[text[i]];
				size.Y = System.Math.Max(size.Y, characterBoundaries.Height);
				firstLetter = false;
			}

			// Add in any kerning from the last character.
			size.X = size.X + System.Math.Max(extraKerningSize, 0);

			// Account for any blank lines.
			size.Y = size.Y + (finalLineBreakCount * lineSpacing);

			// Determine the overall string size.
			size.X = System.Math.Max(size.X, widestLineSize);

			// Scaled last, so spacing and bearings scale with the glyphs.
			return size * scale;
		}

		/// <summary>
		///   Measures the width of the specified string when drawn with the sprite font
		/// </summary>
		/// <param name="text">
		///   The string to measure
		/// </param>
		/// <returns>
		///   The width of the string
		/// </returns>
		internal Vector2 MeasureString(string text)
		{
			return MeasureString(text, Vector2.One);
		}

		/// <summary>
		///   Measures the width of the specified string when drawn with the sprite font
		/// </summary>
		/// <param name="text">
		///   The string to measure
		/// </param>
		/// <param name="scale">
		///   The scale to be used for the string
		/// </param>
		/// <returns>
		///   The width of the string
		/// </returns>
		internal Vector2 MeasureString(string text, Vector2 scale)
		{
			if (text.Length == 0)
			{
				return Vector2.Zero;
			}

			Vector2 size = Vector2.Zero;
			size.Y = lineSpacing;

			float widestLineSize = 0;
			int finalLineBreakCount = 0;
			float extraKerningSize = 0;
			bool firstLetter = true;

			foreach (char character in text)
			{
				if (character == '\r')
					continue;

				if (character == '\n')
				{
					size.X = size.X + System.Math.Max(extraKerningSize, 0);
					extraKerningSize = 0;

					// Track the size of the widest line so far.
					widestLineSize = System.Math.Max(size.X, widestLineSize); 

					// Jump to the next line.
					size = Vector2.Zero;
					size.Y = lineSpacing;
					firstLetter = true;
					finalLineBreakCount++;

					// Move on to the next character.
					continue;
				}

				Vector3 characterKerning = kerning[character];

				// If this is the first letter on the line, subtract the left edge, so that the text cannot crash into the left hand side of the view.
				if (firstLetter)
				{
					characterKerning.X = System.Math.Max(characterKerning.X, 0);
				}
				else
				{
					size.X = size.X + (Spacing + extraKerningSize);
				}

				// Add the kerned width into the width so far.
				size.X = size.X + (characterKerning.X + characterKerning.Y);
				extraKerningSize = characterKerning.Z;

				// Update the maximum height so far.
				Rectangle characterBoundaries = croppingData[character];
				size.Y = System.Math.Max(size.Y, characterBoundaries.Height);
				firstLetter = false;
			}

			// Add in any kerning from the last character.
			size.X = size.X + System.Math.Max(extraKerningSize, 0);

			// Account for any blank lines.
			size.Y = size.Y + (finalLineBreakCount * lineSpacing);

			// Determine the overall string size.
			size.X = System.Math.Max(size.X, widestLineSize);

			return size * scale;
		}

		/// <summary>
		///   Unloads the resource
		/// </summary>
		internal override void Unload()
		{
			// Only the reference is dropped; nothing is disposed here.
			SpriteFont = null;
		}
	}
}
