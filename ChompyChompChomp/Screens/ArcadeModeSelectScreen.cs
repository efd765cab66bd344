/*
 * Shows the arcade mode menu with three entries: Single Player, Co-op and Leaderboard. The
 * constructor builds all the sprites, text, sounds and button hints once, so Initialise has
 * nothing to do. HandleInput moves the menu selection and then fires one of the injected
 * transitions on A/Start, or goes back on B/Back. Draw renders graphics and then text in one
 * batch, and Update only advances the badge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Screens;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class ArcadeModeSelectScreen : Screen
    {
        private readonly int advanceSound;
        private readonly ScreenTransition back;
        private readonly Graphics2DComponent graphics;
        private readonly ScreenTransition leaderboard;
        private readonly MenuComponent menu;
        private readonly ScreenTransition onePlayer;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        private readonly ScreenTransition twoPlayer;
        private readonly int menuSound;
        private BlobbideeBadge blobbideeBadge;

        internal ArcadeModeSelectScreen(ResourcePool resourcePool, ChompyChompChompSettings settings,
                                        ScreenTransition onePlayer, ScreenTransition twoPlayer,
                                        ScreenTransition leaderboard, ScreenTransition back)
        {
            this.settings = settings;
            this.onePlayer = onePlayer;
            this.twoPlayer = twoPlayer;
            this.leaderboard = leaderboard;
            this.back = back;

            // All three components draw on the shared resource pool, and the sound component takes
            // its volume from the settings.
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            menuSound = sound.Add("Audio/Pip", SoundLimit.High);

            // The background is centred and given layer depth 1.
            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, 1);
            text.Add("Fonts/MenuFontDark", "Mode Select",
                     new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.15f));

            // The order of items sets SelectedItem: 0 is Single Player, 1 is Co-op and 2 is
            // Leaderboard, as HandleInput tests. The items sit at 40%, 50% and 60% of screen
            // height.
            menu = new MenuComponent(sound,
                                     new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Single Player",
                                                      new Vector2(resourcePool.ScreenBounds.Width/2f,
                                                                  resourcePool.ScreenBounds.Height*0.4f),
                                                      new Vector2(0.8f, 0.8f)),
                                     new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Co-op",
                                                      new Vector2(resourcePool.ScreenBounds.Width/2f,
                                                                  resourcePool.ScreenBounds.Height*0.5f),
                                                      new Vector2(0.8f, 0.8f)),
                                     new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Leaderboard",
                                                      new Vector2(resourcePool.ScreenBounds.Width/2f,
                                                                  resourcePool.ScreenBounds.Height*0.6f),
                                                      new Vector2(0.8f, 0.8f)));

            // Back (B) is placed at the left, at 14.5% of the width, and Next (A) at the right, at
            // 85.5%, both at 87.5% of the height. ShowGamePadButtons selects which button art is
            // used.
            var xBoxButtonFactory = new XBoxButtonFactory(graphics, text);

            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
                                     new Vector2(resourcePool.ScreenBounds.Width*0.145f, resourcePool.ScreenBounds.Height*0.875f),
                                     new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.A,
                                     new Vector2(resourcePool.ScreenBounds.Width*0.855f, resourcePool.ScreenBounds.Height*0.875f),
                                     new Vector2(0.5f), "Fonts/MenuFontDark", "Next");

            blobbideeBadge = new BlobbideeBadge(this.settings, resourcePool, graphics, text);
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // Graphics are drawn before text within one batch, so with the default deferred sort
            // the labels are drawn over the sprites.
            spriteBatch.Begin();
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // Menu input is handled first, so a selection change in this frame is already in place
            // when A is checked below.
            menu.HandleInput(settings.ControllingPlayer, menuSound);

            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                sound.Play(retreatSound);
                back.Transition();
            }

            InputDevice device;

            // The out parameter records which device pressed A. Single player binds player 0 to
            // that device with no network gamer.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start, out device))
            {
                if (menu.SelectedItem == 0)
                {
                    // Only the single-player branch sets NumberOfPlayers and player settings; the
                    // co-op and leaderboard branches change no settings.
                    settings.PlayerSettings[0].Initialise(null, device);
                    settings.NumberOfPlayers = 1;
                    sound.Play(advanceSound);
                    onePlayer.Transition();
                }

                if (menu.SelectedItem == 1)
                {
                    sound.Play(advanceSound);
                    twoPlayer.Transition();
                }

                if (menu.SelectedItem == 2)
                {
                    sound.Play(advanceSound);
                    leaderboard.Transition();
                }
            }
        }

        /// <summary>
        /// Nothing needs resetting, because every element was built in the constructor.
        /// </summary>
        protected override void Initialise()
        {
        }

        protected override void Update(float elapsedTime)
        {
            blobbideeBadge.Update();
        }
    }
}
