/*
 * Shows each of four players' scores in their own coloured font along one row near the top of the
 * screen. It puts a crown over whoever leads and an icon beside a player who holds a pick-up.
 * Initialise must run before the other members, because it creates the text and graphic entries
 * whose ids the other methods look up by player index. SetScore writes the score into the shared
 * settings, rescans every player to place the crowns, and can start a short pulse. Update then
 * advances that pulse, and the pick-up icon's pulse, on a sine curve and repositions each crown
 * every frame.
 */
#region Using Directives

using System;

using Microsoft.Xna.Framework;

using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework.Resources;

#endregion

namespace LorlaZa.ChompyChompChomp.OldComponents.Scoring.Display
{
    internal sealed class MultiplayerScoreDisplay : ScoreDisplay
    {
        /// <summary>
        /// Resting scale for each player's score text; the score pulse adds up to half of this on
        /// top.
        /// </summary>
        private const float TextScale = 0.6f;

        /// <summary>
        /// Ids of the crown sprites in graphics, one per player index, assigned by Initialise.
        /// </summary>
        private readonly int[] crowns;

        /// <summary>
        /// Per-player flag for a running score pulse, with the seconds since it began; Update
        /// clears the flag when the pulse curve stops being positive.
        /// </summary>
        private readonly bool[] expand;
        private readonly float[] expandElapsedTime;

        private readonly bool[] expandPickUp;
        private readonly float[] expandPickUpElapsedTime;

        private readonly Graphics2DComponent graphics;

        private readonly int[] pickUpIcons;

        /// <summary>
        /// Font names indexed by player id, so slot 0 uses Fonts/Red and slot 3 uses Fonts/Purple.
        /// </summary>
        private readonly string[] playerFonts;
        /// <summary>
        /// Initial ten-space text for each player's score entry, used until SetScore writes a
        /// number.
        /// </summary>
        private readonly string[] playerStrings;
        private readonly int[] playerText;

        private readonly ResourcePool resourcePool;

        private readonly Vector2[] scorePositions;

        private readonly ChompyChompChompSettings settings;
        private readonly TextComponent text;
        private readonly string textString;

        internal MultiplayerScoreDisplay(ResourcePool resourcePool, ChompyChompChompSettings settings, Graphics2DComponent graphics, TextComponent text, int numberOfCharacters)
        {
            this.settings = settings;
            this.graphics = graphics;
            this.text = text;
            this.resourcePool = resourcePool;
            this.playerText = new int[4];
            this.crowns = new int[4];
            // The centre text entry starts as numberOfCharacters spaces; Initialise returns its id
            // so the caller can write into it.
            this.textString = new string(' ', numberOfCharacters);
            this.playerStrings = new[]
                                 {
                                     new string(' ', 10),
                                     new string(' ', 10),
                                     new string(' ', 10),
                                     new string(' ', 10)
                                 };

            this.pickUpIcons = new int[4];
            this.playerFonts = new[]
                               {
                                   @"Fonts/Red",
                                   @"Fonts/Blue",
                                   @"Fonts/Orange",
                                   @"Fonts/Purple"
                               };

            this.expand = new bool[4];
            this.expandElapsedTime = new float[4];
            this.expandPickUp = new bool[4];
            this.expandPickUpElapsedTime = new float[4];

            // All four slots share a row 13.5% down the screen, two left and two right of centre;
            // on a 1280-wide screen their x values are 256, 384, 832 and 960.
            var topLine = resourcePool.ScreenBounds.Height * 0.135f;

            this.scorePositions = new[]
                                  {
                                      new Vector2(resourcePool.ScreenBounds.Width * 0.2f, topLine),
                                      new Vector2(resourcePool.ScreenBounds.Width * 0.3f, topLine),
                                      new Vector2(resourcePool.ScreenBounds.Width * 0.65f, topLine),
                                      new Vector2(resourcePool.ScreenBounds.Width * 0.75f, topLine)
                                  };
        }

        /// <summary>
        /// Only increments the per-target chomp count in settings; nothing on screen changes.
        /// </summary>
        public void AteTarget(int playerId, int targetId)
        {
            this.settings.PlayerSettings[playerId].Chomped[targetId]++;
        }

        /// <summary>
        /// Each player has a single icon entry, so a new pick-up swaps its texture, shows it and
        /// restarts its pulse from zero.
        /// </summary>
        public void PickedUpPickUp(int playerId, string texture)
        {
            this.graphics.SetTexture(this.pickUpIcons[playerId], texture);
            this.graphics.SetVisible(this.pickUpIcons[playerId], true);
            this.expandPickUp[playerId] = true;
            this.expandPickUpElapsedTime[playerId] = 0.0f;
        }

