namespace LorlaZa.SandwichFramework.Game {
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Input;
    using LorlaZa.SandwichFramework.Resources;

    /// <summary>
    /// XNA game that supports a stack of game screens.
    /// </summary>
    internal sealed class XnaGame : Microsoft.Xna.Framework.Game {
        // Maximum 8 screens at once (makes lookup arrays small).
        private const int MaxActiveScreens = 8;

        // Output resolution.
        private const int ScreenHeight = 720;
        private const int ScreenWidth = 1280;

        // Colour and Graphics.
        private readonly Color clearColour;
        /// <summary>
        /// Ping-pong pair: each stacked screen reads the composite from one target and writes its
        /// result into the other.
        /// </summary>
        private readonly RenderTarget2D[] finalTargets;
        private readonly GamerServicesComponent gamerServices;
        private readonly GraphicsDeviceManager graphics;

        // Game.
        private readonly SandwichGame sandwichGame;

        /// <summary>
        /// Mutated by transitions at any time; screensToUpdate is a per-frame snapshot so Update
        /// and Draw iterate a list that cannot change underneath them.
        /// </summary>
        private readonly SimpleList<Screen> screensActive;
        private readonly SimpleList<Screen> screensToUpdate;

        /// <summary>
        /// Index into resourcePools; resourcePoolLookup maps a screen number to the pool that
        /// screen needs.
        /// </summary>
        private int currentResourcePool;
        private bool loading;
        private bool loadingFinished;
        /// <summary>
        /// Shown while a pool loads; it never triggers a load itself.
        /// </summary>
        private int loadingScreenNumber;
        private int[] resourcePoolLookup;
        private ResourcePool[] resourcePools;
        private ScreenBounds screenBounds;
        /// <summary>
        /// Screen to transition on once the pending pool has finished loading.
        /// </summary>
        private int screenNumberWaitingToBeAdded;
        /// <summary>
        /// Set by RemoveScreen and TransitionOn, consumed and cleared once per Update.
        /// </summary>
        private bool screenRemoved;

        // Graphics.
        private RenderTarget2D screenTarget;

        // All of the Screens we're using.
        private Screen[] screens;

        // Used to draw textures and the like.
        private SpriteBatch spriteBatch;

        internal XnaGame (SandwichGame sandwichGame) {
            this.sandwichGame = sandwichGame;
            this.graphics = new GraphicsDeviceManager (this) { 
                PreferredBackBufferWidth = ScreenWidth,
                PreferredBackBufferHeight = ScreenHeight
            };
            // Variable time step: screens receive the real elapsed seconds of each frame.
            this.IsFixedTimeStep = false;
            this.gamerServices = new GamerServicesComponent (this);

            // Colour
            this.clearColour = Color.White;

            this.screensActive = new SimpleList<Screen>(MaxActiveScreens);
            this.screensToUpdate = new SimpleList<Screen>(MaxActiveScreens);

            // 2 target textures, one for the transition.
            this.finalTargets = new RenderTarget2D[2];
        }

        /// <summary>
        /// Called when a Screen has been removed for the Game.
        /// </summary>
        internal void RemoveScreen (Screen screen) {
            // The flag lets Update unload the outgoing pool once only the loading screen is left.
            this.screensActive.Remove (screen);
            this.screenRemoved = true;
        }

        /// <summary>
        /// Transitions the specified Screen off, it'll
        /// remain active until finished transitioning off.
        /// </summary>
        internal void TransitionOff (int screenNumber) {
            this.screens [screenNumber].TransitionOff();
        }

        /// <summary>
        /// Transitions all Screens off.
        /// </summary>
        internal void TransitionOffAll () {
            foreach (Screen screen in this.screensActive) {
                screen.TransitionOff();
            }
        }

