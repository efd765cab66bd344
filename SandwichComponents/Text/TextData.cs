using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Text
{
    /// <summary>
    /// Because this is a struct, changes made through a copy do not reach the stored value.
    /// </summary>
    internal struct TextData
    {
        internal readonly SpriteEffects InternalEffects;             // Effects to apply (when drawing)
        internal readonly StringBuilder TextString;
        internal float InternalAlpha;
        internal Color InternalColour;               // Colour to apply (when drawing)
        internal float InternalLayerDepth;         // Depth of layer to draw on (when drawing)
        internal Vector2 InternalOrigin;                  // Position within the texture that will be aligned with the screen position (when drawing)
        internal Vector2 InternalPosition;
        internal float InternalRotation;
        internal Vector2 InternalScale;
        internal bool InternalVisible;
        internal SpriteFontData SpriteFontData;
        private readonly bool fixedPosition;
        private Vector2 measurements;

        internal TextData(SpriteFontData spriteFontData, string text, Vector2 position, Vector2 scale, bool fixedPosition)
        {
          SpriteFontData = spriteFontData;      // Core resources (taken from the components SpriteBatch)
          // Capacity and maximum capacity both equal the initial length, so the text can never
          // grow past it. Empty text throws here, because the maximum capacity must be at least 1.
          TextString = new StringBuilder(text.Length, text.Length);
          TextString.Append(text);
          InternalPosition = position;           // position where we want to draw (Vector2)
          InternalOrigin = Vector2.Zero;                        // leave at (0,0) if we do not want to offset our drawing
          InternalRotation = 0.0f;                       // angle of rotation (in radians)
          InternalScale = scale;                        // overall scale (Vector2)
          InternalEffects = SpriteEffects.None;              // flip horizontal/vertical (not used here)
          InternalColour = Color.White;                      // colour mask to apply during drawing (we did not use at all types. So, set to "White" aka full intestinity, and no tinting / filtering.
          InternalLayerDepth = 0.01f;                        // depth at which to draw texture
          InternalVisible = true;
          InternalAlpha = 1.0f;
          // Forced false during the first measurement so the origin always starts centred. The
          // real value only affects later calls.
          this.fixedPosition = false;
          measurements = Vector2.Zero;
          CalculateMeasurements();
          this.fixedPosition = fixedPosition;
        }

        internal Color Colour
        {
            get
            {
                return InternalColour;
            }
        }

        internal SpriteEffects Effects
        {
            get
            {
                return InternalEffects;
            }
        }

        internal float LayerDepth
        {
            get
            {
                return InternalLayerDepth;
            }
        }

        internal int Length
        {
            get
            {
                return TextString.Length;
            }
        }

        internal Vector2 Measurements
        {
            get
            {
                return measurements;
            }
        }

        internal Vector2 Position
        {
            get
            {
                return InternalPosition;
            }
        }

        internal float Rotation
        {
            get
            {
                return InternalRotation;
            }
        }

        internal Vector2 Scale
        {
            get
            {
                return InternalScale;
            }
        }

        internal char this[int index]
        {
            get
            {
                return TextString[index];
            }
        }

        /// <summary>
        /// Measurements is cached, so this must be called again after the text or scale changes.
        /// With fixedPosition set, the origin is left as it is.
        /// </summary>
        internal void CalculateMeasurements()
        {
            Vector2 measureString = SpriteFontData.MeasureString(TextString);
            measurements.X = measureString.X * InternalScale.X;
            measurements.Y = measureString.Y * InternalScale.Y;
            if (!fixedPosition)
            {
                // The origin uses the unscaled size, while Measurements is scaled. For example,
                // 40x20 text at scale 2 gives Measurements of 80x40 and an origin of 20x10.
                InternalOrigin = measureString / 2;  // Focus on Middle of texture 
            }
        }
    }
}