        public void SetScore(int playerId, int score)
        {
            var previous = this.settings.PlayerSettings[playerId].Score;

            this.settings.PlayerSettings[playerId].Score = score;
            this.text.SetText(this.playerText[playerId], score);

            // The icon is centred half the text width plus half the texture width right of the
            // score centre, so their edges meet; a 60-wide score and a 32-wide icon put it 46
            // pixels right of the slot.
            var textHalfWidth = this.text[this.playerText[playerId]].Measurements.X / 2.0f;
            var textureHalfWidth = this.graphics[this.pickUpIcons[playerId]].TextureData.Width / 2.0f;

            var pickUpPosition = this.scorePositions[playerId];
            pickUpPosition.X += textHalfWidth + textureHalfWidth;
            this.graphics.SetPosition(this.pickUpIcons[playerId], pickUpPosition);

            // highScore starts at zero, so no crown shows until some score is positive, and every
            // player tied on the top score gets one.
            var highScore = 0;

            foreach (var playerSetting in this.settings.PlayerSettings)
            {
                if (playerSetting.Score > highScore)
                {
                    highScore = playerSetting.Score;
                }
            }

            for (var x = 0; x < this.settings.PlayerSettings.Length; x++)
            {
                if (highScore > 0 && this.settings.PlayerSettings[x].Score == highScore)
                {
                    this.graphics.SetVisible(this.crowns[x], true);
                }
                else
                {
                    this.graphics.SetVisible(this.crowns[x], false);
                }
            }

            // The pulse starts only on a rise; an equal or lower score just updates the text.
            if (score > previous)
            {
                this.expand[playerId] = true;
                this.expandElapsedTime[playerId] = 0.0f;
            }
        }

        public void Update(float elapsedTime)
        {
            for (var x = 0; x < 4; x++)
            {
                if (this.expand[x])
                {
                    this.expandElapsedTime[x] += elapsedTime;

                    // sin(t*10)/2 peaks at 0.5 near t = 0.157 s and falls back to zero near 0.314
                    // s, so the crown grows from 0.5 to 1.0 and the text from 0.6 to 0.9. The
                    // first non-positive value snaps both back and ends the pulse.
                    var changeAmount = (float)Math.Sin(this.expandElapsedTime[x] * 10.0f) / 2.0f;

                    if (changeAmount > 0.0f)
                    {
                        this.graphics.SetScale(this.crowns[x], new Vector2(0.5f + changeAmount));
                        this.text.SetScale(this.playerText[x], new Vector2(MultiplayerScoreDisplay.TextScale + MultiplayerScoreDisplay.TextScale * changeAmount));
                    }
                    else
                    {
                        this.graphics.SetScale(this.crowns[x], new Vector2(0.5f));
                        this.text.SetScale(this.playerText[x], new Vector2(MultiplayerScoreDisplay.TextScale));
                        this.expand[x] = false;
                    }
                }

                if (this.expandPickUp[x])
                {
                    this.expandPickUpElapsedTime[x] += elapsedTime;

                    // The full sine, not halved, makes the icon grow from 1.0 to 2.0 and back over
                    // the same 0.314 s.
                    var changeAmount = (float)Math.Sin(this.expandPickUpElapsedTime[x] * 10.0f);

                    if (changeAmount > 0.0f)
                    {
                        this.graphics.SetScale(this.pickUpIcons[x], new Vector2(1.0f + changeAmount));
                    }
                    else
                    {
                        this.graphics.SetScale(this.pickUpIcons[x], new Vector2(1.0f));
                        this.expandPickUp[x] = false;
                    }
                }

                // Puts the crown at the left edge of the score text, a third of the text height
                // above its centre. This runs every frame so the crown follows the current text
                // measurements as the digits change.
                this.graphics.SetPosition(this.crowns[x], new Vector2(this.scorePositions[x].X - this.text[this.playerText[x]].Measurements.X / 2.0f, this.scorePositions[x].Y - this.text[this.playerText[x]].Measurements.Y / 3.0f));
            }
        }

        /// <summary>
        /// Only hides the icon; its texture stays until the next pick-up replaces it.
        /// </summary>
        public void UsedPickUp(int playerId)
        {
            this.graphics.SetVisible(this.pickUpIcons[playerId], false);
        }

        /// <summary>
        /// Clears every player's chomp counts, then adds the centre text and the four per-player
        /// icon, text and crown entries, and returns the centre text id.
        /// </summary>
        internal int Initialise()
        {
            foreach (var playerSetting in this.settings.PlayerSettings)
            {
                for (var x = 0; x < playerSetting.Chomped.Length; x++)
                {
                    playerSetting.Chomped[x] = 0;
                }
            }

            var textPosition = new Vector2(this.resourcePool.ScreenBounds.Width * 0.5f, this.resourcePool.ScreenBounds.Height * 0.135f);
            var textId = this.text.Add(@"Fonts/White", this.textString, textPosition, new Vector2(0.75f), true);

            this.text.SetLayerDepth(textId, Layers.ScoreText);

            for (var x = 0; x < 4; x++)
            {
                // Each icon starts with the speed boost texture and hidden; PickedUpPickUp sets
                // the real texture when shown.
                this.pickUpIcons[x] = this.graphics.Add(@"Textures/PickUps/Icons/SpeedBoostIcon", this.scorePositions[x], 0.2f);
                this.graphics.SetVisible(this.pickUpIcons[x], false);

                this.playerText[x] = this.text.Add(this.playerFonts[x], this.playerStrings[x], this.scorePositions[x], new Vector2(MultiplayerScoreDisplay.TextScale));
                this.text.SetLayerDepth(this.playerText[x], Layers.ScoreText);

                // The crown is added at the origin because Update positions it from the score text
                // each frame.
                this.crowns[x] = this.graphics.Add(@"Textures/Crown", Vector2.Zero, 0.19f);
                this.graphics.SetScale(this.crowns[x], new Vector2(0.5f));

                this.expand[x] = false;
                this.expandElapsedTime[x] = 0.0f;

                this.expandPickUp[x] = false;
                this.expandPickUpElapsedTime[x] = 0.0f;
            }

            return textId;
        }
    }
}
