/*
 * Shows a three-part hint on a menu: a button image cut from a sheet, the word "for", and a
 * game-pad type image, laid out around the given position and shown or hidden together.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
    internal sealed class ButtonHint
    {
        private readonly int button;
        private readonly int forText;
        private readonly int gamePadType;
        private readonly Graphics2DComponent graphics;
        private readonly TextComponent text;

        internal ButtonHint(Graphics2DComponent graphics, TextComponent text, Vector2 position, Rectangle button, string gamePadTypeTexture)
        {
            this.graphics = graphics;
            this.text = text;

            // Parts sit 65 left, 20 left and 40 right of the position, all at the same Y.
            this.button = this.graphics.Add("Textures/XBoxButtons", new Vector2(position.X - 65, position.Y), 0);
            forText = this.text.Add("Fonts/MenuFontDark", "for", new Vector2(position.X - 20, position.Y), new Vector2(0.35f));
            gamePadType = this.graphics.Add(gamePadTypeTexture, new Vector2(position.X + 40, position.Y), 0);

            this.graphics.SetScale(this.button, new Vector2(0.7f));
            // The rectangle selects which button is drawn from the button texture.
            this.graphics.SetSourceRectangle(this.button, button);

            Visible = true;
        }

        /// <summary>
        /// Write-only; sets the visibility of all three parts.
        /// </summary>
        internal bool Visible
        {
            set
            {
                graphics.SetVisible(button, value);
                text.SetVisible(forText, value);
                graphics.SetVisible(gamePadType, value);
            }
        }
    }
}
