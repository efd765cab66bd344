/*
 * Asks the player to confirm leaving, over a dimmed background with a question and a two-item
 * menu. The constructor loads the sounds, texture, prompt and menu items into the components. Draw
 * renders the graphics, then the text, in one sprite batch. HandleInput lets the menu move its
 * selection, then runs the resume or quit transition passed in, based on the button pressed and
 * the selected item.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class ExitScreen : Screen
    {
        /// <summary>
        /// Used for all four channels of the background colour, so every channel of its tint is 0.9
        /// rather than 1.
        /// </summary>
        private const float ExitAlpha = 0.9f;

        private readonly int advanceSound;
        private readonly Graphics2DComponent graphics;
        private readonly MenuComponent menu;
        private readonly int menuSound;
        private readonly ScreenTransition quit;
        private readonly ScreenTransition resume;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;

        internal ExitScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition resume, ScreenTransition quit)
            : base(TimeSpan.FromSeconds(0.25), TimeSpan.FromSeconds(0.5))
        {
            this.settings = settings;
            this.resume = resume;
            this.quit = quit;

            this.graphics = new Graphics2DComponent(resourcePool);
            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            this.text = new TextComponent(resourcePool);

            this.advanceSound = this.sound.Add("Audio/Advance");
            this.retreatSound = this.sound.Add("Audio/Retreat");
            // Menu navigation sound, registered with SoundLimit.High, unlike the two confirmation
            // sounds.
            this.menuSound = this.sound.Add("Audio/Pip", SoundLimit.High);

            int background = this.graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            Color backgroundColour = new Color(ExitAlpha, ExitAlpha, ExitAlpha, ExitAlpha);
            this.graphics.SetColour(background, backgroundColour);

            this.text.Add("Fonts/MenuFontDark", "Are you sure you want to exit?", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.25f), new Vector2(0.8f, 0.8f));

            // Item order sets the indices HandleInput checks: "Don't Exit" is 0 and "Exit" is 1,
            // placed at half and 60% of the screen height, e.g. y 360 and 432 on a 720-pixel-high
            // screen.
            this.menu = new MenuComponent(
                this.sound,
                new TextMenuData(
                    this.text,
                    "Fonts/MenuFontDark",
                    "Fonts/MenuFontSelected",
                    "Don't Exit",
                    new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.5f),
                    new Vector2(0.75f, 0.75f)),
                new TextMenuData(
                    this.text,
                    "Fonts/MenuFontDark",
                    "Fonts/MenuFontSelected",
                    "Exit",
                    new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.6f),
                    new Vector2(0.75f, 0.75f)));
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // Graphics are drawn before text so the prompt and menu appear over the background.
            spriteBatch.Begin();
            this.graphics.Draw(spriteBatch);
            this.text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // Navigation runs first, so a confirm press is judged against the selection as it
            // stands after this frame's movement.
            this.menu.HandleInput(this.settings.ControllingPlayer, this.menuSound);

            if (this.settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
            {
                if (this.menu.SelectedItem == 0)
                {
                    this.sound.Play(this.advanceSound);
                    this.resume.Transition();
                }

                if (this.menu.SelectedItem == 1)
                {
                    this.sound.Play(this.retreatSound);
                    this.quit.Transition();
                }
            }

            // Backing out acts like choosing "Don't Exit", including the advance sound rather than
            // the retreat sound.
            if (this.settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                this.sound.Play(this.advanceSound);
                this.resume.Transition();
            }
        }
    }
}
