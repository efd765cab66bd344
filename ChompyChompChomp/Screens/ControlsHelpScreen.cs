/*
 * Shows a static controls help page: a background, a controls image, a title and a Back prompt.
 * Its only input is B or Back, which plays the retreat sound and takes the back transition.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class ControlsHelpScreen : SandwichFramework.Screen
    {
        private readonly SandwichFramework.ScreenTransition back;
        private readonly Graphics2DComponent graphics;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;

        internal ControlsHelpScreen(SandwichFramework.Resources.ResourcePool resourcePool, ChompyChompChompSettings settings,
                                    SandwichFramework.ScreenTransition back)
        {
            this.settings = settings;
            this.back = back;
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            retreatSound = sound.Add("Audio/Retreat");

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            // The controls image is drawn at depth 0.8 over the background, centred on screen.
            graphics.Add("Textures/Controls", resourcePool.ScreenBounds.Centre, 0.8f);

            text.Add("Fonts/MenuFontDark", "Controls",
                     new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.15f));

            // Only a Back prompt is created, and its visibility depends on ShowGamePadButtons.
            var xBoxButtonFactory = new XBoxButtonFactory(graphics, text);
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
                                     new Vector2(resourcePool.ScreenBounds.Width*0.145f,
                                                 resourcePool.ScreenBounds.Height*0.875f),
                                     new Vector2(0.5f), "Fonts/MenuFontDark", "Back");
        }

        /// <summary>
        /// Default Begin draws in call order, so graphics go first and the title and prompt text
        /// land on top.
        /// </summary>
        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Only B or Back is handled. Pressing either plays the retreat sound and takes the back
        /// transition in the same pass.
        /// </summary>
        protected override void HandleInput()
        {
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                sound.Play(retreatSound);
                back.Transition();
            }
        }
    }
}
