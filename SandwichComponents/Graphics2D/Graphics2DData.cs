/*
 * Holds the drawing state of one 2D sprite: texture, source rectangle, origin, tint, alpha,
 * rotation, scale, offset, effects, depth and visibility, plus the id of the position record it is
 * placed at. The Internal fields can be written, while the matching properties only read them.
 * Because this is a struct, a change made to a copy never reaches the stored entry.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Graphics2D
{
    /// <summary>
    /// Data associated with the Graphics2D component.
    /// </summary>
    internal struct Graphics2DData
    {
        internal float InternalAlpha;
        internal Color InternalColour;
        internal SpriteEffects InternalEffects;
        internal float InternalLayerDepth;
        internal Vector2 InternalOffset;
        internal Vector2 InternalOrigin;
        /// <summary>
        /// An id rather than coordinates, so the sprite takes its place from whichever record that
        /// id names.
        /// </summary>
        internal int InternalPositionId;
        internal float InternalRotation;
        internal Vector2 InternalScale;
        /// <summary>
        /// Nullable, but the constructor always sets it. Setting it to null later would make the
        /// SourceRectangle getter throw, since that getter reads .Value.
        /// </summary>
        internal Rectangle? InternalSourceRectangle;
        internal TextureData InternalTextureData;
        internal bool InternalVisible;

        internal Graphics2DData(TextureData textureData, int positionId, float layerDepth)
        {
            this.InternalPositionId = positionId;
            this.InternalColour = Color.White;
            this.InternalEffects = SpriteEffects.None;
            this.InternalLayerDepth = layerDepth;
            this.InternalRotation = 0.0f;
            this.InternalScale = Vector2.One;
            // Defaults to the whole texture, e.g. a 64x32 texture gives (0, 0, 64, 32).
            this.InternalSourceRectangle = new Rectangle?(new Rectangle(0, 0, textureData.Width, textureData.Height));
            // Centres the origin on the source rectangle, e.g. 64x32 gives (32, 16). It is
            // computed only here, so changing the rectangle later leaves it unchanged.
            this.InternalOrigin = new Vector2(this.InternalSourceRectangle.Value.Width / 2.0f, this.InternalSourceRectangle.Value.Height / 2.0f);
            this.InternalTextureData = textureData;
            this.InternalVisible = true;
            this.InternalOffset = Vector2.Zero;
            // Alpha is kept apart from the colour and starts fully opaque.
            this.InternalAlpha = 1.0f;
        }

        internal Color Colour
        {
            get
            {
                return this.InternalColour;
            }
        }

        internal SpriteEffects Effects
        {
            get
            {
                return this.InternalEffects;
            }
        }

        internal float LayerDepth
        {
            get
            {
                return this.InternalLayerDepth;
            }
        }

        internal Vector2 Offset
        {
            get
            {
                return this.InternalOffset;
            }
        }

        internal Vector2 Origin
        {
            get
            {
                return this.InternalOrigin;
            }
        }

        internal int PositionId
        {
            get
            {
                return this.InternalPositionId;
            }
        }

        internal float Rotation
        {
            get
            {
                return this.InternalRotation;
            }
        }

        internal Vector2 Scale
        {
            get
            {
                return this.InternalScale;
            }
        }

        /// <summary>
        /// Unwraps the nullable field and throws InvalidOperationException if it holds no value.
        /// </summary>
        internal Rectangle SourceRectangle
        {
            get
            {
                return this.InternalSourceRectangle.Value;
            }
        }

        internal TextureData TextureData
        {
            get
            {
                return this.InternalTextureData;
            }
        }

        internal bool Visible
        {
            get
            {
                return this.InternalVisible;
            }
        }
    }
}
