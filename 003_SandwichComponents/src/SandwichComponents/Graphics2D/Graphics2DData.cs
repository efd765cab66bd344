/*
 * Per-sprite drawing state that Graphics2DComponent writes through the internal fields and reads
 * when drawing, while outside code sees only read-only properties. The position itself lives in
 * another component and is referenced by PositionId.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Graphics2D
{
  public struct Graphics2DData
  {
    internal float InternalAlpha;

    internal Color InternalColour;
    internal SpriteEffects InternalEffects;
    internal float InternalLayerDepth;
    internal Vector2 InternalOffset;
    internal Vector2 InternalOrigin;
    /// <summary>
    /// Index into a Position2DComponent, not a position; the draw point is that entry's
    /// CurrentPosition plus InternalOffset.
    /// </summary>
    internal int InternalPositionId;
    internal float InternalRotation;
    internal Vector2 InternalScale;
    internal Rectangle? InternalSourceRectangle;
    internal TextureData InternalTextureData;
    internal bool InternalVisible;

    internal Graphics2DData(TextureData textureData, int positionId, float layerDepth)
    {
      InternalPositionId = positionId;
      InternalColour = Color.White;
      InternalEffects = SpriteEffects.None;
      InternalLayerDepth = layerDepth;
      InternalRotation = 0;
      InternalScale = Vector2.One;
      // Starts as the whole texture with the origin at its centre; a 64 by 32 texture gives origin
      // (32, 16), so rotation and scale act about the middle.
      InternalSourceRectangle = new Rectangle(0, 0, textureData.Width, textureData.Height);
      InternalOrigin = new Vector2(InternalSourceRectangle.Value.Width / 2.0f, InternalSourceRectangle.Value.Height / 2.0f);
      InternalTextureData = textureData;
      InternalVisible = true;
      InternalOffset = Vector2.Zero;
      InternalAlpha = 1.0f;
    }

    #region Public members

    public Color Colour { get { return InternalColour; } }
    public SpriteEffects Effects { get { return InternalEffects; } }
    public float LayerDepth { get { return InternalLayerDepth; } }
    public Vector2 Offset { get { return InternalOffset; } }
    public Vector2 Origin { get { return InternalOrigin; } }
    public int PositionId { get { return InternalPositionId; } }
    public float Rotation { get { return InternalRotation; } }
    public Vector2 Scale { get { return InternalScale; } }
    /// <summary>
    /// The constructor and SetSourceRectangle both store a non-null rectangle, so the nullable is
    /// unwrapped directly.
    /// </summary>
    public Rectangle SourceRectangle { get { return InternalSourceRectangle.Value; } }
    public TextureData TextureData { get { return InternalTextureData; } }
    public bool Visible { get { return InternalVisible; } }

    #endregion
  }
}
