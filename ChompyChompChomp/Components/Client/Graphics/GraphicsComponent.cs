/*
 * Keeps a fixed-size pool of GraphicsData sprites and draws each active one with the given
 * SpriteBatch. Sprites come from Add, which initialises a pooled entry, and go back to the pool
 * through Remove.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.Graphics;

using Framework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

internal sealed class GraphicsComponent
{
    private readonly ClientData<GraphicsData> data;

    internal GraphicsComponent(int numberOfItems)
    {
        this.data = new ClientData<GraphicsData>(numberOfItems);
    }

    internal GraphicsData Add()
    {
        var graphicsData = this.data.Add();

        graphicsData.Initialise();

        return graphicsData;
    }

    /// <summary>
    /// Sets only texture, position and layer depth. Every other field keeps the value Initialise
    /// gave it.
    /// </summary>
    internal GraphicsData Add(Texture2D texture, Vector2 position, float layerDepth)
    {
        var graphicsData = this.Add();

        graphicsData.Texture = texture;
        graphicsData.Position = position;
        graphicsData.LayerDepth = layerDepth;

        return graphicsData;
    }

    internal void Draw(SpriteBatch spriteBatch)
    {
        foreach (var item in this.data)
        {
            if (item.Active)
            {
                // DrawingPosition is passed, not Position. Multiplying Colour by Alpha scales all
                // four channels, so a lower Alpha fades the sprite.
                spriteBatch.Draw(item.Texture, item.DrawingPosition, item.SourceRectangle, item.Colour * item.Alpha, item.Rotation, item.Origin, item.Scale, item.Effects, item.LayerDepth);
            }
        }
    }

    internal void Remove(GraphicsData item)
    {
        this.data.Remove(item);
    }
}