        /// <summary>
        /// Transitions the specified Screen on, it'll
        /// become active immediately.
        /// </summary>
        internal void TransitionOn (int screenNumber) {
            Screen screen = this.screens[screenNumber];

            // Separate existing instances.
            this.screensActive.Remove (screen);

            // Check to see if we need to load any resources first.
            if (screenNumber != this.loadingScreenNumber && this.currentResourcePool != this.resourcePoolLookup [screenNumber]) {
                // A load is already under way; flag a removal so the next Update can unload and
                // switch to the new target's pool.
                if (this.loading) {
                    this.screenRemoved = true;
                }
                this.screenNumberWaitingToBeAdded = screenNumber;
                this.loading = true;
                this.loadingFinished = false;
                this.TransitionToScreen (this.loadingScreenNumber);
            }
            else {
                this.screensActive.Add (screen);
                screen.TransitionOn();
            }
        }

        /// <summary>
        /// Transitions all Screens off, transitioning the specifed Screen on.
        /// </summary>
        internal void TransitionToScreen (int screenNumber) {
            // Off before on, so a target screen that was already active ends with TransitionOn as
            // its last call.
            this.TransitionOffAll();
            this.TransitionOn (screenNumber);
        }

        protected override void Draw(GameTime gameTime) {
            // A single screen composites straight to the back buffer, skipping the ping-pong and
            // the final copy.
            if (this.screensToUpdate.Count == 1) {
                this.screensToUpdate [0].FrameworkDraw (this.spriteBatch, this.GraphicsDevice, this.clearColour, this.screenTarget, this.finalTargets[0], null, this.screenBounds.ScreenRectangle);
            }
            else {
                // Draw the stack.
                int source = 0;
                int destination = 1;
            
                // source follows the last destination. With 3 screens the passes are 0→1, 1→0,
                // 0→1, leaving the result in target 1. With none, the cleared target 0 is shown.
                this.GraphicsDevice.SetRenderTarget (this.finalTargets [source]);
                this.GraphicsDevice.Clear (this.clearColour);
                
                foreach (Screen screen in this.screensToUpdate) {
                    screen.TransitionDraw (this.spriteBatch, this.GraphicsDevice, this.screenTarget, this.finalTargets[source], this.finalTargets[destination], this.screenBounds.ScreenRectangle);
                    source = destination;
                    destination = 1 - destination;
                }
                
                // The target must be unbound before it can be sampled onto the back buffer.
                this.GraphicsDevice.SetRenderTarget (null);

                // Now draw final texture to backbuffer.
                this.spriteBatch.Begin();
                this.spriteBatch.Draw (this.finalTargets[source], this.screenBounds.ScreenRectangle, Color.White);
                this.spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        protected override void LoadContent() {
            this.gamerServices.Initialize();

            // Create bounds.
            int width = this.GraphicsDevice.Viewport.Bounds.Width;
            int height = this.GraphicsDevice.Viewport.Bounds.Height;
            this.screenBounds = new ScreenBounds (width, height);

            this.spriteBatch = new SpriteBatch (this.graphics.GraphicsDevice);
            // Sized from the actual viewport, which can differ from the preferred 1280x720.
            this.finalTargets [0] = new RenderTarget2D (this.GraphicsDevice, width, height);
            this.finalTargets [1] = new RenderTarget2D (this.GraphicsDevice, width, height);
            this.screenTarget = new RenderTarget2D (this.GraphicsDevice, width, height);

            // Create resources.
            ResourcePoolFactory resourcePoolFactory = new ResourcePoolFactory (Services, screenBounds);
            this.resourcePools = resourcePoolFactory.CreateResourcePools ("Data.pak");
            
            // Get everything loaded.
            int initialScreenNumber = this.sandwichGame.FrameworkCreateScreens (this, resourcePoolFactory, this.resourcePools, out this.screens, out this.resourcePoolLookup, out this.loadingScreenNumber);
            while (!this.resourcePools[0].Load(this.GraphicsDevice));
            GC.Collect();

            // Loading the initial screen's pool here makes the TransitionOn below take the direct
            // path instead of the loading screen.
            this.currentResourcePool = this.resourcePoolLookup [initialScreenNumber];
            while (!this.resourcePools[this.currentResourcePool].Load(this.GraphicsDevice));

            // Allocate XNA memory needed for transitions.
            this.AllocateXnaMemory();

            // Transition first screen.
            this.TransitionOn (initialScreenNumber);

            // Get everything accurate for the game loop.
            GC.Collect();
            // Resets the clock so the long load is not reported as the first frame's elapsed time.
            GC.WaitForPendingFinalizers();
            this.ResetElapsedTime();
        }

        protected override void Update(GameTime gameTime) {
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            gamerServices.Update (gameTime);
            
            // Update Screen stuff
            Screen.ScreenGameTime = gameTime;

            // Unload previous pool.
            if (this.screenRemoved && this.loading) {
                if (this.screensActive.Count == 1) {
                    this.resourcePools[this.currentResourcePool].Unload();
                    this.currentResourcePool = this.resourcePoolLookup [this.screenNumberWaitingToBeAdded];
                }
            }
            // Cleared every frame, whether or not it was consumed.
            this.screenRemoved = false;

            Screen.ScreenInput.Update();

            // Exit game if we're done.
            if (this.screensActive.IsEmpty) {
                this.Exit();
            }

            // Updated loading.
            if (this.loading && this.screensActive.Count == 1  ||  this.loadingFinished) {
                if (this.loadingFinished) {
                    // The loading screen gets AfterLoadUpdate until it returns true. The pool now
                    // matches, so the waiting screen goes on directly.
                    if (((LoadingScreen)this.screens [this.loadingScreenNumber]).AfterLoadUpdate (elapsedSeconds)) {
                        this.loading = false;
                        this.loadingFinished = false;
                        this.TransitionOff (this.loadingScreenNumber);
                        this.TransitionOn (this.screenNumberWaitingToBeAdded);

                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        this.ResetElapsedTime();
                    }
                }
                else if (this.resourcePools[this.currentResourcePool].Load (this.GraphicsDevice)) {
                    this.loadingFinished = true;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    this.ResetElapsedTime();
                }
            }

            // Keep a copy of screens to update.
            this.screensActive.CopyTo (this.screensToUpdate);

            // Update all screens.
            bool handlingInput = true;
            // Topmost (last added) screen first. Once a screen returns false, lower screens get no
            // input, but every screen still updates.
            SimpleList<Screen>.ReverseEnumerator iterator = this.screensToUpdate.ReverseIterator;
            foreach (Screen screen in iterator) {
                // No input is handed out while the Guide overlay is visible.
                if (!Guide.IsVisible) {
                    if (handlingInput) {
                        handlingInput = screen.FrameworkHandleInput();
                    }
                }
                screen.FrameworkUpdate (elapsedSeconds, this);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Ok XNA likes to allocate memory in parts, so we feed in various bits
        /// of memory for our resources to avoid it.
        /// </summary>
        private void AllocateXnaMemory() {
            // Allocate memory for render targets.
            this.GraphicsDevice.SetRenderTarget (this.finalTargets [0]);
            this.GraphicsDevice.Clear (Color.Black);
            this.GraphicsDevice.SetRenderTarget (this.finalTargets [1]);                
            this.GraphicsDevice.Clear (Color.Black);

            // Pre-load allocation of sprite batch memory.
            this.spriteBatch.Begin (SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            // 256 draws at distinct depths in BackToFront mode make SpriteBatch grow its buffers
            // now rather than mid-game.
            for (int i = 0; i < 256; ++i) {
                this.spriteBatch.Draw (this.finalTargets [0], this.GraphicsDevice.Viewport.Bounds, null, Color.Black, 0f, Vector2.Zero, SpriteEffects.None, i / 256f);
            }
            this.spriteBatch.End();

            // Clear buffer to avoid ugly initial write.
            this.GraphicsDevice.SetRenderTarget (null);
            this.GraphicsDevice.Clear (this.clearColour);
            // Presents one frame in the clear colour so the first visible frame is not garbage.
            this.GraphicsDevice.Present();

            // Allocate controller data.
            GamePad.GetState (PlayerIndex.Four);
            Gamer.SignedInGamers.Contains (null);

            // Allocate SFX memory.
            SoundEffect.MasterVolume = 1f;
        }
    }
}
