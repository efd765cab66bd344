/*
 * Pause menu offering Resume, Options and Quit over a dimmed background, with on-screen hints for
 * A (Select) and B (Back). The constructor builds all graphics, sounds, text and menu items once,
 * and Initialise only resets the highlighted entry. HandleInput lets the menu process its input
 * first and then reads the controlling player's buttons: Start, B or Back resume, while A plays
 * the advance sound and follows the transition that matches the selected entry. Draw renders the
 * graphics and then the text in one sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.Screens
    {
    sealed class PauseScreen : Screen
        {
        /// <summary>
        /// Used for all four colour channels of the background tint.
        /// </summary>
        private const float PauseAlpha = 0.75f;
        private readonly int advanceSound;
        private readonly Graphics2DComponent graphics;
        private readonly MenuComponent menu;
        private readonly int menuSound;
        private readonly ScreenTransition options;
        private readonly ScreenTransition quitConfirmation;
        private readonly ScreenTransition resume;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;

        internal PauseScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition resume, ScreenTransition options,
                             ScreenTransition quitConfirmation)
            {
            this.settings = settings;
            this.resume = resume;
            this.options = options;
            this.quitConfirmation = quitConfirmation;
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            // Each Add returns an integer handle that Play uses later.
            advanceSound = sound.Add("Audio/Menu/Advance");
            retreatSound = sound.Add("Audio/Menu/Retreat");
            menuSound = sound.Add("Audio/Menu/Pip", SoundLimit.High);

            int background = graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            // With every channel at 0.75, the background texture is drawn darker and partly
            // transparent.
            graphics.SetColour(background, new Color(PauseAlpha, PauseAlpha, PauseAlpha, PauseAlpha));

            // The title sits horizontally centred at 15% of the screen height.
            text.Add("Fonts/MenuFontDark", "Pause", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.15f));

            // The array order sets the SelectedItem values tested in HandleInput: 0 is Resume, 1
            // is Options and 2 is Quit. The entries sit at 45, 55 and 65 percent of the screen
            // height at 0.8 scale.
            menu = new MenuComponent(sound,
                new MenuData[]
                    {
                    new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Resume",
                        new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.45f),
                        new Vector2(0.8f, 0.8f)),
                    new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Options",
                        new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.55f),
                        new Vector2(0.8f, 0.8f)),
                    new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Quit",
                        new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.65f),
                        new Vector2(0.8f, 0.8f))});

            var xboxButtonFactory = new XBoxButtonFactory(graphics, text);
            // The A hint sits at the lower right, at 84.5% of the width and 87.5% of the height,
            // and the B hint mirrors it at 14.5% of the width; both follow the ShowGamePadButtons
            // setting.
            xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.A,
                new Vector2(resourcePool.ScreenBounds.Width * 0.845f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f, 0.5f),
                "Fonts/MenuFontDark", "Select");

            xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
                new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f, 0.5f),
                "Fonts/MenuFontDark", "Back");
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
            // The menu handles input first, so SelectedItem already reflects this frame's menu
            // input before A is tested.
            menu.HandleInput(settings.ControllingPlayer, menuSound);

            // Start resumes the game whatever entry is highlighted.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.Start))
                {
                resume.Transition();
                }

            // Because B and Back sit in the else branch, A takes precedence when both are pressed
            // in the same frame.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.A))
                {
                sound.Play(advanceSound);
                if (menu.SelectedItem == 0)
                    {
                    resume.Transition();
                    }
                if (menu.SelectedItem == 1)
                    {
                    options.Transition();
                    }
                if (menu.SelectedItem == 2)
                    {
                    quitConfirmation.Transition();
                    }
                }
            else if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
                {
                sound.Play(retreatSound);
                resume.Transition();
                }
            }

        protected override void Initialise()
            {
            // Each time the pause screen opens, the highlight returns to Resume.
            menu.SelectedItem = 0;
            }
        }
    }
