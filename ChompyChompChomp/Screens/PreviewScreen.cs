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
    /// <summary>
    /// The preview screen that explains to the player that some of the features of the game
    /// have not been implemented in the PC version.
    /// </summary>
    internal sealed class PreviewScreen : Screen
    {
        /// <summary>
        /// Used for all four channels, so the overlay is drawn at 95% opacity with its colour
        /// scaled to match premultiplied alpha.
        /// </summary>
        private const float PopUpAlpha = 0.95f;
        private readonly ScreenTransition back;
        private readonly Graphics2DComponent graphics;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        private readonly XBoxButtonFactory xboxButtonFactory;
        private readonly int featuresText1Id;
        private readonly int featuresText2Id;
        private readonly int featuresText3Id;
        private readonly int featuresText4Id;
        private readonly int featuresText5Id;

        /// <summary>
        /// Initialises a new instance of the PreviewScreen class.
        /// </summary>
        /// <param name="resourcePool">The resource pool to use.</param>
        /// <param name="settings">The settings to use.</param>
        /// <param name="back">The ScreenTransition to perform when the back button is pressed.</param>
        internal PreviewScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back)
        {
            this.settings = settings;
            this.back = back;

            this.graphics = new Graphics2DComponent(resourcePool);
            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            this.text = new TextComponent(resourcePool);

            this.retreatSound = this.sound.Add("Audio/Retreat");

            var backgroundOverlayGraphicsId = this.graphics.Add("Textures/LargeOverlay", resourcePool.ScreenBounds.Centre, 1.0f);
            this.graphics.SetColour(backgroundOverlayGraphicsId, new Color(PopUpAlpha, PopUpAlpha, PopUpAlpha, PopUpAlpha));

            // Rows are centred horizontally at 0.2, 0.35, 0.5, 0.575 and 0.65 of the screen
            // height. On a 720-high screen that is 144, 252, 360, 414 and 468.
            this.featuresText1Id = this.text.Add("Fonts/MenuFontDark", "Not all of the features are available in the PC preview", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.2f), new Vector2(0.6f, 0.6f));
            this.featuresText2Id = this.text.Add("Fonts/MenuFontDark", "The Xbox 360 version features...", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.35f), new Vector2(0.9f, 0.9f));
            this.featuresText3Id = this.text.Add("Fonts/MenuFontDark","Online Multiplayer", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.5f), new Vector2(0.7f, 0.7f));
            // These two rows hold a single space. They reserve their positions but draw nothing
            // visible.
            this.featuresText4Id = this.text.Add("Fonts/MenuFontDark", " ", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.575f), new Vector2(0.7f, 0.7f));
            this.featuresText5Id = this.text.Add("Fonts/MenuFontDark", " ", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.65f), new Vector2(0.7f, 0.7f));

            this.xboxButtonFactory = new XBoxButtonFactory(this.graphics, this.text);
            // The back prompt sits at 15% of the width and 85% of the height, at half scale. The
            // setting decides whether the gamepad button is shown.
            this.xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B, new Vector2(resourcePool.ScreenBounds.Width * 0.15f, resourcePool.ScreenBounds.Height * 0.85f), new Vector2(0.5f), "Fonts/MenuFontDark", "Back");
        }

        /// <summary>
        /// Draws the components of the PreviewScreen.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch to draw into.</param>
        protected override void Draw(SpriteBatch spriteBatch)
        {
            // One batch with the default settings draws in call order, so the text appears over
            // the overlay.
            spriteBatch.Begin();
            this.graphics.Draw(spriteBatch);
            this.text.Draw(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Called when input is expected.
        /// </summary>
        protected override void HandleInput()
        {
            // Only the controlling player's input is read. Either B or Back retreats.
            if (this.settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                // The sound is started before the transition.
                this.sound.Play(this.retreatSound);
                this.back.Transition();
            }
        }

        /// <summary>
        /// Updates the components of the PreviewScreen.
        /// </summary>
        /// <param name="elapsedTime">The time that has elapsed since the last tick.</param>
        protected override void Update(float elapsedTime)
        {
            // Visibility is forced on every update, so anything that hides these rows is undone
            // next frame.
            this.text.SetVisible(this.featuresText1Id, true);
            this.text.SetVisible(this.featuresText2Id, true);
            this.text.SetVisible(this.featuresText3Id, true);
            this.text.SetVisible(this.featuresText4Id, true);
            this.text.SetVisible(this.featuresText5Id, true);
        }
    }
}
