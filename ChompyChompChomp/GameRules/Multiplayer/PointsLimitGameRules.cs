/*
 * Runs a multiplayer match that ends when any player's score reaches the configured points limit,
 * and flags a "frantic" phase once a score passes 80% of that limit. The constructor wires a score
 * display into the scoring component, writes the limit into the display's text, zeroes all four
 * players' scores and creates a chompy for each. After that, GameShouldEnd is polled each frame:
 * it checks every player's score against three thresholds and pulses the limit text's scale while
 * any player is within 20 points of the limit.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.OldComponents.Chompy;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring.Display;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.GameRules.Multiplayer
{
    internal sealed class PointsLimitGameRules : GameRules
    {
        private readonly int flashScore;
        private readonly float franticScore;
        private readonly MultiplayerChompy multiplayerChompy;
        private readonly MultiplayerScoreDisplay scoreDisplay;
        private readonly ScoringComponent scoring;
        private readonly ChompyChompChompSettings settings;
        private readonly TextComponent text;
        private readonly int textId;

        private float flashElapsedTime;

        internal PointsLimitGameRules(ResourcePool resourcePool, ChompyChompChompSettings settings,
            Graphics2DComponent graphics, TextComponent text, ScoringComponent scoring,
            MultiplayerChompy multiplayerChompy)
        {
            this.settings = settings;
            this.text = text;
            this.scoring = scoring;
            this.multiplayerChompy = multiplayerChompy;

            // The display's text id returned by Initialise is the text that shows the limit and
            // later pulses in GameShouldEnd.
            scoreDisplay = new MultiplayerScoreDisplay(resourcePool, settings, graphics, this.text, 3);
            textId = scoreDisplay.Initialise();
            this.text.SetText(textId, this.settings.GameConfiguration.PointsLimit);

            this.scoring.SetScoreDisplayAndDefaultScores(scoreDisplay, 10, 5);

            // Exactly four player slots are reset, so settings.PlayerSettings must hold at least
            // four entries.
            for (int i = 0; i < 4; i++)
            {
                this.settings.PlayerSettings[i].Score = 0;
                scoreDisplay.SetScore(i, 0);
                this.multiplayerChompy.Create(i, this.settings.PlayerSettings[i].InputDevice,
                    this.settings.PlayerSettings[i].NetworkGamer, this.settings.GameConfiguration.Difficulty);
            }
            // Example with a limit of 100: flashing starts at 80 and frantic at 80.0. With a limit
            // of 50, flashing starts at 30 and frantic at 40. A limit of 20 or less puts
            // flashScore at or below zero, so the text pulses from the first frame.
            flashScore = this.settings.GameConfiguration.PointsLimit - 20;
            franticScore = this.settings.GameConfiguration.PointsLimit*0.8f;
            Frantic = false;
        }

        public bool Frantic { get; private set; }

        /// <summary>
        /// Players are checked in order, and the method returns true as soon as one has reached the
        /// limit, so the text scale is not touched on that frame. Frantic is only ever set to true
        /// here, and only the constructor sets it back to false, so it stays on for the rest of the
        /// match.
        /// </summary>
        public bool GameShouldEnd(GameTime gameTime)
        {
            bool displayFlash = false;
            foreach (PlayerSettings playerSettings in settings.PlayerSettings)
            {
                if (playerSettings.Score >= flashScore)
                {
                    displayFlash = true;
                }
                if (playerSettings.Score >= franticScore)
                {
                    Frantic = true;
                }
                if (playerSettings.Score >= settings.GameConfiguration.PointsLimit)
                {
                    return true;
                }
            }

            if (displayFlash)
            {
                flashElapsedTime += (float) gameTime.ElapsedGameTime.TotalSeconds;
                // (sin + 1) / 2 runs from 0 to 1, so the scale swings between 0.75 and 0.75 +
                // 0.375 = 1.125. The factor of 20 gives a period of 2π / 20, about 0.31 seconds.
                float textScale = 0.75f + (((float) Math.Sin(flashElapsedTime*20.0f) + 1.0f)/2.0f)*(0.75f/2.0f);
                text.SetScale(textId, new Vector2(textScale));
            }
            else
            {
                // The timer is reset here so the next pulse begins at the same phase instead of
                // resuming partway through.
                flashElapsedTime = 0.0f;
                text.SetScale(textId, new Vector2(0.75f));
            }

            return false;
        }

        public void Resume(GameTime gameTime)
        {
        }
    }
}
