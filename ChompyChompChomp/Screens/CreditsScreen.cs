/*
 * Shows a static credits page over the background with a B-button "Back" prompt. On B or Back it
 * returns to the previous screen, and in demo mode it hands off to the demo after a period with no
 * Back press. The constructor loads every graphic, sound and label once. Initialise resets the
 * idle timer, Update adds elapsed time to it, and HandleInput plays the retreat sound before
 * firing the back transition.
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
    sealed class CreditsScreen : Screen
    {
        readonly ScreenTransition back;
        readonly ScreenTransition demo;

        readonly Graphics2DComponent graphics;
        readonly int retreatSound;
        readonly ChompyChompChompSettings settings;
        readonly SoundComponent sound;

        readonly TextComponent text;

        /// <summary>
        /// Time added up since Initialise or the last Back press, compared against
        /// settings.DemoTimeout.
        /// </summary>
        float demoTimeout;

        internal CreditsScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back, ScreenTransition demo)
        {
            this.demo = demo;
            this.settings = settings;
            this.back = back;

            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            // Id of the loaded retreat sound, which HandleInput uses to play it.
            retreatSound = sound.Add("Audio/Retreat");

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            // 0.8f fills the same layer argument that the background gets from Layers.Background.
            graphics.Add("Textures/CreditsScreen", resourcePool.ScreenBounds.Centre, 0.8f);

            var xBoxButtonFactory = new XBoxButtonFactory(graphics, text);

            // The button sits at 14.5% of the width and 87.5% of the height; on a 1280x720 screen
            // that is (185.6, 630). ShowGamePadButtons decides whether it is shown.
            xBoxButtonFactory.Create("Textures/XBoxButtons", (this.settings.ShowGamePadButtons), Buttons.B, new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");

        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            graphics.Draw(spriteBatch);
            // Text is drawn after the graphics in the same batch, so the "Back" label lands over
            // its button image.
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                demoTimeout = 0.0f;
                sound.Play(retreatSound);
                back.Transition();
            }
        }

        protected override void Initialise()
        {
            demoTimeout = 0.0f;
        }

        protected override void Update(float elapsedTime)
        {
            // Once the timer reaches the timeout it stops growing, so the demo transition fires
            // only once until Initialise resets it. For example, with a timeout of 120, a timer at
            // 119.99 plus 0.02 becomes 120.01, the transition fires, and later frames skip this
            // block.
            if (settings.DemoMode && demoTimeout < settings.DemoTimeout)
            {
                demoTimeout += elapsedTime;

                if (demoTimeout >= settings.DemoTimeout)
                    demo.Transition();
            }
        }
    }
}
