/*
 * Displays the title artwork with two animated chomp sprites and a Start prompt, starts the menu
 * music once, and waits for A or Start from any device. The pressing device becomes the
 * controlling player. If no storage device is set yet, the storage selector opens; its callback
 * stores the chosen device and reads settings and the leaderboard from it. HandleInput then keeps
 * polling until a device is selected and settings reading is over, and only then plays the advance
 * sound and moves to the next screen. In demo mode, once the configured timeout has passed since
 * Initialise, the demo transition runs once.
 */
#region Using Directives

using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Resources;

#endregion

namespace LorlaZa.ChompyChompChomp.Screens
{
    #region Using Directives

    

    #endregion

    internal sealed class TitleScreen : Screen
    {
        #region Fields

        private readonly int advanceSound;

        private readonly SpriteSheetAnimationComponent animation;

        private readonly ScreenTransition demo;

        /// <summary>
        /// Created once in the constructor and reused for every selector request.
        /// </summary>
        private readonly AsyncCallback endShowSelector;

        private readonly Graphics2DComponent graphics;

        private readonly ScreenTransition next;

        private readonly ResourcePool resourcePool;

        private readonly ChompyChompChompSettings settings;

        private readonly SoundComponent sound;

        private readonly TextComponent text;

        /// <summary>
        /// Guards opening the storage selector, which can be entered from HandleInput and again
        /// from the EndShowSelector callback.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Seconds counted since Initialise; it grows only in demo mode.
        /// </summary>
        private float demoTimeout;

        /// <summary>
        /// Set either directly in HandleInput when a device already exists or by the selector
        /// callback.
        /// </summary>
        private bool deviceSelected;

        /// <summary>
        /// True after Start is pressed; from then on HandleInput waits on storage and settings
        /// instead of reading buttons.
        /// </summary>
        private bool transitioning;

        #endregion

        #region Constructors

        internal TitleScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition next,
                             ScreenTransition demo)
        {
            this.resourcePool = resourcePool;
            this.settings = settings;
            this.next = next;
            this.demo = demo;

            this.endShowSelector = this.EndShowSelector;

            this.graphics = new Graphics2DComponent(resourcePool);
            this.animation = new SpriteSheetAnimationComponent(this.graphics);
            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            this.text = new TextComponent(resourcePool);

            this.advanceSound = this.sound.Add("Audio/Advance");

            this.graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            this.graphics.Add("Textures/TitleScreenBackground",
                              new Vector2(resourcePool.ScreenBounds.Width * 0.45f,
                                          resourcePool.ScreenBounds.Height * 0.335f), 0.8f);

            Int32 chompBlue = this.graphics.Add("Textures/StartScreenBlue",
                                                new Vector2(resourcePool.ScreenBounds.Width * 0.2f,
                                                            resourcePool.ScreenBounds.Height * 0.6027f), 0.7f);
            Int32 chompRed = this.graphics.Add("Textures/StartScreenRed",
                                               new Vector2(resourcePool.ScreenBounds.Width * 0.8f,
                                                           resourcePool.ScreenBounds.Height * 0.6027f), 0.7f);

            // Both sprites cycle 400 by 300 frames at 1/30 second each, driven from Update.
            this.animation.Add(chompBlue, 0.0333333350f, 400, 300);
            this.animation.Add(chompRed, 0.0333333350f, 400, 300);

            // Builds the A-button Start prompt at 80% of screen height; the value the factory
            // returns is not kept.
            var factory = new XBoxButtonFactory(this.graphics, this.text);
            factory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.A,
                           new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.8f),
                           new Vector2(0.8f, 0.8f), "Fonts/MenuFontDark", "Start");
        }

        #endregion

        #region Methods

        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            this.graphics.Draw(spriteBatch);
            this.text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            if (!this.transitioning)
            {
                InputDevice controllingPlayer;
                // Records which device pressed A or Start, so the settings remember that player as
                // the controller.
                if (this.Input.ButtonPressed(Buttons.A, Buttons.Start, out controllingPlayer))
                {
                    this.transitioning = true;
                    this.settings.ControllingPlayer = controllingPlayer;

                    // With no storage device the selector opens. With one already set, the screen
                    // is only marked ready, and the next HandleInput call performs the transition.
                    if (this.settings.StorageDevice == null)
                    {
                        this.BeginShowSelector();
                    }
                    else
                    {
                        this.deviceSelected = true;
                        return;
                    }
                }
            }
            else
            {
                // Leaves only once a device is selected and no settings read is in progress.
                // Otherwise, if the stored device has been disconnected, the selector is shown
                // again.
                if (this.deviceSelected && !this.settings.ReadingSettings)
                {
                    this.sound.Play(this.advanceSound);
                    this.next.Transition();
                }
                else if (this.settings.StorageDevice != null && !this.settings.StorageDevice.IsConnected)
                {
                    this.BeginShowSelector();
                }
            }
        }

        protected override void Initialise()
        {
            this.transitioning = false;
            this.deviceSelected = false;
            // The music flag and component live on the shared settings, so the music is created
            // only once and is not restarted on later visits to this screen.
            if (!this.settings.MusicPlaying)
            {
                if (this.settings.MenuSoundComponent == null)
                {
                    this.settings.MenuSoundComponent = new SoundComponent(this.settings.SoundVolume,
                                                                          this.resourcePool);
                    this.settings.MenuSoundId = this.settings.MenuSoundComponent.Add("Audio/ChompyMenuMusic");
                }

                this.settings.MenuSoundComponent.PlayMusic(this.settings.MenuSoundId);
                this.settings.MusicPlaying = true;
            }

            // Only a PcInput gets menu mode switched on; other input types are left as they are.
            var pcInput = this.Input as PcInput;
            if (pcInput != null)
            {
                pcInput.MenuMode = true;
            }

            this.demoTimeout = 0.0f;
        }

        protected override void Update(Single elapsedTime)
        {
            // Comparing before adding makes the demo transition fire once: after the limit is
            // reached, counting stops until Initialise resets it.
            if (this.settings.DemoMode && this.demoTimeout < this.settings.DemoTimeout)
            {
                this.demoTimeout += elapsedTime;
                if (this.demoTimeout >= this.settings.DemoTimeout)
                {
                    this.demo.Transition();
                }
            }

            this.animation.Update(elapsedTime);
        }

        private void BeginShowSelector()
        {
            // Blocks the calling thread for 100 ms, then polls every 10 ms while the platform menu
            // is visible.
            Thread.Sleep(100);
            while (SandwichGame.Platform.MenuVisible)
            {
                Thread.Sleep(10);
            }

            lock (this.locker)
            {
                // The wait is repeated inside the lock, so whichever caller holds it also sees the
                // menu closed right before opening the selector.
                while (SandwichGame.Platform.MenuVisible)
                {
                    Thread.Sleep(10);
                }

                // Starts the asynchronous storage selector; the result arrives in EndShowSelector.
                StorageDevice.BeginShowSelector(this.endShowSelector, null);
            }
        }

        private void EndShowSelector(IAsyncResult result)
        {
            // A null result means no device was chosen, so the selector reopens until one is
            // picked.
            this.settings.StorageDevice = StorageDevice.EndShowSelector(result);
            if (this.settings.StorageDevice == null)
            {
                this.BeginShowSelector();
                return;
            }

            // Set before the reads start; HandleInput also waits on ReadingSettings before leaving
            // the screen.
            this.deviceSelected = true;
            this.settings.ReadSettingsFromFile();
            this.settings.ReadLeaderBoardFromFile();
        }

        #endregion
    }
}
