/*
 * Holds a list of text items (font, string, position, scale, colour and so on) and draws each one
 * with a single SpriteBatch call. Add returns an id that every setter uses afterwards. Methods
 * that change the text or the scale recompute that item's measurements. The numeric Append writes
 * digits straight into the item's text buffer instead of building a new string.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Text
{
	internal sealed class TextComponent : Component<TextData>
	{
		#region Constants

		private static readonly char[] Digits = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};

		#endregion

		#region Fields

		private readonly ResourcePool resourcePool;

		#endregion

		#region Initialisation

		internal TextComponent(ResourcePool resourcePool)
		{
			this.resourcePool = resourcePool;
		}

		#endregion

		#region Actions

		/// <summary>
		/// These overloads default the scale to one and fixedPosition to false.
		/// </summary>
		internal int Add(string spriteFont, string label, Vector2 position)
		{
			return Add(spriteFont, label, position, Vector2.One);
		}

		internal int Add(string spriteFont, string label, Vector2 position, Vector2 scale)
		{
			return Add(spriteFont, label, position, scale, false);
		}

		internal int Add(string spriteFont, string label, Vector2 position, Vector2 scale, bool fixedPosition)
		{
			return AddComponentData(new TextData(resourcePool.Get<SpriteFontData>(spriteFont), label, position, scale, fixedPosition));
		}

		internal void Append(int id, string value)
		{
			Data[id].TextString.Append(value);
			Data[id].CalculateMeasurements();
		}

		/// <summary>
		/// Digits are counted first with a do-while, so 0 still gets one digit. Example: -305 gives
		/// length 3; the method appends '-', grows the buffer by 3 and fills in '5', '0' and '3'
		/// from the right.
		/// </summary>
		internal void Append(int id, int value)
		{
			int length = 0;
			int remaining = value;
			do
			{
				remaining /= 10;
				length++;
			} while (remaining != 0);
			if (value < 0)
			{
				Data[id].TextString.Append('-');
			}
			int start = Data[id].TextString.Length;
			Data[id].TextString.Length += length;
			while (length > 0)
			{
				// C# remainders keep the sign of value, so taking Abs of the remainder handles
				// negatives. This also works for int.MinValue, where Abs(value) itself would
				// overflow.
				Data[id].TextString[--length + start] = Digits[System.Math.Abs(value%10)];
				value /= 10;
			}
			Data[id].CalculateMeasurements();
		}

		internal void Append(int id, char value)
		{
			int position = Data[id].TextString.Length;
			Data[id].TextString.Length += 1;
			Data[id].TextString[position] = value;
			Data[id].CalculateMeasurements();
		}

		internal void Draw(SpriteBatch spriteBatch)
		{
			// The loop runs to NumberOfItems, not to the array length.
			TextData[] data = Data;
			for (int i = 0; i < NumberOfItems; i++)
			{
				if (data[i].InternalVisible)
				{
					// Colour is multiplied by alpha, so SetAlpha fades an item without changing
					// its stored colour.
					spriteBatch.DrawString(data[i].SpriteFontData.SpriteFont, data[i].TextString, data[i].InternalPosition,
					                       data[i].InternalColour*data[i].InternalAlpha, data[i].InternalRotation, data[i].InternalOrigin, data[i].InternalScale,
					                       data[i].InternalEffects, data[i].InternalLayerDepth);
				}
			}
		}

		internal void SetAlpha(int id, float value)
		{
			Data[id].InternalAlpha = value;
		}

		internal void SetColour(int id, Color value)
		{
			Data[id].InternalColour = value;
		}

		internal void SetFont(int id, string value)
		{
			Data[id].SpriteFontData = resourcePool.Get<SpriteFontData>(value);
		}

		internal void SetLayerDepth(int id, float value)
		{
			Data[id].InternalLayerDepth = value;
		}

		internal void SetPosition(int id, Vector2 value)
		{
			Data[id].InternalPosition = value;
		}

		internal void SetScale(int id, Vector2 scale)
		{
			Data[id].InternalScale = scale;
			Data[id].CalculateMeasurements();
		}

		internal void SetText(int id, string value)
		{
			// Setting the length to zero reuses the buffer; the matching Append then writes the
			// new value and remeasures.
			Data[id].TextString.Length = 0;
			Append(id, value);
		}

		internal void SetText(int id, int value)
		{
			Data[id].TextString.Length = 0;
			Append(id, value);
		}

		internal void SetText(int id, char value)
		{
			Data[id].TextString.Length = 0;
			Append(id, value);
		}

		internal void SetVisible(int id, bool value)
		{
			Data[id].InternalVisible = value;
		}

		internal void CalculateMeasurements(int id)
		{
			Data[id].CalculateMeasurements();
		}

		internal void SetRotation(int id, float value)
		{
			Data[id].InternalRotation = value;
		}

		#endregion
	}
}
