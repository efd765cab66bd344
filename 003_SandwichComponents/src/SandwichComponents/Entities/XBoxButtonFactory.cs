/*
 * Builds a gamepad button prompt from one sprite cell and an optional text label, then changes
 * alpha, layer depth and visibility of both through one id. Create adds the label first, because
 * its measured width decides how far left the sprite is shifted. It then adds, scales and crops
 * the sprite. The sprites and labels lists grow in step, so a returned id indexes both, and -1 in
 * labels marks a button without text.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.SandwichComponents.Entities
{
  public sealed class XBoxButtonFactory
  {
    #region Fields

    private readonly Graphics2DComponent graphics;
    /// <summary>
    /// Text ids per button, parallel to sprites; -1 when Create got a null label.
    /// </summary>
    private readonly List<int> labels;
    /// <summary>
    /// Graphics ids per button; its Count before each Create is the id that Create returns.
    /// </summary>
    private readonly List<int> sprites;
    private readonly TextComponent text;

    #endregion

    #region Constructors

    public XBoxButtonFactory(Graphics2DComponent graphics, TextComponent text)
    {
      this.graphics = graphics;
      this.text = text;

      this.sprites = new List<int>();
      this.labels = new List<int>();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds a button with no label; in that case spriteFont is never read.
    /// </summary>
    public int Create(string buttonTexture, Buttons button, Vector2 position, Vector2 scale)
    {
      return Create(buttonTexture, button, position, scale, null, null);
    }

    public int Create(string buttonTexture, Buttons button, Vector2 position, Vector2 scale, string spriteFont, string label)
    {
      // Create the sprite and label.
      var id = sprites.Count;
      var labelOffset = 0.0f;
      const float spriteLength = 80.0f;
      // With scale.X 1 this is 80, so the label's x is position.X + 40; with scale.X 0.5 it is 40,
      // and the label sits 20 to the right.
      var spriteHalfLength = spriteLength * scale.X;

      if (label != null)
      {
        var labelId = text.Add(spriteFont, label, new Vector2(position.X + spriteHalfLength / 2, position.Y), scale);
        
        // Half the label's scaled width, by which the sprite is moved left; a label measuring 120
        // wide shifts the icon 60 to the left.
        labelOffset = text[labelId].Measurements.X / 2;

        labels.Add(labelId);
      }
      else
      {
        labels.Add(-1);
      }

      var buttonSprite = graphics.Add(buttonTexture, new Vector2(position.X - labelOffset, position.Y), 0.0f);

      graphics.SetScale(buttonSprite, scale);

      sprites.Add(buttonSprite);

      // Set the button graphic.
      switch (button)
      {
        // Each button takes the 80 by 80 cell at x = 80 * n in a horizontal strip: X is cell 0, A
        // 1, Y 2, B 3, Start 4, LeftShoulder 5.
        case (Buttons.X):
          graphics.SetSourceRectangle(buttonSprite, new Rectangle(0, 0, (int)spriteLength, (int)spriteLength));
          break;
        case (Buttons.A):
          graphics.SetSourceRectangle(buttonSprite, new Rectangle((int)spriteLength, 0, (int)spriteLength, (int)spriteLength));
          break;
        case (Buttons.Y):
          graphics.SetSourceRectangle(buttonSprite, new Rectangle((int)spriteLength * 2, 0, (int)spriteLength, (int)spriteLength));
          break;
        case (Buttons.B):
          graphics.SetSourceRectangle(buttonSprite, new Rectangle((int)spriteLength * 3, 0, (int)spriteLength, (int)spriteLength));
          break;
        case (Buttons.Start):
          graphics.SetSourceRectangle(buttonSprite, new Rectangle((int)spriteLength * 4, 0, (int)spriteLength, (int)spriteLength));
          break;
        case (Buttons.LeftShoulder):
          graphics.SetSourceRectangle(buttonSprite, new Rectangle((int)spriteLength * 5, 0, (int)spriteLength, (int)spriteLength));
          break;
        default:
          // Any other button throws, but only after the sprite and label were added and both id
          // lists extended.
          throw new NotSupportedException("Button is not supported.");
      }

      return id;
    }

    public void SetAlpha(int id, float value)
    {
      graphics.SetAlpha(sprites[id], value);
        if (labels[id] != -1)
      {
        text.SetAlpha(labels[id], value);
      }
    }

    public void SetLayerDepth(int id, float value)
    {
      graphics.SetLayerDepth(sprites[id], value);
      if (labels[id] != -1)
      {
        text.SetLayerDepth(labels[id], value);
      }
    }

    /// <summary>
    /// Sets the visible value of the item with given id.
    /// </summary>
    /// <param name="id">The id of the item to change.</param>
    /// <param name="value">The new value of the visible field.</param>
    public void SetVisible(int id, bool value)
    {
      graphics.SetVisible(sprites[id], value);
      if (labels[id] != -1)
      {
        text.SetVisible(labels[id], value);
      }
    }

    #endregion
  }
}
