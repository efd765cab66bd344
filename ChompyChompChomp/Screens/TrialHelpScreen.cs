/*
 * Pages through six How To Play images. B or Back steps back and leaves through the back
 * transition from the first page, while A or Start steps forward. Finishing the last page records
 * in the settings that help has been seen, saves the settings and transitions to the next screen.
 * Only the current page image is visible: the constructor creates every page hidden, and
 * Initialise hides them again and shows page 0, so each visit starts from the first page.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;

namespace LorlaZa.ChompyChompChomp.Screens
    {
    sealed class TrialHelpScreen : Screen
        {
        private readonly int advanceSound;
        private readonly Graphics2DComponent graphics;
        private readonly int retreatSound;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        /// <summary>
        /// Graphics handles for the pages, in display order.
        /// </summary>
        private readonly int[] screens;
        /// <summary>
        /// Index into screens of the page currently shown, kept within 0..5.
        /// </summary>
        private int currentScreen;
        private readonly ChompyChompChompSettings settings;
        private readonly ScreenTransition back, next;

        internal TrialHelpScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back, ScreenTransition next)
            {
            this.settings = settings;
            this.back = back;
            this.next = next;
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);
            text.Add("Fonts/MenuFontDark", "How To Play", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.15f));

            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

            // All pages share the centre position and 0.8 depth, and only their visibility changes
            // between pages.
            screens = new[]
                {
                graphics.Add("Textures/HowToPlay/HowToPlay1", resourcePool.ScreenBounds.Centre, 0.8f),
                graphics.Add("Textures/HowToPlay/HowToPlay2", resourcePool.ScreenBounds.Centre, 0.8f),
                graphics.Add("Textures/HowToPlay/HowToPlay3", resourcePool.ScreenBounds.Centre, 0.8f),
                graphics.Add("Textures/HowToPlay/HowToPlay4", resourcePool.ScreenBounds.Centre, 0.8f),
                graphics.Add("Textures/HowToPlay/HowToPlay5", resourcePool.ScreenBounds.Centre, 0.8f),
                graphics.Add("Textures/HowToPlay/HowToPlay6", resourcePool.ScreenBounds.Centre, 0.8f)};

            foreach (int screen in screens)
                {
                graphics.SetVisible(screen, false);
                }

            var xboxButtonFactory = new XBoxButtonFactory(graphics, text);
            xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.A,
                new Vector2(resourcePool.ScreenBounds.Width * 0.855f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f),
                "Fonts/MenuFontDark", "Next");

            xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
                new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f),
                "Fonts/MenuFontDark", "Back");

            }

        protected override void Draw(SpriteBatch spriteBatch)
            {
            // BackToFront sorting orders sprites by depth rather than by draw call, so the pages'
            // 0.8 depth against the background layer decides which appears on top.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
            }

        protected override void HandleInput()
            {
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
                {
                // The current page is hidden first, and whichever index results is shown again at
                // the end of the branch.
                graphics.SetVisible(screens[currentScreen], false);
                sound.Play(retreatSound);
                // On the first page the index stays 0, so page 0 is shown again after the back
                // transition is requested.
                if (currentScreen == 0)
                    {
                    back.Transition();
                    }
                else
                    {
                    currentScreen--;
                    }
                graphics.SetVisible(screens[currentScreen], true);
                }
            else if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
                {
                graphics.SetVisible(screens[currentScreen], false);
                sound.Play(advanceSound);
                // With six pages the last index is 5; pressing forward there saves and leaves
                // while currentScreen stays at 5, so page 5 is shown again.
                if (currentScreen == screens.Length - 1)
                    {
                    // The flag is written to the settings file before the transition rather than
                    // only held in memory.
                    settings.GameConfiguration.SeenHelpScreen = true;
                    settings.WriteSettingsToFile();
                    next.Transition();
                    }
                else
                    { 
                    currentScreen++;
                    }
                graphics.SetVisible(screens[currentScreen], true);
                }
            }

        protected override void Initialise()
            {
            // Every page is hidden again because an earlier visit leaves the last viewed page
            // visible.
            foreach (int screen in screens)
                {
                graphics.SetVisible(screen, false);
                }
            currentScreen = 0;
            graphics.SetVisible(screens[currentScreen], true);
            }
        }
    }
