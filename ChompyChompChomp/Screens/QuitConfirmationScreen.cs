/*
 * Overlay asking whether to leave the session: it draws a translucent background, two prompt lines
 * and a two-item menu, and turns the controlling player's input into either resuming or quitting.
 * Both outcomes go through ScreenTransition objects passed in by the caller, so this screen
 * doesn't decide where they lead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input.Pc;
using LorlaZa.SandwichFramework.Resources;


namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class QuitConfirmationScreen : Screen
    {
        /// <summary>
        /// Used for all four colour channels of the background overlay, so the backdrop is tinted
        /// and mostly opaque.
        /// </summary>
        const float ExitAlpha = 0.875f;

        readonly ChompyChompChompSettings settings;
        readonly ScreenTransition resume;
        readonly ScreenTransition quit;

        readonly Graphics2DComponent graphics;
        readonly SoundComponent sound;
        readonly TextComponent text;

        readonly int advanceSound;
        readonly int retreatSound;
        readonly int menuSound;

        readonly MenuComponent menu;

        /// <summary>
        /// All components, sounds and menu items are created once here; Initialise only resets the
        /// selection.
        /// </summary>
        internal QuitConfirmationScreen(ResourcePool resourcePool, ChompyChompChompSettings settings,
                                        ScreenTransition resume, ScreenTransition quit)
        {
            this.settings = settings;
            this.resume = resume;
            this.quit = quit;

            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            advanceSound = sound.Add("Audio/Menu/Advance");
            retreatSound = sound.Add("Audio/Menu/Retreat");
            menuSound = sound.Add("Audio/Menu/Pip", SoundLimit.High);

            int overlay = graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            graphics.SetColour(overlay, new Color(ExitAlpha, ExitAlpha, ExitAlpha, ExitAlpha));

            text.Add("Fonts/MenuFontDark", "Quitting will end the session",
                     new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.25f),
                     new Vector2(0.8f, 0.8f));

            text.Add("Fonts/MenuFontDark", "Are you sure?",
                     new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.35f),
                     new Vector2(0.8f, 0.8f));

            // Item order matters: HandleInput treats index 0 as Don't Quit and index 1 as Quit.
            // The items sit at 60% and 70% of screen height, below the prompt lines at 25% and
            // 35%.
            menu = new MenuComponent(sound, new MenuData[]
                                                {
                                                    new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected",
                                                                     "Don't Quit",
                                                                     new Vector2(resourcePool.ScreenBounds.Centre.X,
                                                                                 resourcePool.ScreenBounds.Height * 0.60f),
                                                                     new Vector2(0.75f, 0.75f)),
                                                    new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected",
                                                                     "Quit",
                                                                     new Vector2(resourcePool.ScreenBounds.Centre.X,
                                                                                 resourcePool.ScreenBounds.Height * 0.70f),
                                                                     new Vector2(0.75f, 0.75f))
                                                });
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            graphics.Draw(spriteBatch);

            text.Draw(spriteBatch);

            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // Navigation runs first, so a confirm in the same frame acts on the item just
            // highlighted.
            menu.HandleInput(settings.ControllingPlayer, menuSound);

            // A and Start confirm the highlighted item.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
            {
                if (menu.SelectedItem == 0)
                {
                    sound.Play(advanceSound);
                    resume.Transition();
                }
                // Quitting leaves the network session before the transition and plays the retreat
                // sound rather than advance.
                if (menu.SelectedItem == 1)
                {
                    // Make sure the start button isn't thought of as having been pressed when it
                    // wasn't.
                    ((KeyboardMenuGamePad)ScreenInput.GetDevice(SandwichFramework.Input.Player.PlayerOne)).MenuMode = true;

                    sound.Play(retreatSound);
                    settings.NetworkManager.LeaveSession();
                    quit.Transition();
                }
            }

            // B and Back cancel from either item, the same as choosing Don't Quit.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                sound.Play(advanceSound);
                resume.Transition();
            }
        }

        /// <summary>
        /// Resets the highlight to Don't Quit, so an immediate confirm resumes rather than quits.
        /// </summary>
        protected override void Initialise()
        {
            menu.SelectedItem = 0;
        }
    }
}
