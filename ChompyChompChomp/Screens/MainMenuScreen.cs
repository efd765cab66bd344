/*
 * Runs the title menu: five entries (two battle modes, options, credits, exit) chosen with the
 * controlling player's pad, plus a trial-only purchase path with an Xbox Live sign-in retry. The
 * constructor builds the graphics, sound, text and menu components. Initialise starts the shared
 * menu music and resets per-player state. Update runs the idle countdown into demo mode and shows
 * the buy overlay during a trial. HandleInput turns presses into screen transitions, carrying
 * sign-in and purchase outcomes across frames in one-call flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.XBox;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class MainMenuScreen : Screen
    {
        private readonly int advanceSound;
        private readonly ScreenTransition back;
        private readonly int buyFullGame;
        private readonly ScreenTransition credits;
        private readonly ScreenTransition demo;
        private readonly ScreenTransition exit;
        private readonly ScreenTransition fullFeatures;
        private readonly Graphics2DComponent graphics;
        private readonly ScreenTransition arcade;
        private readonly MenuComponent menu;
        private readonly int menuSound;
        private readonly ScreenTransition battle;
        private readonly ScreenTransition options;
        private readonly ScreenTransition preview;
        private readonly int recommendButton;
        private readonly ResourcePool resourcePool;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        private readonly XBoxButtonFactory xboxButtonFactory;
        /// <summary>
        /// These four flags are one-call latches: HandleInput copies each into a local and clears
        /// it first, so a true value set during one call changes behaviour only on the next call
        /// and is then gone.
        /// </summary>
        private bool buyingSigningIn;
        /// <summary>
        /// Idle time accumulated by Update toward settings.DemoTimeout; confirm, back and
        /// Initialise set it back to zero.
        /// </summary>
        private float demoTimeout;
        private bool justPurchased;
        private bool messageSigningIn;
        private PlayerIndex playerPressingButton;
        private bool signingIn;

        internal MainMenuScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition arcade, ScreenTransition battle, ScreenTransition preview, ScreenTransition fullFeatures, ScreenTransition options, ScreenTransition credits, ScreenTransition exit, ScreenTransition back, ScreenTransition demo)
        {
            this.demo = demo;
            this.settings = settings;
            this.arcade = arcade;
            this.battle = battle;
            this.preview = preview;
            this.fullFeatures = fullFeatures;
            this.options = options;
            this.credits = credits;
            this.exit = exit;
            this.back = back;
            this.resourcePool = resourcePool;
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);
            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            menuSound = sound.Add("Audio/Pip");
            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            // The overlay's id is kept so Update can show it only while the platform is in trial
            // mode.
            buyFullGame = graphics.Add("Textures/BuyOverlay", new Vector2(resourcePool.ScreenBounds.Width * 0.72f, resourcePool.ScreenBounds.Height * 0.26f), 0);
            xboxButtonFactory = new XBoxButtonFactory(graphics, text);
            // Rows share x at 32.5% of the width and sit at centre.Y offsets -205, -105, 0, +105
            // and +210. Their order is the SelectedItem index that HandleInput tests, so
            // reordering them changes which action each row runs.
            var x = resourcePool.ScreenBounds.Width * 0.325f;
            menu = new MenuComponent(sound, new MainMenuItem(graphics, "Textures/MainMenu/LocalBattleText", "Textures/MainMenu/LocalBattle", new Vector2(x, resourcePool.ScreenBounds.Centre.Y - 205), new Vector2(920, resourcePool.ScreenBounds.Centre.Y)),
                                      new MainMenuItem(graphics, "Textures/MainMenu/OnlineBattleText", "Textures/MainMenu/OnlineBattle", new Vector2(x, resourcePool.ScreenBounds.Centre.Y - 105), new Vector2(920, resourcePool.ScreenBounds.Centre.Y), "Textures/MainMenu/OnlineBattlePadlock"),
                                      new MainMenuItem(graphics, "Textures/MainMenu/OptionsText", "Textures/MainMenu/Options", new Vector2(x, resourcePool.ScreenBounds.Centre.Y), new Vector2(920, resourcePool.ScreenBounds.Centre.Y)),
                                      new MainMenuItem(graphics, "Textures/MainMenu/CreditsText", "Textures/MainMenu/Credits", new Vector2(x, resourcePool.ScreenBounds.Centre.Y + 105), new Vector2(920, resourcePool.ScreenBounds.Centre.Y)),
                                      new MainMenuItem(graphics, "Textures/MainMenu/ExitText", "Textures/MainMenu/Exit", new Vector2(x, resourcePool.ScreenBounds.Centre.Y + 210), new Vector2(920, resourcePool.ScreenBounds.Centre.Y)));
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // BackToFront sorts sprites by layer depth, so the background's layer rather than call
            // order decides what ends up behind.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            bool wasSigningIn = signingIn;
            signingIn = false;
            bool buyWasSigningIn = buyingSigningIn;
            buyingSigningIn = false;
            var messageWasSigningIn = messageSigningIn;
            messageSigningIn = false;
            bool justPurchasedWas = justPurchased;
            justPurchased = false;

            // Called on every input pass, so any network session is left whenever this screen is
            // active.
            settings.NetworkManager.LeaveSession();

            // Navigation is frozen for the one call after a sign-in prompt was raised, so the
            // press that closed the guide does not also move the selection.
            if (!wasSigningIn && !buyWasSigningIn && !messageWasSigningIn)
            {
                menu.HandleInput(settings.ControllingPlayer, menuSound);
            }

            // Set by the previous call after the marketplace was requested.
            if (justPurchasedWas) fullFeatures.Transition();
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                demoTimeout = 0;
                sound.Play(retreatSound);
                back.Transition();
            }
            // A pending sign-in flag from the previous call acts as a confirm press.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start) || wasSigningIn)
            {
                demoTimeout = 0;
                // Rows 0 and 1 set the game configuration before transitioning and do not return,
                // so the trial purchase check below still runs on the same call.
                if (menu.SelectedItem == 0)
                {
                    settings.GameConfiguration.GameMode = GameModeSetting.Multiplayer;

                    settings.LevelResourceLoader.SelectedResourcePool = 22;
                    sound.Play(advanceSound);
                    battle.Transition();
                }
                else if (menu.SelectedItem == 1)
                {
                    // The second row switches to Evade mode with local networking and goes through
                    // the arcade transition.
                    settings.GameConfiguration.GameMode = GameModeSetting.Evade;
                    settings.GameConfiguration.MultiplayerNetworkMode = MultiplayerNetworkModeSetting.Local;

                    settings.LevelResourceLoader.SelectedResourcePool = 22;
                    sound.Play(advanceSound);
                    arcade.Transition();
                }
                else if (menu.SelectedItem == 2)
                {
                    // Options, credits and exit return at once, skipping the trial purchase check.
                    sound.Play(advanceSound);
                    options.Transition();
                    return;
                }
                else if (menu.SelectedItem == 3)
                {
                    sound.Play(advanceSound);
                    credits.Transition();
                    return;
                }
                else if (menu.SelectedItem == 4)
                {
                    sound.Play(advanceSound);
                    exit.Transition();
                    return;
                }
            }
            // The Y purchase path exists only in trial mode, matching the overlay Update shows.
            if (SandwichGame.Platform.TrialMode)
            {
                if (settings.ControllingPlayer.ButtonPressed(Buttons.Y) || buyWasSigningIn)
                {
                    // The signed-in gamer is looked up by the pad index of the controlling player.
                    var gamer = Gamer.SignedInGamers[(settings.ControllingPlayer as XBoxGamePad).PlayerIndex];
                    // A purchase is offered only to a signed-in Live profile that is not a guest
                    // and is allowed to buy content.
                    if (gamer != null && gamer.IsSignedInToLive && !gamer.IsGuest && gamer.Privileges.AllowPurchaseContent)
                    {
                        if (!SandwichGame.Platform.MenuVisible) SandwichGame.Platform.ShowMarketplace(settings.ControllingPlayer);
                        // Set even when a platform menu was already visible and the marketplace
                        // was not opened, so the next call transitions to fullFeatures either way.
                        justPurchased = true;
                    }
                    else if (!buyWasSigningIn)
                    {
                        // The sign-in prompt is raised once. On the next call buyWasSigningIn
                        // re-runs this check, and if the gamer still does not qualify, this branch
                        // is skipped and no second prompt follows.
                        buyingSigningIn = true;
                        if (!SandwichGame.Platform.MenuVisible) SandwichGame.Platform.ShowSignIn(1, true);
                        return;
                    }
                }
            }
        }

        protected override void Initialise()
        {
            // The music component and playing flag live in settings, so the menu music starts once
            // and keeps playing when this screen is re-entered.
            if (!settings.MusicPlaying)
            {
                if (settings.MenuSoundComponent == null)
                {
                    settings.MenuSoundComponent = new SoundComponent(settings.SoundVolume, resourcePool);
                    settings.MenuSoundId = settings.MenuSoundComponent.Add("Audio/ChompyMenuMusic");
                }

                settings.MenuSoundComponent.PlayMusic(settings.MenuSoundId);
                settings.MusicPlaying = true;
            }
            // Entering the menu clears every player's win count and re-initialises each player
            // with null arguments.
            foreach (var playerSettings in settings.PlayerSettings)
            {
                playerSettings.Wins = 0;
                playerSettings.Initialise(null, null);
            }

            // On PC input, the input is switched into menu mode for this screen.
            if (Input is PcInput) (Input as PcInput).MenuMode = true;

            demoTimeout = 0;
        }

        protected override void Update(float elapsedTime)
        {
            // The countdown stops adding once it reaches the limit, so demo.Transition fires once
            // per idle stretch. Example: with DemoTimeout 30 and steps of 0.5, the 60th update
            // reaches 30 and triggers it.
            if (settings.DemoMode && demoTimeout < settings.DemoTimeout)
            {
                demoTimeout += elapsedTime;
                if (demoTimeout >= settings.DemoTimeout) demo.Transition();
            }

            // Re-evaluated every frame so the overlay disappears as soon as trial mode ends.
            graphics.SetVisible(buyFullGame, SandwichGame.Platform.TrialMode);
            menu.Update(elapsedTime);
        }
    }
}
