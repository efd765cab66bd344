/*
 * A score bar for up to four players is drawn as coloured score text, each with a crown for the
 * current leader and an icon for the held pick-up. Initialise creates all the text and sprite
 * entries and must run before any other call, because the others use the ids it fills in. SetScore
 * writes each score into the shared settings, moves the pick-up icon beside the text and updates
 * the crowns. Update plays a short pulse animation after a score rises and keeps each crown
 * attached to its text.
 */
using System;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Scoring.Display
{
    internal sealed class MultiplayerScoreDisplay : ScoreDisplay
    {
        private const float TextScale = 0.6f;

        private readonly int[] crowns;
        private readonly bool[] expand;
        private readonly float[] expandElapsedTime;
        private readonly Graphics2DComponent graphics;
        private readonly int[] pickUpIcons;
        private readonly string[] playerFonts;
        private readonly string[] playerStrings;
        private readonly int[] playerText;
        private readonly ResourcePool resourcePool;
        private readonly Vector2[] scorePositions;
        private readonly ChompyChompChompSettings settings;
        private readonly TextComponent text;
        private readonly string textString;

        internal MultiplayerScoreDisplay(ResourcePool resourcePool, ChompyChompChompSettings settings,
                                         Graphics2DComponent graphics, TextComponent text, int numberOfCharacters)
        {
            this.settings = settings;
            this.graphics = graphics;
            this.text = text;
            this.resourcePool = resourcePool;
            playerText = new int[4];
            crowns = new int[4];
            // These strings of spaces are only the starting content for the text entries that
            // Initialise creates.
            textString = new string(' ', numberOfCharacters);
            playerStrings = new[] { new string(' ', 10), new string(' ', 10), new string(' ', 10), new string(' ', 10), };
            pickUpIcons = new int[4];
            playerFonts = new[] { "Fonts/Red", "Fonts/Blue", "Fonts/Orange", "Fonts/Purple", };
            expand = new bool[4];
            expandElapsedTime = new float[4];
            var height = resourcePool.ScreenBounds.Height * 0.135f;
            // The score slots sit at fixed fractions of the screen width: 20%, 30%, 65% and 75%,
            // all at the same height.
            scorePositions = new[]
                                 {
                                     new Vector2(resourcePool.ScreenBounds.Width * 0.2f, height),
                                     new Vector2(resourcePool.ScreenBounds.Width * 0.3f, height),
                                     new Vector2(resourcePool.ScreenBounds.Width * 0.65f, height),
                                     new Vector2(resourcePool.ScreenBounds.Width * 0.75f, height),
                                 };
        }

        public void AteTarget(int playerId, int targetId)
        {
            settings.PlayerSettings[playerId].Chomped[targetId]++;
        }

        public void PickedUpPickUp(int playerId, string texture)
        {
            graphics.SetTexture(pickUpIcons[playerId], texture);
            graphics.SetVisible(pickUpIcons[playerId], true);
        }

        public void SetScore(int playerId, int score)
        {
            var currentScore = settings.PlayerSettings[playerId].Score;
            settings.PlayerSettings[playerId].Score = score;
            text.SetText(playerText[playerId], score);
            var measurements2 = text[playerText[playerId]].Measurements.X / 2;
            var textureDataWidth2 = graphics[pickUpIcons[playerId]].TextureData.Width / 2f;
            var vector = scorePositions[playerId];
            // The icon is placed to the right of the text by half the text width plus half the
            // icon width. With text 80 wide and an icon 40 wide, it moves 60 to the right.
            vector.X += measurements2 + textureDataWidth2;
            graphics.SetPosition(pickUpIcons[playerId], vector);

            // The maximum starts at 0, so crowns show only when some player has a positive score.
            // Every player tied at that score gets one.
            var maxScore = 0;
            foreach (var playerSettings in settings.PlayerSettings)
            {
                if (playerSettings.Score > maxScore)
                {
                    maxScore = playerSettings.Score;
                }
            }

            for (var i = 0; i < settings.PlayerSettings.Length; i++)
            {
                if (maxScore > 0 && settings.PlayerSettings[i].Score == maxScore)
                {
                    graphics.SetVisible(crowns[i], true);
                }
                else
                {
                    graphics.SetVisible(crowns[i], false);
                }
            }

            // The pulse starts only when the score rises, so a drop in score does not pulse.
            if (score > currentScore)
            {
                expand[playerId] = true;
                expandElapsedTime[playerId] = 0;
            }
        }

        public void Update(float elapsedTime)
        {
            for (var j = 0; j < 4; j++)
            {
                if (expand[j])
                {
                    expandElapsedTime[j] += elapsedTime;
                    // The pulse amount, sin(t·10)/2, stays positive for about 0.31 s and peaks at
                    // 0.5, where the crown reaches scale 1.0 and the text reaches 0.9. The first
                    // non-positive value ends the pulse and restores the base scale.
                    var amount = (float)Math.Sin(expandElapsedTime[j] * 10f) / 2f;
                    if (amount > 0)
                    {
                        graphics.SetScale(crowns[j], new Vector2(0.5f + amount));
                        text.SetScale(playerText[j], new Vector2(TextScale + (TextScale * amount)));
                    }
                    else
                    {
                        graphics.SetScale(crowns[j], new Vector2(0.5f));
                        text.SetScale(playerText[j], new Vector2(TextScale));
                        expand[j] = false;
                    }
                }

                // The crown is moved every frame, not only on score changes, so it follows the
                // text's width as the text scales.
                graphics.SetPosition(crowns[j],
                                     new Vector2(
                                         scorePositions[j].X - (text[playerText[j]].Measurements.X / 2),
                                         scorePositions[j].Y - (text[playerText[j]].Measurements.Y / 3)));
            }
        }

        public void UsedPickUp(int playerId)
        {
            graphics.SetVisible(pickUpIcons[playerId], false);
        }

        internal int Initialise()
        {
            // Chomped counts are cleared at each Initialise, while scores are left as they are.
            foreach (var playerSettings in settings.PlayerSettings)
            {
                for (var i = 0; i < playerSettings.Chomped.Length; i++)
                {
                    playerSettings.Chomped[i] = 0;
                }
            }

            var vector2 = new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.135f);
            // The index of this centred white text is returned so the caller can set its content
            // later.
            var textIndex = text.Add("Fonts/White", textString, vector2, new Vector2(0.75f), true);
            text.SetLayerDepth(textIndex, 0.2f);
            for (var i = 0; i < playerText.Length; i++)
            {
                pickUpIcons[i]
                    = graphics.Add("Textures/PickUps/Icons/SpeedBoostIcon", scorePositions[i], 0.2f);
                graphics.SetVisible(pickUpIcons[i], false);
                playerText[i] = text.Add(playerFonts[i], playerStrings[i], scorePositions[i], new Vector2(TextScale));
                text.SetLayerDepth(playerText[i], 0.2f);
                crowns[i] = graphics.Add("Textures/Crown", Vector2.Zero, 0.19f);
                graphics.SetScale(crowns[i], new Vector2(0.5f));
            }

            return textIndex;
        }
    }
}
