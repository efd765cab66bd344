/*
 * Holds everything needed to draw one sprite, and keeps its rotation and scale origin centred.
 * Setting SourceRectangle centres the origin on that rectangle. Setting Texture centres it on the
 * whole texture only while no rectangle is set, so the rectangle always wins. Initialise writes
 * the backing fields directly, so neither centring rule runs and the origin is left at zero until
 * one of the two properties is set again.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

internal sealed class GraphicsData
{
    internal bool Active;
    internal float Alpha;
    internal Color Colour;
    internal SpriteEffects Effects;
    internal float LayerDepth;
    internal Vector2 Offset;
    internal Vector2 Origin;
    internal Vector2 Position;
    internal float Rotation;
    internal Vector2 Scale;

    private Rectangle? sourceRectangle;
    private Texture2D texture;

    /// <summary>
    /// The offset moves where the sprite is drawn without moving its logical position; for example,
    /// a position of (100, 300) with an offset of (0, -20) draws at (100, 280).
    /// </summary>
    internal Vector2 DrawingPosition => this.Position + this.Offset;

    /// <summary>
    /// The part of the texture drawn; setting it centres the origin on it.
    /// </summary>
    internal Rectangle? SourceRectangle
    {
        get => this.sourceRectangle;

        set
        {
            this.sourceRectangle = value;

            if (value.HasValue)
            {
                // Halves each side as a float, so a 64 by 45 rectangle gives an origin of (32,
                // 22.5); setting null keeps whatever origin was there before.
                this.Origin = new Vector2(value.Value.Width / 2.0f, value.Value.Height / 2.0f);
            }
        }
    }

    /// <summary>
    /// The texture drawn; without a source rectangle the origin is centred on it.
    /// </summary>
    internal Texture2D Texture
    {
        get => this.texture;

        set
        {
            this.texture = value;

            // A texture swap does not move an origin already taken from a source rectangle, and a
            // null texture leaves the origin unchanged.
            if (!this.sourceRectangle.HasValue && value != null)
            {
                this.Origin = new Vector2(value.Width / 2.0f, value.Height / 2.0f);
            }
        }
    }

    internal void Initialise()
    {
        this.Active = true;
        this.Alpha = 1.0f;
        this.Colour = Color.White;
        this.Effects = SpriteEffects.None;
        this.LayerDepth = 0.0f;
        this.Offset = Vector2.Zero;
        this.Origin = Vector2.Zero;
        this.Position = Vector2.Zero;
        this.Rotation = 0.0f;
        this.Scale = Vector2.One;
        // These are the backing fields, not the properties, so the origin set above stays at zero.
        this.sourceRectangle = null;
        this.texture = null;
    }
}
