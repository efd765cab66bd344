/*
 * Shows a dimmed background with a Pause title and a Start-button Resume prompt, and resumes when
 * the controlling player presses Start. The constructor builds the graphics, the text and the
 * single advance sound. Draw renders background and text in one sprite batch. HandleInput checks
 * the Start button, playing the sound before running the resume transition.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class PlayerPauseScreen : Screen
    {
        /// <summary>
        /// Used for all four channels of the background colour, drawing it at three-quarters
        /// strength.
        /// </summary>
        private const float PauseAlpha = 0.75f;

        private readonly int advanceSound;
        private readonly Graphics2DComponent graphics;
        private readonly ScreenTransition resume;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;

        internal PlayerPauseScreen(ResourcePool resourcePool, ChompyChompChompSettings settings,
            ScreenTransition resume)
        {
            this.settings = settings;
            this.resume = resume;

            graphics = new Graphics2DComponent(resourcePool);

            sound = new SoundComponent(settings.SoundVolume, resourcePool);

            text = new TextComponent(resourcePool);

            advanceSound = sound.Add("Audio/Menu/Advance");

            int backgroundGraphics = graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            graphics.SetColour(backgroundGraphics, new Color(PauseAlpha, PauseAlpha, PauseAlpha, PauseAlpha));

            // Title centred horizontally at 30% of the screen height, above the Resume prompt at
            // 60%.
            text.Add("Fonts/MenuFontDark", "Pause",
                new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.3f));

            var xboxButtonFactory = new XBoxButtonFactory(graphics, text);

            xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.Start,
                new Vector2(resourcePool.ScreenBounds.Width*0.5f, resourcePool.ScreenBounds.Height*0.6f),
                new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Resume");
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // Graphics are submitted before text within the same Begin/End pair, so under the
            // default deferred sort the text is drawn over the background.
            spriteBatch.Begin();

            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);

            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // Start is the only button this method reacts to. The sound plays before the
            // transition runs.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.Start))
            {
                sound.Play(advanceSound);
                resume.Transition();
            }
        }
    }
}
