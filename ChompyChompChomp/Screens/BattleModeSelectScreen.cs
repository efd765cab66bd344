/*
 * Runs a mode-select screen with Local and Online entries, a title, a background and Back/Next
 * button prompts, all held in components created here. Each HandleInput pass copies and clears its
 * pending flags, leaves any network session, and lets the menu move unless a sign-in was requested
 * on the previous pass. It then acts on B (back) or A (pick the selected mode). Choosing Online
 * leads to the full-features, preview or online screen, or opens the platform sign-in when no
 * suitable account is signed in. Update counts idle time in demo mode and fires the demo
 * transition once the limit is reached; Initialise and any B or A press reset that count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class BattleModeSelectScreen : Screen
    {
        // ReSharper disable InconsistentNaming
        private readonly int advanceSound;
        private readonly ScreenTransition back;
        private readonly ScreenTransition demo;
        private readonly ScreenTransition fullFeatures;
        private readonly Graphics2DComponent graphics;
        private readonly ScreenTransition local;
        private readonly MenuComponent menu;
        private readonly int menuSound;
        private readonly ScreenTransition online;
        private readonly ScreenTransition preview;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        /// <summary>
        /// Flags are raised during one HandleInput pass and read and cleared at the start of the
        /// next pass.
        /// </summary>
        private bool buyingSigningIn;
        private float demoTimeout;
        private bool justPurchased;
        private bool messageSigningIn;
        private bool signingIn;
        // ReSharper restore InconsistentNaming

        internal BattleModeSelectScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition local,
                                        ScreenTransition online, ScreenTransition preview, ScreenTransition fullFeatures,
                                        ScreenTransition back, ScreenTransition demo)
        {
            this.demo = demo;
            this.settings = settings;
            this.local = local;
            this.online = online;
            this.back = back;
            this.preview = preview;
            this.fullFeatures = fullFeatures;
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            menuSound = sound.Add("Audio/Pip", SoundLimit.High);

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

            text.Add("Fonts/MenuFontDark", "Mode Select",
                     new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height*0.15f));

            // The entries are Local at 40% of screen height and Online at 50%, and their order
            // matches the SelectedItem values tested in HandleInput.
            menu = new MenuComponent(sound, new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Local",
                                                             new Vector2(
                                                                 resourcePool.ScreenBounds.Width/2f,
                                                                 resourcePool.ScreenBounds.Height*0.4f), new Vector2(0.8f, 0.8f)),
                                     new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Online",
                                                      new Vector2(
                                                          resourcePool.ScreenBounds.Width/2f,
                                                          resourcePool.ScreenBounds.Height*0.5f), new Vector2(0.8f, 0.8f)));

            var xBoxButtonFactory = new XBoxButtonFactory(graphics, text);
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B,
                                     new Vector2(resourcePool.ScreenBounds.Width*0.145f,
                                                 resourcePool.ScreenBounds.Height*0.875f),
                                     new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.A,
                                     new Vector2(resourcePool.ScreenBounds.Width*0.855f,
                                                 resourcePool.ScreenBounds.Height*0.875f),
                                     new Vector2(0.5f), "Fonts/MenuFontDark", "Next");
        }

        /// <summary>
        /// Default Begin draws in call order, so text is drawn over the graphics.
        /// </summary>
        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // Copying each flag before clearing it makes every flag last exactly one pass.
            // Example: a sign-in request on pass 1 blocks menu movement and any second sign-in
            // prompt on pass 2, and pass 3 behaves normally again.
            bool previouslyWaitingForSignIn = signingIn;
            signingIn = false;
            bool previouslyBuyingSigningIn = buyingSigningIn;
            buyingSigningIn = false;
            bool previouslyMessageSigningIn = messageSigningIn;
            messageSigningIn = false;
            bool previouslyJustPurchased = justPurchased;
            justPurchased = false;
            // Asks the network manager to leave its session on every input pass made while this
            // screen is active.
            settings.NetworkManager.LeaveSession();

            if (!previouslyWaitingForSignIn && !previouslyBuyingSigningIn && !previouslyMessageSigningIn)
                menu.HandleInput(settings.ControllingPlayer, menuSound);
            // A purchase flagged on the previous pass sends the player to the full-features
            // screen.
            if (previouslyJustPurchased)
                fullFeatures.Transition();

            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                // Any B or A press restarts the demo idle count.
                demoTimeout = 0.0f;
                sound.Play(retreatSound);
                back.Transition();
            }
            if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
            {
                demoTimeout = 0.0f;
                if (menu.SelectedItem == 0)
                {
                    settings.GameConfiguration.GameMode = GameModeSetting.Multiplayer;
                    settings.GameConfiguration.MultiplayerNetworkMode = MultiplayerNetworkModeSetting.Local;
                    sound.Play(advanceSound);
                    local.Transition();
                }
                if (menu.SelectedItem == 1)
                {
                    settings.GameConfiguration.GameMode = GameModeSetting.Multiplayer;
                    // The checks run in priority order: trial mode, then preview, then a signed-in
                    // account, then the sign-in prompt. GameMode is set to Multiplayer whichever
                    // branch is taken.
                    if (SandwichGame.Platform.TrialMode)
                    {
                        sound.Play(advanceSound);
                        fullFeatures.Transition();
                    }
                    else if (settings.Preview)
                    {
                        sound.Play(advanceSound);
                        preview.Transition();
                    }
                    else if (settings.NetworkManager.SuitableAccountSignedIn(settings.ControllingPlayer))
                    {
                        sound.Play(advanceSound);
                        online.Transition();
                    }
                    else if (!previouslyWaitingForSignIn)
                    {
                        signingIn = true;
                        // The sign-in UI is requested only when the platform reports that no
                        // system menu is already visible.
                        if (!SandwichGame.Platform.MenuVisible)
                            SandwichGame.Platform.ShowSignIn(4, true);
                    }
                }
            }
        }

        protected override void Initialise()
        {
            demoTimeout = 0.0f;
        }

        protected override void Update(float elapsedTime)
        {
            // Counting stops once the limit is reached, so the demo transition fires once until
            // Initialise or input resets the count. Example: with a limit of 30, the count
            // triggers on the frame that crosses 30.
            if (settings.DemoMode && demoTimeout < settings.DemoTimeout)
            {
                demoTimeout += elapsedTime;
                if (demoTimeout >= settings.DemoTimeout)
                    demo.Transition();
            }
        }
    }
}
