/*
 * Keeps sprites whose positions live in a Position2DComponent, either passed in to be shared or
 * created privately. Add resolves the texture through the resource pool and either creates a new
 * position entry or reuses an existing position id. Draw walks the stored items and draws each
 * visible one at its position entry's current point plus offset. It uses colour times alpha and
 * takes the source rectangle, origin, scale, rotation, effects and layer depth from the data.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichComponents.Graphics2D
{
  internal sealed class Graphics2DComponent : Component<Graphics2DData>
  {
    #region Fields

    private readonly Position2DComponent position;
    private readonly ResourcePool resourcePool;

    #endregion

    #region Constructors

    public Graphics2DComponent(ResourcePool resourcePool)
      : this(resourcePool, new Position2DComponent())
    { 
    }

    public Graphics2DComponent(ResourcePool resourcePool, Position2DComponent position)
    {
      this.resourcePool = resourcePool;
      this.position = position;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Uses layer depth 1.0 when none is given.
    /// </summary>
    public int Add(string texture, Vector2 spritePosition)
    {
      return Add(texture, spritePosition, 1.0f);
    }

    public int Add(string texture, Vector2 spritePosition, float layerDepth)
    {
      return AddComponentData(new Graphics2DData(resourcePool.Get<TextureData>(texture), 
                                                 position.Add(spritePosition), 
                                                 layerDepth));
    }

    /// <summary>
    /// Shares an existing position entry, so all sprites using it move when it changes.
    /// </summary>
    public int Add(string texture, int positionId, float layerDepth)
    {
      return AddComponentData(new Graphics2DData(resourcePool.Get<TextureData>(texture), 
                                                 positionId,
                                                 layerDepth));
    }

    public void Draw(SpriteBatch spriteBatch)
    {
      var graphicsData = Data;

      for (int i = 0; i < NumberOfItems; i++)
      {
        if (graphicsData[i].Visible)
        {
          Vector2 displayPosition = position[graphicsData[i].InternalPositionId].CurrentPosition;
          displayPosition += graphicsData[i].InternalOffset;

          // Colour * alpha scales all four channels, so alpha 0.5 on white gives half-intensity
          // white.
          spriteBatch.Draw(graphicsData[i].TextureData.Texture, displayPosition,
                           graphicsData[i].InternalSourceRectangle, graphicsData[i].InternalColour * graphicsData[i].InternalAlpha,
                           graphicsData[i].InternalRotation, graphicsData[i].InternalOrigin, graphicsData[i].InternalScale,
                           graphicsData[i].InternalEffects, graphicsData[i].InternalLayerDepth);
        }
      }
    }

    public void SetAlpha(int id, float value) { Data[id].InternalAlpha = value; }
    public void SetColour(int id, Color value) { Data[id].InternalColour = value; }
    public void SetEffects(int id, SpriteEffects value) { Data[id].InternalEffects = value; }
    public void SetLayerDepth(int id, float value) { Data[id].InternalLayerDepth = value; }
    public void SetOffset(int id, Vector2 value) { Data[id].InternalOffset = value; }
    /// <summary>
    /// Changes the referenced position entry, which moves every sprite sharing that id.
    /// </summary>
    public void SetPosition(int id, Vector2 value) { position.SetPosition(Data[id].InternalPositionId, value); }
    /// <summary>
    /// Points the sprite at another position entry instead of moving it.
    /// </summary>
    public void SetPosition(int id, int value) { Data[id].InternalPositionId = value; }
    public void SetRotation(int id, float value) { Data[id].InternalRotation = value; }
    public void SetScale(int id, Vector2 value) { Data[id].InternalScale = value; }

    public void SetSourceRectangle(int id, Rectangle? value)
    {
      // Null restores the full texture, and the origin is always recentred; an 80 by 80 cell gets
      // origin (40, 40).
      Data[id].InternalSourceRectangle = value ?? new Rectangle(0, 0, Data[id].TextureData.Width, Data[id].TextureData.Height);
      Data[id].InternalOrigin = new Vector2(Data[id].InternalSourceRectangle.Value.Width / 2.0f, 
                                            Data[id].InternalSourceRectangle.Value.Height / 2.0f);
    }

    /// <summary>
    /// Swapping the texture keeps the old source rectangle and origin.
    /// </summary>
    public void SetTexture(int id, string value) { Data[id].InternalTextureData = resourcePool.Get<TextureData>(value); }
    public void SetTexture(int id, TextureData value) { Data[id].InternalTextureData = value; }

    /// <summary>
    /// Sets the visible value of the item with given id.
    /// </summary>
    /// <param name="id">The id of the item to change.</param>
    /// <param name="value">The new value of the visible field.</param>
    public void SetVisible(int id, bool value) { Data[id].InternalVisible = value; }

    #endregion
  }
}
