/*
 * Builds a per-player statistics panel that fades in and out as a single unit: a box, five head
 * sprites, six score cells, two column totals, a name, a wins count and a Score button prompt. The
 * constructor creates every graphic and text entry once, at positions relative to the screen, and
 * leaves them at alpha 0. Initialise fills in the values for a game and resets the panel to
 * hidden. Toggle only picks a fade direction; Update must run each frame to move the fade and push
 * the new alpha to every element.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input.Pc;
using LorlaZa.ChompyChompChomp.Settings;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
    internal sealed class StatsPage
    {
        /// <summary>
        /// The heads sheet is a grid of 65 by 52 cells: row 0 holds the normal heads, row 1 the
        /// chomping heads and row 2 the scared heads, with one column per player id from 0 to 3.
        /// </summary>
        private const int    HeadHeight = 52;
        private const int    HeadWidth  = 65;
        private static readonly Rectangle[] ChompHeads =
        {
            new Rectangle(0 * HeadWidth, 1 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(1 * HeadWidth, 1 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(2 * HeadWidth, 1 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(3 * HeadWidth, 1 * HeadHeight, HeadWidth, HeadHeight)
        };

        private static readonly Rectangle[] PlayerHeads =
        {
            new Rectangle(0 * HeadWidth, 0 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(1 * HeadWidth, 0 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(2 * HeadWidth, 0 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(3 * HeadWidth, 0 * HeadHeight, HeadWidth, HeadHeight)
        };

        private static readonly Rectangle[] ScaredHeads =
        {
            new Rectangle(0 * HeadWidth, 2 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(1 * HeadWidth, 2 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(2 * HeadWidth, 2 * HeadHeight, HeadWidth, HeadHeight),
            new Rectangle(3 * HeadWidth, 2 * HeadHeight, HeadWidth, HeadHeight)
        };

        /// <summary>
        /// Fade speed in alpha per second, so a full fade takes a quarter of a second.
        /// </summary>
        private const float  TransitionVelocity  = 4;

        private readonly Graphics2DComponent graphics;
        /// <summary>
        /// heads[0] and heads[1] sit at the top of the two score columns, and heads[2] to heads[4]
        /// label the three rows with the other players.
        /// </summary>
        private readonly int[]               heads;
        private readonly int playerName;
        private readonly int scoreButton;
        /// <summary>
        /// Six text ids: indices 0 to 2 form the left column and 3 to 5 the right column, each top
        /// to bottom in the rows of heads[2] to heads[4].
        /// </summary>
        private readonly int[]               scores;
        private readonly ChompyChompChompSettings settings;
        private readonly int statsBox;
        private readonly TextComponent text;
        private readonly int[]               totals;
        private readonly int winsText;
        private readonly int winsValue;
        private readonly XBoxButtonFactory xboxButtonFactory;
        private readonly int playerId;
        /// <summary>
        /// Whether the Score button fades with the rest of the panel; Initialise sets it from
        /// whether the player has an input device.
        /// </summary>
        private bool                         showButton;
        private float transition;
        /// <summary>
        /// Current fade level from 0 (hidden) to 1 (shown); transition holds the direction as -1, 0
        /// or 1.
        /// </summary>
        private float transitionState;
        private bool                         visible;

        internal StatsPage(ChompyChompChompSettings settings, int playerId, ScreenBounds screenBounds, Graphics2DComponent graphics, TextComponent text, Vector2 position, string statsBoxTexture, string headsTexture, string font, string scoreFont)
        {
            this.settings              = settings;
            this.graphics              = graphics;
            this.text                  = text;
            this.playerId              = playerId;
            // Heights and X offsets are fractions of the screen size, so the layout scales with
            // screenBounds; only the X base comes from the given position.
            this.statsBox              = this.graphics.Add(statsBoxTexture, position, 0.5f);
            this.heads                 = new[]
                                         {
                                             this.graphics.Add(headsTexture, new Vector2(position.X - screenBounds.Width * 0.010f, screenBounds.Height * 0.2059f), 0.4f),
                                             this.graphics.Add(headsTexture, new Vector2(position.X + screenBounds.Width * 0.060f, screenBounds.Height * 0.2059f), 0.4f),
                                             this.graphics.Add(headsTexture, new Vector2(position.X + -screenBounds.Width * 0.0685f, screenBounds.Height * 0.2789f), 0.4f),
                                             this.graphics.Add(headsTexture, new Vector2(position.X + -screenBounds.Width * 0.0685f, screenBounds.Height * 0.3529f), 0.4f),
                                             this.graphics.Add(headsTexture, new Vector2(position.X + -screenBounds.Width * 0.0685f, screenBounds.Height * 0.4259f), 0.4f)
                                         };

            // playerId indexes the four-entry head tables, so it must be from 0 to 3.
            this.graphics.SetSourceRectangle(this.heads[0], ChompHeads[playerId]);
            this.graphics.SetSourceRectangle(this.heads[1], ScaredHeads[playerId]);

            // The other three players fill heads[2] to heads[4] in id order, skipping this player;
            // for playerId 2 those slots get the heads of players 0, 1 and 3.
            int index = 2;

            for(int idx = 0;idx < 4;idx ++)
            {
                if(idx != playerId)
                {
                    this.graphics.SetSourceRectangle(this.heads[index ++], PlayerHeads[idx]);
                }
            }

            // Score and total cells start as runs of spaces until Initialise writes numbers into
            // them.
            this.scores      = new[]
                               {
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X - screenBounds.Width * 0.010f, screenBounds.Height * 0.2789f), new Vector2(0.50f)),
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X - screenBounds.Width * 0.010f, screenBounds.Height * 0.3529f), new Vector2(0.50f)),
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X - screenBounds.Width * 0.010f, screenBounds.Height * 0.4259f), new Vector2(0.50f)),
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X + screenBounds.Width * 0.060f, screenBounds.Height * 0.2789f), new Vector2(0.50f)),
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X + screenBounds.Width * 0.060f, screenBounds.Height * 0.3529f), new Vector2(0.50f)),
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X + screenBounds.Width * 0.060f, screenBounds.Height * 0.4259f), new Vector2(0.50f))
                               };
            this.totals      = new[]
                               {
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X - screenBounds.Width * 0.010f, screenBounds.Height * 0.5000f), new Vector2(0.60f)),
                                   this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X + screenBounds.Width * 0.060f, screenBounds.Height * 0.5000f), new Vector2(0.60f))
                               };
            this.playerName  = this.text.Add(font, new string(' ', 15), new Vector2(position.X, screenBounds.Height * 0.1350f), new Vector2(0.45f));
            this.winsText    = this.text.Add(font, "Wins", new Vector2(position.X - screenBounds.Width * 0.035f, screenBounds.Height * 0.7250f), new Vector2(0.55f));
            this.winsValue   = this.text.Add(scoreFont, new string(' ', 5), new Vector2(position.X + screenBounds.Width * 0.045f, screenBounds.Height * 0.7250f), new Vector2(0.55f));
            this.xboxButtonFactory = new XBoxButtonFactory(this.graphics, this.text);
            this.scoreButton = this.xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.A, new Vector2(position.X, screenBounds.Height * 0.7850f), new Vector2(0.4f), "Fonts/MenuFontDark", "Score");
            // Everything starts fully transparent, so the panel stays hidden until Toggle and
            // Update fade it in.
            this.xboxButtonFactory.SetAlpha(this.scoreButton, 0);
            this.SetAlpha(0);
        }

        internal void Initialise(PlayerSettings playerSettings, int[] chompedStats)
        {
            // A computer player is named with the current difficulty text, a space and then its
            // name; a human player shows just the name.
            if(playerSettings.PlayerType == PlayerType.Computer)
            {
                this.text.SetText(this.playerName, this.settings.DifficultyText[(int)(this.settings.GameConfiguration.Difficulty)]);
                this.text.Append(this.playerName, " ");
                this.text.Append(this.playerName, playerSettings.Name);
            }
            else
            {
                this.text.SetText(this.playerName, playerSettings.Name);
            }

            // chompedStats needs at least six entries, in the same order as the score cells.
            this.text.SetText(this.scores[0], chompedStats[0]);
            this.text.SetText(this.scores[1], chompedStats[1]);
            this.text.SetText(this.scores[2], chompedStats[2]);
            this.text.SetText(this.scores[3], chompedStats[3]);
            this.text.SetText(this.scores[4], chompedStats[4]);
            this.text.SetText(this.scores[5], chompedStats[5]);

            // Each total is the sum of one column; for chompedStats {1, 2, 3, 4, 0, 1} the totals
            // read 6 and 5.
            this.text.SetText(this.totals[0], chompedStats[0] + chompedStats[1] + chompedStats[2]);
            this.text.SetText(this.totals[1], chompedStats[3] + chompedStats[4] + chompedStats[5]);

            this.text.SetText(this.winsValue, playerSettings.Wins);

            this.showButton = playerSettings.InputDevice != null;

            // Resetting the fade here means a panel left visible from an earlier game starts
            // hidden again, and the next Toggle fades it in.
            this.transition      = 0;
            this.transitionState = 0;
            this.visible         = false;

            this.SetAlpha(0);

            // For the two keyboard devices the prompt switches to a different 80 by 80 cell of the
            // button sheet; other devices keep the graphic chosen at construction. The device is
            // read from the shared settings for this page's player id, not from the playerSettings
            // passed in.
            if((this.settings.PlayerSettings[this.playerId].InputDevice is KeyboardOneGamePad))
            {
                this.xboxButtonFactory.SetButton(this.scoreButton, new Rectangle(5 * 80, 2 * 80, 80, 80));
            }
            else
            {
                if((this.settings.PlayerSettings[this.playerId].InputDevice is KeyboardTwoGamePad))
                {
                    this.xboxButtonFactory.SetButton(this.scoreButton, new Rectangle(7 * 80, 2 * 80, 80, 80));
                }
            }
        }

        internal void Toggle()
        {
            // Toggling in the middle of a fade reverses direction from the current level instead
            // of jumping to an end.
            if(this.visible)
            {
                this.transition = -1;
                this.visible    = false;
            }
            else
            {
                this.transition = 1;
                this.visible    = true;
            }
        }

        internal void Update(float elapsedTime)
        {
            if(this.transition != 0)
            {
                // Example: with elapsed time 0.1 while fading in, the level goes 0, 0.4, 0.8, and
                // then 1.2, which is clamped to 1 and ends the fade.
                this.transitionState += TransitionVelocity * elapsedTime * this.transition;

                if(this.transitionState < 0)
                {
                    this.transition      = 0;
                    this.transitionState = 0;
                }
                else
                {
                    if(this.transitionState > 1)
                    {
                        this.transition      = 0;
                        this.transitionState = 1;
                    }
                }

                // Alpha is pushed after clamping, so the last step of a fade lands exactly on 0 or
                // 1.
                this.SetAlpha(this.transitionState);
            }
        }

        private void SetAlpha(float alpha)
        {
            this.graphics.SetAlpha(this.statsBox, alpha);

            foreach(int head in this.heads)
            {
                this.graphics.SetAlpha(head, alpha);
            }

            this.text.SetAlpha(this.playerName, alpha);
            this.text.SetAlpha(this.winsText, alpha);
            this.text.SetAlpha(this.winsValue, alpha);

            foreach(int score in this.scores)
            {
                this.text.SetAlpha(score, alpha);
            }

            foreach(int total in this.totals)
            {
                this.text.SetAlpha(total, alpha);
            }

            // When the player has no input device, the button's alpha is left at whatever value it
            // last had.
            if (this.showButton)
            {
                this.xboxButtonFactory.SetAlpha(this.scoreButton, alpha);
            }
        }
    }
}
