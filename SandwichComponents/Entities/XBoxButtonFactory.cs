/*
 * Creates gamepad or keyboard button icons, each with an optional text label, and lets callers
 * change them later by id. Each id indexes two parallel lists, one of sprites and one of label
 * handles, where -1 means there is no label. Whenever a label's text changes, SetPosition places
 * the icon to the left of it again. Append and SetText need a labelled id; the alpha, depth and
 * visibility setters skip a missing label.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.SandwichComponents.Entities
{
    internal sealed class XBoxButtonFactory
    {
        private readonly Graphics2DComponent graphics;
        private readonly TextComponent text;
        /// <summary>
        /// Labels and sprites are kept in step: index id in both lists belongs to the same button.
        /// </summary>
        private readonly List<int> labels;
        private readonly List<int> sprites;

        internal XBoxButtonFactory(Graphics2DComponent graphics, TextComponent text)
        {
            this.graphics = graphics;
            this.text = text;
            sprites = new List<int>();
            labels = new List<int>();
        }

        internal void Append(int id, string value)
        {
            // The label changes width, so the icon is placed again to keep it beside the new text.
            text.Append(labels[id], value);
            SetPosition(labels[id], sprites[id]);
        }

        internal int Create(string buttonTexture, bool gamePad, Buttons button, Vector2 position, Vector2 scale)
        {
            return Create(buttonTexture, gamePad, button, position, scale, null, null);
        }

        internal int Create(string buttonTexture, bool gamePad, Buttons button, Vector2 position, Vector2 scale,
                            string spriteFont, string label)
        {
            // The id is the count before adding, so ids run 0, 1, 2 in creation order.
            int id = sprites.Count;
            // A button cell is 80 px wide, scaled. At scale 0.5 this gives 40, so the label first
            // goes 20 px to the right of the position.
            float xOffset = 80 * scale.X;
            int labelId = -1;

            if (label != null)
            {
                // The label is created before the sprite so that SetPosition can measure it.
                labelId = text.Add(spriteFont, label, new Vector2(position.X + xOffset/2, position.Y), scale);
                labels.Add(labelId);
            }
            else
            {
                labels.Add(-1);
            }

            int sprite = graphics.Add(buttonTexture, position, 0);
            graphics.SetScale(sprite, scale);
            sprites.Add(sprite);
            // The icon is moved to the left of its label. An unlabelled icon stays at the given
            // position.
            SetPosition(labelId, sprite);

            // Each button picks an 80×80 cell from the sheet. For X, A, B and Start, gamePad
            // chooses the row at y = 0 and otherwise the row at y = 160. Y and LeftShoulder use
            // the top row in both cases.
            switch (button)
            {
                case Buttons.X:
                    graphics.SetSourceRectangle(sprite,
                                                gamePad
                                                    ? new Rectangle(0, 0, 80, 80)
                                                    : new Rectangle(160, 160, 80, 80));
                    break;

                case Buttons.A:
                    graphics.SetSourceRectangle(sprite,
                                                gamePad
                                                    ? new Rectangle(80, 0, 80, 80)
                                                    : new Rectangle(240, 160, 80, 80));
                    break;

                case Buttons.Y:
                    graphics.SetSourceRectangle(sprite, new Rectangle(160, 0, 80, 80));
                    break;

                case Buttons.B:
                    graphics.SetSourceRectangle(sprite,
                                                gamePad
                                                    ? new Rectangle(240, 0, 80, 80)
                                                    : new Rectangle(320, 160, 80, 80));
                    break;

                case Buttons.Start:
                    graphics.SetSourceRectangle(sprite,
                                                gamePad
                                                    ? new Rectangle(320, 0, 80, 80)
                                                    : new Rectangle(240, 160, 80, 80));
                    break;

                case Buttons.LeftShoulder:
                    graphics.SetSourceRectangle(sprite, new Rectangle(400, 0, 80, 80));
                    break;

                default:
                    // Any other button throws NotSupportedException.
                    throw new NotSupportedException("Button is not supported.");
            }

            return id;
        }

        internal void SetAlpha(int id, float value)
        {
            graphics.SetAlpha(sprites[id], value);

            if (labels[id] != -1)
            {
                text.SetAlpha(labels[id], value);
            }
        }

        /// <summary>
        /// Replaces the sheet cell directly, without moving the icon or label.
        /// </summary>
        internal void SetButton(int id, Rectangle rectangle)
        {
            graphics.SetSourceRectangle(sprites[id], rectangle);
        }

        internal void SetLayerDepth(int id, float value)
        {
            graphics.SetLayerDepth(sprites[id], value);

            if (labels[id] != -1)
            {
                text.SetLayerDepth(labels[id], value);
            }
        }

        internal void SetText(int id, string value)
        {
            text.SetText(labels[id], value);
            SetPosition(labels[id], sprites[id]);
        }

        internal void SetVisible(int id, bool value)
        {
            graphics.SetVisible(sprites[id], value);

            if (labels[id] != -1)
            {
                text.SetVisible(labels[id], value);
            }
        }

        /// <summary>
        /// The icon's x is the label x, minus 40 times the label scale, minus half the measured
        /// label width. For example, a label at x = 300 with scale 0.5 and width 100 gives 300 − 20
        /// − 50 = 230. The icon keeps the label's y.
        /// </summary>
        private void SetPosition(int textId, int graphicsId)
        {
            float textOffset = 0;

            if (textId != -1)
            {
                TextData textData = text[textId];
                textOffset = textData.Measurements.X/2;
            }

            // A sprite with no label is left where it is.
            if (textId == -1)
            {
                return;
            }

            TextData labelData = text[textId];
            Vector2 position = labelData.Position;
            position.X -= 80*text[textId].Scale.X/2;
            graphics.SetPosition(graphicsId, new Vector2(position.X - textOffset, position.Y));
        }
    }
}
