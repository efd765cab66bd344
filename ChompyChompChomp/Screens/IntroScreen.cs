/*
 * Shows a splash video once, starting half a second after the screen begins, and moves on to the
 * next screen when the video ends or when A or Start is pressed. The VideoPlayer and a manifest
 * content manager are created in the constructor and disposed on leaving, so Draw and Update do
 * nothing afterwards. Draw pauses playback while the platform menu is visible and resumes it when
 * the menu closes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
    {
    sealed class IntroScreen : Screen
        {
        private readonly ContentManager contentManager;
        private readonly ScreenTransition next;
        private readonly VideoPlayer player;
        private readonly Rectangle screenRectangle;
        private readonly ChompyChompChompSettings settings;
        private readonly Video video;
        /// <summary>
        /// True until the start delay has passed and Play has been called.
        /// </summary>
        private bool notStarted;
        private float timeTillStart;

        internal IntroScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition next)
            {
            this.settings = settings;
            this.next = next;
            screenRectangle = resourcePool.ScreenBounds.ScreenRectangle;
            // The screen owns this content manager and disposes it together with the player when
            // leaving.
            contentManager = resourcePool.CreateManifestContentManager();
            player = new VideoPlayer();
            video = contentManager.Load<Video>("LorlaZa.UtopianSplashScreen.xnb");
            }

        protected override void Draw(SpriteBatch spriteBatch)
            {
            if (!player.IsDisposed)
                {
                // Pause when we pause
                if (SandwichGame.Platform.MenuVisible)
                    player.Pause();
                else if (player.State == MediaState.Paused)
                    player.Resume();

                if (player.State != MediaState.Stopped)
                    {
                    Texture2D currentFrame = player.GetTexture();

                    if (currentFrame != null)
                        {
                        spriteBatch.Begin();
                        // Draw the current video frame filling the screen.
                        spriteBatch.Draw(currentFrame, screenRectangle, Color.White);
                        spriteBatch.End();
                        }
                    }
                }
            }

        protected override void Initialise()
            {
            settings.GameStarted = true;

            notStarted = true;
            timeTillStart = 0.0f;
            }

        protected override void Update(float elapsedTime)
            {
            if (notStarted)
                {
                timeTillStart += elapsedTime;
                // Playback starts on the first update after more than 0.5 seconds have
                // accumulated; at 60 updates per second, with elapsedTime about 0.0167, that is
                // around the 31st update.
                if (timeTillStart > 0.5f)
                    {
                    player.Play(video);
                    notStarted = false;
                    }
                }
            else if (!player.IsDisposed)
                {
                // A stopped state here means the clip has finished, because Play was already
                // called on an earlier update.
                if (Input.ButtonPressed(Buttons.A, Buttons.Start) || player.State == MediaState.Stopped)
                    {
                    // The transition is requested before disposal, and the disposed player then
                    // keeps Draw and Update from using it.
                    next.Transition();
                    player.Dispose();
                    contentManager.Dispose();
                    }
                }
            }
        }
    }
