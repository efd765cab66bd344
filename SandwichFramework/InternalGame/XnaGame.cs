/*
 * Hosts the game loop: every screen is drawn at a fixed 1280x720 into off-screen targets, and the
 * result is scaled, letterboxed, onto the full-screen back buffer. Screens are grouped by resource
 * pool. Moving to a screen in another pool goes through the loading screen, which stays up while
 * Update loads the new pool one step per frame and then hands over to the waiting screen. Each
 * Update copies the active list, lets screens take input from the top down until one stops it, and
 * updates all of them. Draw then walks the same copy, alternating between two targets.
 */
namespace LorlaZa.SandwichFramework.InternalGame
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Storage;

    internal sealed class XnaGame : Game
    {
        /// <summary>
        /// Capacity of both screen lists.
        /// </summary>
        private const int MaxActiveScreens = 8;
        private const int ScreenHeight = 720;
        private const int ScreenWidth = 1280;
        private readonly Color clearColour;
        /// <summary>
        /// Alternated once per screen in Draw; which one ends up on screen depends on how many
        /// screens were drawn.
        /// </summary>
        private readonly RenderTarget2D[] finalTargets;
        private readonly GraphicsDeviceManager graphics;
        private readonly SandwichGame sandwichGame;
        private readonly SimpleList<Screen> screensActive;
        private readonly SimpleList<Screen> screensToUpdate;
        /// <summary>
        /// Pool index currently loaded for regular screens; compared with resourcePoolLookup to
        /// decide whether a transition must go through the loading screen.
        /// </summary>
        private int currentResourcePool;
        /// <summary>
        /// True from a transition request that needs a new pool until the loading screen hands over
        /// in Update.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Set once the new pool has fully loaded, while the loading screen's AfterLoadUpdate still
        /// runs.
        /// </summary>
        private bool loadingFinished;
        private int loadingScreenNumber;
        /// <summary>
        /// Maps a screen number to the index of its resource pool.
        /// </summary>
        private int[] resourcePoolLookup;
        private Resources.ResourcePool[] resourcePools;
        private ScreenBounds screenBounds;
        private int screenNumberWaitingToBeAdded;
        /// <summary>
        /// Set when a screen leaves the active list; Update reads it at the start of the next frame
        /// and then clears it.
        /// </summary>
        private bool screenRemoved;
        private RenderTarget2D screenTarget;
        private Screen[] screens;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Back-buffer area that the 1280x720 image is scaled into, computed in LoadContent.
        /// </summary>
        private Rectangle actualDrawingRecatngle;

        internal XnaGame(SandwichGame sandwichGame)
        {
            this.sandwichGame = sandwichGame;
            // The back buffer takes the monitor's current resolution, and the fixed-size game
            // image is fitted into it later.
            this.graphics = new GraphicsDeviceManager(this)
                                {
                                    PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, 
                                    PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height,
                                    PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8, 
                                    PreferMultiSampling = false,
                                    IsFullScreen = true
                                };
            this.IsFixedTimeStep = true;
            this.clearColour = Color.White;
            this.screensActive = new SimpleList<Screen>(MaxActiveScreens);
            this.screensToUpdate = new SimpleList<Screen>(MaxActiveScreens);
            this.finalTargets = new RenderTarget2D[2];
        }

        internal void RemoveScreen(Screen screen)
        {
            this.screensActive.Remove(screen);
            this.screenRemoved = true;
        }

        internal void TransitionOff(int screenNumber)
        {
            this.screens[screenNumber].TransitionOff();
        }

        internal void TransitionOffAll()
        {
            foreach (var screen in this.screensActive)
            {
                screen.TransitionOff();
            }
        }

        internal void TransitionOn(int screenNumber)
        {
            var toShow = this.screens[screenNumber];
            this.screensActive.Remove(toShow);
            // Only a screen whose pool differs from the current one needs loading; the loading
            // screen is exempt, which also keeps the TransitionToScreen call below from coming
            // back into this branch.
            if (screenNumber != this.loadingScreenNumber && this.currentResourcePool != this.resourcePoolLookup[screenNumber])
            {
                if (this.loading)
                {
                    // A new request during a load sets the flag, so the next Update that finds
                    // only one active screen unloads the current pool and switches to the newly
                    // requested screen's pool.
                    this.screenRemoved = true;
                }

                this.screenNumberWaitingToBeAdded = screenNumber;
                this.loading = true;
                this.loadingFinished = false;
                // Turns off every active screen and shows the loading screen; the requested screen
                // is shown later by Update.
                this.TransitionToScreen(this.loadingScreenNumber);
            }
            else
            {
                this.screensActive.Add(toShow);
                toShow.TransitionOn();
            }
        }

        internal void TransitionToScreen(int screenNumber)
        {
            this.TransitionOffAll();
            this.TransitionOn(screenNumber);
        }

        protected override void Draw(GameTime gameTime)
        {
            // next and previous swap after each screen: with no screens, finalTargets[0], just
            // cleared to white, is shown; one screen leaves next at 1, two at 0 and three at 1.
            var next = 0;
            var previous = 1;

            // First render the order of screens to the target.
            this.GraphicsDevice.SetRenderTarget(this.finalTargets[next]);
            this.GraphicsDevice.Clear(this.clearColour);

            foreach (var screen in this.screensToUpdate)
            {
                screen.TransitionDraw(this.spriteBatch, this.GraphicsDevice, this.screenTarget, this.finalTargets[next], this.finalTargets[previous], this.screenBounds.ScreenRectangle);
                next = previous;
                previous = 1 - previous;
            }

            // Now draw the final image to the back buffer after scaling.
            this.GraphicsDevice.SetRenderTarget(null);
            // Black fills the bars outside actualDrawingRecatngle.
            this.GraphicsDevice.Clear(Color.Black);
            this.spriteBatch.Begin();
            this.spriteBatch.Draw(this.finalTargets[next], this.actualDrawingRecatngle, Color.White);
            this.spriteBatch.End();
            base.Draw(gameTime);
        }

        protected override void LoadContent()
        {
            // create the screen bounds.
            this.screenBounds = new ScreenBounds(ScreenWidth, ScreenHeight);

            // create our spritebatch
            this.spriteBatch = new SpriteBatch(this.graphics.GraphicsDevice);

            // create the renderTarget
            this.finalTargets[0] = new RenderTarget2D(this.GraphicsDevice, ScreenWidth, ScreenHeight);
            this.finalTargets[1] = new RenderTarget2D(this.GraphicsDevice, ScreenWidth, ScreenHeight);
            this.screenTarget = new RenderTarget2D(this.GraphicsDevice, ScreenWidth, ScreenHeight);
            var bbW = this.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth;
            var bbH = this.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight;
            var scaledWidth = bbW;
            // 1.77777777 is 1280/720. For a 1920x1200 buffer the height is 1920/1.7778+0.5, which
            // truncates to 1080, leaving 60-pixel bars at top and bottom; for 2560x1080 the height
            // of 1440 is too tall, so it becomes 1080, the width becomes 1920, and 320-pixel bars
            // sit at each side.
            var scaledHeight = (int)((scaledWidth / 1.77777777f) + 0.5f);
            if (scaledHeight > bbH)
            {
                scaledHeight = bbH;
                scaledWidth = (int)((scaledHeight * 1.77777777f) + 0.5f);
            }

            this.actualDrawingRecatngle = new Rectangle((bbW / 2) - (scaledWidth / 2), (bbH / 2) - (scaledHeight / 2), scaledWidth, scaledHeight);

            // add the screens
            var resourceFactory = new Resources.ResourcePoolFactory(this.Services, this.screenBounds);
            this.resourcePools = resourceFactory.CreateResourcePools("Data.pak");
            // Fills screens, the screen-to-pool lookup and the loading screen number through out
            // parameters; all three must be set before the first TransitionOn.
            var firstScreen = this.sandwichGame.FrameworkCreateScreens(this, resourceFactory, this.resourcePools, out this.screens, out this.resourcePoolLookup, out this.loadingScreenNumber);

            // load the persistent resource pool
            while (!this.resourcePools[0].Load(this.GraphicsDevice))
            {
            }

            GC.Collect();

            // find the intial resource pool to load and load it.
            this.currentResourcePool = this.resourcePoolLookup[firstScreen];
            // Load is repeated until it reports completion, blocking start-up; during play Update
            // makes the same call once per frame while the loading screen is up.
            while (!this.resourcePools[this.currentResourcePool].Load(this.GraphicsDevice))
            {
            }

            this.AllocateXnaMemory();

            // go to the first screen.
            this.TransitionOn(firstScreen);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // ResetElapsedTime keeps the long start-up load from counting as elapsed time on the
            // first frame.
            this.ResetElapsedTime();
        }

        protected override void Update(GameTime gameTime)
        {
            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Screen.ScreenGameTime = gameTime;
            // Runs on the frame after the outgoing screen left and only the loading screen
            // remains: the old pool is unloaded and currentResourcePool moves to the waiting
            // screen's pool, before the branch below starts loading it.
            if (this.screenRemoved && this.loading && this.screensActive.Count == 1)
            {
                //// due to the order changing in this frame, we need to unload the resource pool when the next screen is added and the last one removed *before* it gets a chance to run update on the next resource pool.
                this.resourcePools[this.currentResourcePool].Unload();
                this.currentResourcePool = this.resourcePoolLookup[this.screenNumberWaitingToBeAdded];
            }

            this.screenRemoved = false;

            // update the input.
            Screen.ScreenInput.Update(elapsedTime);

            // check if we have to exit the game.
            if (this.screensActive.IsEmpty)
            {
                this.Exit();
            }

            // && binds tighter than ||, so this runs while loading with only the loading screen
            // active, or at any point once loading has finished.
            if (this.loading && this.screensActive.Count == 1 || this.loadingFinished)
            {
                if (this.loadingFinished)
                {
                    // The loading screen decides when to hand over; once AfterLoadUpdate returns
                    // true, the waiting screen goes straight in because its pool now matches
                    // currentResourcePool.
                    if (((LoadingScreen)this.screens[this.loadingScreenNumber]).AfterLoadUpdate(elapsedTime))
                    {
                        this.loading = false;
                        this.loadingFinished = false;
                        this.TransitionOff(this.loadingScreenNumber);
                        this.TransitionOn(this.screenNumberWaitingToBeAdded);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        this.ResetElapsedTime();
                    }
                }
                else
                {
                    // One loading step per frame, so the loading screen keeps updating and drawing
                    // between steps.
                    if (this.resourcePools[this.currentResourcePool].Load(this.GraphicsDevice))
                    {
                        this.loadingFinished = true;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        this.ResetElapsedTime();
                    }
                }
            }

            // we need to copy the screens on to a duplicate list to allow screens to register themselves to the active list if they get created during the update.
            this.screensActive.CopyTo(this.screensToUpdate);
            var consumeInput = true;

            // The last-added screens come first, and each FrameworkHandleInput result decides
            // whether the screens below still get input; every screen is updated regardless, and
            // no screen handles input while the platform menu is visible.
            foreach (var screen in this.screensToUpdate.ReverseIterator)
            {
                if (!SandwichGame.Platform.MenuVisible)
                {
                    if (consumeInput)
                    {
                        consumeInput = screen.FrameworkHandleInput();
                    }
                }

                screen.FrameworkUpdate(elapsedTime, this);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Runs before the first screen: clears both final targets, draws 256 black copies of one
        /// target at depths 0 to 255/256 with back-to-front sorting, presents, reads gamepad four's
        /// state and sets the master sound volume to full.
        /// </summary>
        private void AllocateXnaMemory()
        {
            this.GraphicsDevice.SetRenderTarget(this.finalTargets[0]);
            this.GraphicsDevice.Clear(Color.Black);
            this.GraphicsDevice.SetRenderTarget(this.finalTargets[1]);
            this.GraphicsDevice.Clear(Color.Black);
            this.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            for (var i = 0; i < 256; i++)
            {
                this.spriteBatch.Draw(this.finalTargets[0], this.GraphicsDevice.Viewport.Bounds, null, Color.Black, 0.0f, Vector2.Zero, SpriteEffects.None, i / 256.0f);
            }

            this.spriteBatch.End();
            this.GraphicsDevice.SetRenderTarget(null);
            this.GraphicsDevice.Clear(Color.Black);
            this.GraphicsDevice.Present();
            GamePad.GetState(PlayerIndex.Four);
            SoundEffect.MasterVolume = 1.0f;
        }
    }
}
