/*
 * Keeps a list of text entries, each with a font from the resource pool, a growable text buffer
 * and draw settings, and draws the visible ones through a SpriteBatch. Add returns the id used by
 * every other method. Methods that change the text or scale recalculate the entry's measurements,
 * which callers such as menus read to lay out nearby entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Text
{
    public sealed class TextComponent : Component<TextData>
    {
        /// <summary>
        /// Lookup table used to write integer digits into the buffer without formatting them to a
        /// string first.
        /// </summary>
        private static readonly char[] Digits = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        private readonly ResourcePool resourcePool;

        public TextComponent(ResourcePool resourcePool)
        {
            this.resourcePool = resourcePool;
        }

        public int Add(string spriteFont, string label, Vector2 position)
        {
            return Add(spriteFont, label, position, Vector2.One, false);
        }

        public int Add(string spriteFont, string label, Vector2 position, Vector2 scale)
        {
            return Add(spriteFont, label, position, scale, false);
        }

        public int Add(string spriteFont, string label, Vector2 position, Vector2 scale, bool fixedPosition)
        {
            return AddComponentData(new TextData(resourcePool.Get<SpriteFontData>(spriteFont), label, position, scale,
                fixedPosition));
        }

        public void Append(int id, string value)
        {
            Data[id].TextString.Append(value);
            Data[id].CalculateMeasurements();
        }

        public void Append(int id, int value)
        {
            // http://stackoverflow.com/questions/4483886/how-can-i-get-a-count-of-the-total-number-of-digits-in-a-number
            int digits = 0;
            // Counts digits by repeated division; the do loop counts one digit for zero.
            int n = value;
            do
            {
                n /= 10;
                digits++;
            }
            while (n != 0);
            // With -42, two digits are counted, a minus sign is appended and the buffer grows by
            // two. The digits are then written from the right, Abs(-42 % 10) = 2 and then 4,
            // giving -42.
            if (value < 0)
            {
                Data[id].TextString.Append('-');
            }
            int currentLength = Data[id].TextString.Length;
            Data[id].TextString.Length += digits;
            while (digits > 0)
            {
                Data[id].TextString[--digits + currentLength] = Digits[System.Math.Abs(value % 10)];
                value /= 10;
            }
            Data[id].CalculateMeasurements();
        }

        public void Append(int id, char value)
        {
            int currentLength = Data[id].TextString.Length;
            Data[id].TextString.Length += 1;
            Data[id].TextString[currentLength] = value;
            Data[id].CalculateMeasurements();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            TextData[] dataArray = Data;
            for (int index = 0; index < NumberOfItems; index++)
            {
                // Hidden entries keep their text and settings; only the drawing is skipped.
                if (dataArray[index].InternalVisible)
                {
                    // Multiplying the colour by alpha scales all four channels, so an alpha of 0.5
                    // halves each one.
                    spriteBatch.DrawString(
                        dataArray[index].SpriteFontData.SpriteFont, dataArray[index].TextString, dataArray[index].InternalPosition,
                        dataArray[index].InternalColour * dataArray[index].InternalAlpha, dataArray[index].InternalRotation, dataArray[index].InternalOrigin,
                        dataArray[index].InternalScale, dataArray[index].InternalEffects, dataArray[index].InternalLayerDepth);
                }
            }
        }

        public void SetAlpha(int id, float value)
        {
            Data[id].InternalAlpha = value;
        }

        public void SetColour(int id, Color value)
        {
            Data[id].InternalColour = value;
        }

        public void SetFont(int id, string value)
        {
            // Only the font changes here; measurements are not recalculated.
            Data[id].SpriteFontData = resourcePool.Get<SpriteFontData>(value);
        }

        public void SetLayerDepth(int id, float value)
        {
            Data[id].InternalLayerDepth = value;
        }

        public void SetPosition(int id, Vector2 value)
        {
            Data[id].InternalPosition = value;
        }

        public void SetScale(int id, Vector2 scale)
        {
            Data[id].InternalScale = scale;
            Data[id].CalculateMeasurements();
        }

        public void SetText(int id, string value)
        {
            // Setting the length to 0 empties the buffer, and the Append overload then writes the
            // value and recalculates measurements.
            Data[id].TextString.Length = 0;
            Append(id, value);
        }

        public void SetText(int id, int value)
        {
            Data[id].TextString.Length = 0;
            Append(id, value);
        }

        public void SetText(int id, char value)
        {
            Data[id].TextString.Length = 0;
            Append(id, value);
        }

        public void SetVisible(int id, bool value)
        {
            Data[id].InternalVisible = value;
        }
    }
}
