/*
 * Builds a per-player end-of-game tally panel inside graphics and text components that other code
 * owns, and keeps only the integer ids those components return. The constructor places a tally
 * box, a shadow, an animated sprite strip picked by playerId, and a column of blank text entries
 * laid out from the box size and the row increment. Initialise() hides everything.
 * Initialise(PointsData) shows everything, writes each count with its points, then right-aligns
 * the number entries against fractions of the box width. Each entry's text must be set before
 * SetPosition runs, because the alignment reads the entry's current measured size.
 */
using System.Globalization;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Server.Points;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
    internal sealed class EvadeGameOverMenuItem
    {
        // ReSharper disable InconsistentNaming
        private readonly int blobbidyNumber;
        private readonly int blobbidyText;
        private readonly int boxWidth;
        private readonly int cupcakesNumber;
        private readonly int cupcakesText;
        private readonly Graphics2DComponent graphics;
        private readonly int graphicsId;
        private readonly int alternatingNumber;
        private readonly int alternatingText;
        private readonly int multiplierNumber;
        private readonly int multiplierText;
        private readonly int perfectWavesNumber;
        private readonly int perfectWavesText;
        private readonly Vector2 position;
        /// <summary>
        /// Scale shared by the four lower rows; the blobbidy row uses 0.7 and the score uses 1.4.
        /// </summary>
        private readonly Vector2 scale = new Vector2(0.4f);
        private readonly int scoreTallyBox;
        private readonly int scoreText;
        private readonly TextComponent text;
        private readonly int shadow;
        private readonly int blobbidees;
        // ReSharper restore InconsistentNaming

        internal EvadeGameOverMenuItem(int playerId, Graphics2DComponent graphics, SpriteSheetAnimationComponent animation,
                                       TextComponent text, string font, string colourFont, Vector2 position, float increment,
                                       int align)
        {
            this.graphics = graphics;
            this.text = text;
            this.position = position;

            // The box texture's width and height drive every later layout offset, so changing this
            // texture moves the whole panel.
            scoreTallyBox = this.graphics.Add("Textures/WinScreenArcade/ScoreTallyBox", position, 0.8f);
            boxWidth = this.graphics[scoreTallyBox].TextureData.Width;
            int boxHeight = this.graphics[scoreTallyBox].TextureData.Height;

            float diff;
            // Picks the horizontal offset of the sprite and its shadow: 1 shifts them by -180, 0
            // leaves them centred, and any other value shifts them by +180.
            switch (align)
            {
                case 1:
                    diff = -180.0f;
                    break;
                case 0:
                    diff = 0.0f;
                    break;
                default:
                    diff = 180.0f;
                    break;
            }
            // The shadow sits at the sprite's X with a Y 39 larger than the sprite's, and is drawn
            // at 40% alpha.
            shadow = this.graphics.Add("Textures/PickUps/PickupShadow",
                                       new Vector2(this.position.X + diff, this.position.Y - 230.0f + 39f), 0.8f);
            this.graphics.SetAlpha(shadow, 0.4f);
            graphicsId = this.graphics.Add("Textures/Players/Victory",
                                           new Vector2(this.position.X + diff, this.position.Y - 230.0f), 0.7f);
            // The source strip is chosen by playerId in 176-pixel rows, so playerId 2 reads from y
            // 352.
            animation.Add(graphicsId, 1.0f/30.0f, 128, 88, new Rectangle(0, 176*playerId, 1536, 176));

            // Example: with position (640,360), a 400x300 box and increment 40, left is 580 and
            // top is 230, so the rows fall at Y 250, 310, 350, 390, 430 and 510.
            float left = this.position.X - boxWidth*0.15f;
            float top = this.position.Y - boxHeight/2.0f + increment/2;

            blobbidees = this.graphics.Add("Textures/WinScreenArcade/Blobbidees",
                                           new Vector2(left + boxWidth*0.1f, top + increment*0.5f), 0.79f);

            // Entries start as blank strings and get their real text only in
            // Initialise(PointsData). The number entries start at left, but SetPosition moves them
            // later.
            blobbidyText = this.text.Add(font, new string(' ', 30), new Vector2(left + boxWidth*.25f, top + increment*0.5f),
                                         new Vector2(0.7f), true);
            blobbidyNumber = this.text.Add(font, new string(' ', 5), new Vector2(left, top + increment*0.5f), new Vector2(0.7f),
                                           true);
            cupcakesText = this.text.Add(font, new string(' ', 30), new Vector2(left, top + increment*2), scale, true);
            cupcakesNumber = this.text.Add(font, new string(' ', 5), new Vector2(left, top + increment*2), scale, true);
            perfectWavesText = this.text.Add(font, new string(' ', 30), new Vector2(left, top + increment*3), scale, true);
            perfectWavesNumber = this.text.Add(font, new string(' ', 5), new Vector2(left, top + increment*3), scale, true);
            alternatingText = this.text.Add(font, new string(' ', 30), new Vector2(left, top + increment*4), scale, true);
            alternatingNumber = this.text.Add(font, new string(' ', 5), new Vector2(left, top + increment*4), scale, true);
            multiplierText = this.text.Add(font, new string(' ', 30), new Vector2(left, top + increment*5), scale, true);
            multiplierNumber = this.text.Add(font, new string(' ', 5), new Vector2(left, top + increment*5), scale, true);

            // The score uses the colour font at 1.4 scale and sits two increments below the
            // multiplier row.
            scoreText = this.text.Add(colourFont, new string(' ', 5), new Vector2(left, top + increment*7), new Vector2(1.4f),
                                      true);
        }

        /// <summary>
        /// Hides every element this panel created.
        /// </summary>
        internal void Initialise()
        {
            SetVisible(false);
        }

        /// <summary>
        /// Points come from the counts. For example, 12 blobbidies show "12 x" and "120", and 3
        /// cupcakes show "300". The chain and multiplier totals are shown as given.
        /// </summary>
        internal void Initialise(PointsData data)
        {
            SetVisible(true);

            text.SetText(blobbidyText, data.BlobbidiesEaten.ToString(CultureInfo.InvariantCulture) + " x");
            text.SetText(blobbidyNumber, (data.BlobbidiesEaten*10).ToString(CultureInfo.InvariantCulture));
            // Aligns the entry only after its text is set, because SetPosition measures the
            // current string.
            SetPosition(blobbidyNumber, 0.575f);

            text.SetText(cupcakesText, data.Cupcakes.ToString(CultureInfo.InvariantCulture) + " x Cupcakes");
            text.SetText(cupcakesNumber, (data.Cupcakes*100).ToString(CultureInfo.InvariantCulture));
            SetPosition(cupcakesNumber, 0.525f);

            text.SetText(perfectWavesText, data.PerfectWaves.ToString(CultureInfo.InvariantCulture) + " x Perfect Waves");
            text.SetText(perfectWavesNumber, (data.PerfectWaves*100).ToString(CultureInfo.InvariantCulture));
            SetPosition(perfectWavesNumber, 0.525f);

            text.SetText(alternatingText, "Chain Bonus");
            text.SetText(alternatingNumber, data.TotalAlternatingBonus.ToString(CultureInfo.InvariantCulture));
            SetPosition(alternatingNumber, 0.525f);

            text.SetText(multiplierText, "Multiplier Bonus");
            text.SetText(multiplierNumber, data.TotalMultiplierBonus.ToString(CultureInfo.InvariantCulture));
            SetPosition(multiplierNumber, 0.525f);

            text.SetText(scoreText, data.Score);
            SetPosition(scoreText, 0.8f);
        }

        /// <summary>
        /// Puts the entry's right edge at position.X + start*boxWidth and keeps its Y. Example: X
        /// 640, start 0.525 and width 400 give 850, so a 60-wide text lands at X 790.
        /// </summary>
        private void SetPosition(int id, float start)
        {
            TextData data = text[id];
            text.SetPosition(id,
                             new Vector2(position.X + start*boxWidth - data.Measurements.X, data.Position.Y));
        }

        /// <summary>
        /// Toggles all four graphics and all eleven text entries together; any element added to the
        /// constructor has to be added here as well.
        /// </summary>
        private void SetVisible(bool visible)
        {
            graphics.SetVisible(blobbidees, visible);
            graphics.SetVisible(scoreTallyBox, visible);
            graphics.SetVisible(shadow, visible);
            graphics.SetVisible(graphicsId, visible);
            text.SetVisible(blobbidyText, visible);
            text.SetVisible(blobbidyNumber, visible);
            text.SetVisible(alternatingText, visible);
            text.SetVisible(alternatingNumber, visible);
            text.SetVisible(cupcakesText, visible);
            text.SetVisible(cupcakesNumber, visible);
            text.SetVisible(perfectWavesText, visible);
            text.SetVisible(perfectWavesNumber, visible);
            text.SetVisible(multiplierText, visible);
            text.SetVisible(multiplierNumber, visible);
            text.SetVisible(scoreText, visible);
        }
    }
}
