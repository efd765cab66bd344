/*
 * Shows the help and options menu and routes the player's choice to one of the transitions passed
 * in. The constructor builds the background, the title, a three-entry text menu and the gamepad
 * hints. HandleInput lets the menu component move the selection; B or Back then leaves, and A or
 * Start follows the selected entry. Update counts idle time in demo mode and starts the demo once
 * the configured timeout is reached. Initialise and any A or B press reset that count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class HelpOptionsScreen : Screen
    {
        private readonly int advanceSound;
        private readonly ScreenTransition back;
        private readonly ScreenTransition controls;
        private readonly ScreenTransition demo;
        private readonly Graphics2DComponent graphics;
        private readonly ScreenTransition instructions;
        private readonly MenuComponent menu;
        private readonly int menuSound;
        private readonly ScreenTransition options;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        /// <summary>
        /// Seconds since the last reset. It is compared against settings.DemoTimeout and only
        /// advances in demo mode.
        /// </summary>
        private float demoTimeout;

        /// <summary>
        /// Each ScreenTransition is a destination: back on B; options, instructions or controls by
        /// menu entry; and demo on idle timeout.
        /// </summary>
        internal HelpOptionsScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition controls, ScreenTransition options, ScreenTransition instructions, ScreenTransition back, ScreenTransition demo)
        {
            this.demo = demo;
            this.settings = settings;
            this.controls = controls;
            this.options = options;
            this.instructions = instructions;
            this.back = back;

            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            menuSound = sound.Add("Audio/Pip", SoundLimit.High);

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

            text.Add("Fonts/MenuFontDark", "Help & Options", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.15f));

            // Entry order defines SelectedItem: 0 is Settings, 1 is How To Play Battle Mode and 2
            // is Controls. The entries sit at 40%, 50% and 60% of screen height.
            menu = new MenuComponent(
                sound,
                new MenuData[]
                    {
                        new TextMenuData(
                            text,
                            "Fonts/MenuFontDark",
                            "Fonts/MenuFontSelected",
                            "Settings",
                            new Vector2(resourcePool.ScreenBounds.Width / 2f, resourcePool.ScreenBounds.Height * 0.4f),
                            new Vector2(0.8f, 0.8f)),
                        new TextMenuData(
                            text,
                            "Fonts/MenuFontDark",
                            "Fonts/MenuFontSelected",
                            "How To Play Battle Mode",
                            new Vector2(resourcePool.ScreenBounds.Width / 2f, resourcePool.ScreenBounds.Height * 0.5f),
                            new Vector2(0.8f, 0.8f)),
                        new TextMenuData(
                            text,
                            "Fonts/MenuFontDark",
                            "Fonts/MenuFontSelected",
                            "Controls",
                            new Vector2(resourcePool.ScreenBounds.Width / 2f, resourcePool.ScreenBounds.Height * 0.6f),
                            new Vector2(0.8f, 0.8f)),
                    });

            XBoxButtonFactory xboxButtonFactory = new XBoxButtonFactory(graphics, text);

            // Button hints sit in the bottom corners, at 14.5% and 85.5% across and 87.5% down.
            // settings.ShowGamePadButtons is passed through to the factory.
            xboxButtonFactory.Create("Textures/XBoxButtons", settings.ShowGamePadButtons, Buttons.B, new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");
            xboxButtonFactory.Create("Textures/XBoxButtons", settings.ShowGamePadButtons, Buttons.A, new Vector2(resourcePool.ScreenBounds.Width * 0.855f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f), "Fonts/MenuFontDark", "Next");
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // A single Begin/End batch draws the graphics first and the text after, so the text is
            // submitted on top of the background.
            spriteBatch.Begin();
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // The menu handles its own navigation and sound first. Moving the selection does not
            // reset demoTimeout; only A or B presses do.
            menu.HandleInput(this.settings.ControllingPlayer, menuSound);
            if (this.settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                demoTimeout = 0f;
                sound.Play(retreatSound);
                back.Transition();
            }

            if (this.settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
            {
                demoTimeout = 0f;
                // These are separate ifs, but SelectedItem is read as one value, so at most one
                // transition fires. Any other index plays nothing.
                if (menu.SelectedItem == 0)
                {
                    sound.Play(advanceSound);
                    options.Transition();
                }
                if (menu.SelectedItem == 1)
                {
                    sound.Play(advanceSound);
                    instructions.Transition();
                }
                if (menu.SelectedItem == 2)
                {
                    sound.Play(advanceSound);
                    controls.Transition();
                }
            }
        }

        protected override void Initialise()
        {
            demoTimeout = 0f;
        }

        protected override void Update(float elapsedTime)
        {
            // The timeout check in the condition stops the counting once the limit is reached, so
            // demo.Transition fires once until demoTimeout is reset. For example, with a
            // DemoTimeout of 30, the demo starts after 30 seconds without an A or B press.
            if (settings.DemoMode && (demoTimeout < settings.DemoTimeout))
            {
                demoTimeout += elapsedTime;
                if (demoTimeout >= settings.DemoTimeout)
                {
                    demo.Transition();
                }
            }
        }
    }
}
