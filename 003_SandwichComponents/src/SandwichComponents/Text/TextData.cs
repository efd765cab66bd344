/*
 * State of one drawn string: the font, a StringBuilder copy of the text, transform and colour
 * fields, and a measured size. CalculateMeasurements asks the font for the unscaled size and
 * stores the scaled size in Measurements. Unless the item has a fixed position, it also centres
 * the origin on the unscaled text.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Text
{
  public struct TextData
  {
    #region Fields

    internal readonly SpriteEffects InternalEffects;
    internal readonly float InternalRotation;
    internal readonly StringBuilder TextString;

    internal float InternalAlpha;
    internal Microsoft.Xna.Framework.Color InternalColour;
    internal float InternalLayerDepth;
    internal Microsoft.Xna.Framework.Vector2 InternalOrigin;
    internal Microsoft.Xna.Framework.Vector2 InternalPosition;
    internal Microsoft.Xna.Framework.Vector2 InternalScale;
    internal bool InternalVisible;
    internal SpriteFontData SpriteFontData;
    private readonly bool fixedPosition;
    
    private Microsoft.Xna.Framework.Vector2 measurements;

    #endregion

    #region Constructors

    internal TextData(SpriteFontData spriteFontData, string text, Vector2 position, Vector2 scale, bool fixedPosition)
    {
      SpriteFontData = spriteFontData;
      // Capacity and maximum capacity both equal the text length, so the builder cannot grow past
      // the initial string.
      TextString = new StringBuilder(text.Length, text.Length);
      TextString.Append(text);
      measurements = Vector2.Zero;
      InternalOrigin = Vector2.Zero;
      InternalPosition = position;
      InternalRotation = 0;
      InternalScale = scale;
      InternalEffects = SpriteEffects.None;
      InternalColour = Color.White;
      InternalLayerDepth = 0.0f;
      InternalVisible = true;
      InternalAlpha = 1.0f;
      // Cleared for the first measurement so even fixed items get a centred origin; the passed
      // value is stored afterwards and keeps later measurements from moving it.
      this.fixedPosition = false;
      CalculateMeasurements();
      this.fixedPosition = fixedPosition;
    }

    #endregion

    #region Properties

    public Color Colour { get { return InternalColour; } }
    public SpriteEffects Effects { get { return InternalEffects; } }
    public float LayerDepth { get { return InternalLayerDepth; } }
    public int Length { get { return TextString.Length; } }
    public Vector2 Measurements { get { return measurements; } }
    public Vector2 Position { get { return InternalPosition; } }
    public float Rotation { get { return InternalRotation; } }
    public Vector2 Scale { get { return InternalScale; } }
    public char this[int index] { get { return TextString[index]; } }

    #endregion

    #region Methods

    internal void CalculateMeasurements()
    {
      var measureString = SpriteFontData.MeasureString(TextString);

      // Measurements are scaled but the origin is not: text measuring 100 by 20 at scale (2, 2)
      // gives Measurements (200, 40) and origin (50, 10).
      measurements.X = measureString.X * InternalScale.X;
      measurements.Y = measureString.Y * InternalScale.Y;

      if (!fixedPosition)
      {
        InternalOrigin = measureString / 2.0f;
      }
    }

    #endregion
  }
}
