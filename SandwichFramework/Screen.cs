/*
 * Base class for screens that fade on and off. A screen moves from TransitionOn to Active to
 * TransitionOff, and at the end of TransitionOff the game removes it. frameworkTransitionProgress
 * runs from 0 to 1 while fading on and back to 0 while fading off. Each step rebuilds
 * transitionColour from the progress value. While the screen is not Active, TransitionDraw draws
 * it into a render target and blends it, tinted by that colour, over the image drawn so far. All
 * screens share one static input manager and one static game time.
 */
using System;

using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.InternalGame;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorlaZa.SandwichFramework
{
    internal abstract class Screen
    {
        /// <summary>
        /// One input manager, created once, is shared by every screen.
        /// </summary>
        public static readonly InputManager ScreenInput = new PcInput();
        /// <summary>
        /// Static and set from outside; every screen's GameTime property returns this value.
        /// </summary>
        internal static GameTime ScreenGameTime;

        private readonly float transitionOffTime;
        private readonly float transitionOnTime;

        private float frameworkTransitionProgress; // progresses from 1.0 to 0.0 as the screen transitions off
        private GameScreenState state;
        private Color transitionColour;

        /// <summary>
        /// By default a screen fades on over 0.25 seconds and off over 0.25 seconds.
        /// </summary>
        protected Screen() : this(TimeSpan.FromSeconds(0.25), TimeSpan.FromSeconds(0.25))
        {
        }

        protected Screen(TimeSpan transitionOnTime, TimeSpan transitionOffTime)
        {
            this.transitionOnTime = (float)transitionOnTime.TotalSeconds;
            this.transitionOffTime = (float)transitionOffTime.TotalSeconds;
        }

        protected GameTime GameTime
        {
            get
            {
                return ScreenGameTime;
            }
        }

        protected InputManager Input
        {
            get
            {
                return ScreenInput;
            }
        }

        internal void FrameworkDraw(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice, Color clearColour,  
                                    RenderTarget2D screenTarget, RenderTarget2D imageSoFar, RenderTarget2D finalTarget, Rectangle screenBounds)
        {
            // An Active screen draws straight to the current target. Any other state builds its
            // image in off-screen targets.
            if (state == GameScreenState.Active)
            {
                graphicsDevice.Clear(clearColour);
                Draw(spriteBatch);
            }
            else
            {
                graphicsDevice.SetRenderTarget(imageSoFar);
                graphicsDevice.Clear(clearColour);

                TransitionDraw(spriteBatch, graphicsDevice, screenTarget, imageSoFar, finalTarget, screenBounds);
            }
        }

        internal bool FrameworkHandleInput()
        {
            // Returns true only while fading off, so callers can tell the input was held back.
            if (state != GameScreenState.TransitionOff)
            {
                HandleInput();
                return false;
            }

            // makes input unavailable by other screens while transitioning off
            return true;
        }

        internal void FrameworkInitialise()
        {
            Initialise();
        }

        internal void FrameworkTransitionUpdate()
        {
            // All four bytes get the same value. For example, progress 0.5 gives Math.Round(127.5)
            // = 128, so the packed colour is 0x80808080; progress 1 gives 0xFFFFFFFF, which is
            // opaque white.
            var transitionAlpha = (uint)Math.Round(frameworkTransitionProgress * 0xFF);

            transitionColour.PackedValue =
                (transitionAlpha) |
                (transitionAlpha << 8) |
                (transitionAlpha << 16) |
                (transitionAlpha << 24);

            TransitionUpdate(state, frameworkTransitionProgress);
        }

        internal void FrameworkUpdate(float elapsedTime, XnaGame game)
        {
            if (state == GameScreenState.Active)
            {
                Update(elapsedTime);
                return;
            }

            // ReSharper disable CompareOfFloatsByEqualityOperator
            if (state == GameScreenState.TransitionOn)
            {
                // Example: with a 0.25 s fade and 1/60 s frames, progress rises by about 0.067
                // each frame and reaches 1 after about 15 frames. A zero fade time finishes in one
                // update and avoids dividing by zero.
                frameworkTransitionProgress += transitionOnTime == 0 ? 1 : elapsedTime / transitionOnTime;

                if (frameworkTransitionProgress >= 1)
                {
                    // Clamped so an overshoot does not carry into the colour.
                    frameworkTransitionProgress = 1;

                    state = GameScreenState.Active;
                }

                // Update still runs during a fade, so the screen keeps animating while it fades.
                FrameworkTransitionUpdate();
                Update(elapsedTime);
                return;
            }

            if (state == GameScreenState.TransitionOff)
            {
                frameworkTransitionProgress -= transitionOffTime == 0 ? 1 : elapsedTime / transitionOffTime;

                if (frameworkTransitionProgress <= 0)
                {
                    frameworkTransitionProgress = 0;
                    // Removal is requested here, but this call still runs the transition update
                    // and Update once more.
                    game.RemoveScreen(this);
                }

                FrameworkTransitionUpdate();
                Update(elapsedTime);
                return;
            }
            // ReSharper restore CompareOfFloatsByEqualityOperator
        }

        internal void TransitionDraw(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice, 
                                     RenderTarget2D screenTarget, RenderTarget2D imageSoFar, RenderTarget2D finalTarget, Rectangle screenBounds)
        {
            // first draw this screen as it actually appears onto the screen target
            graphicsDevice.SetRenderTarget(screenTarget);
            // Cleared to transparent so only this screen's own pixels are tinted and blended in
            // the final pass.
            graphicsDevice.Clear(Color.Transparent);
            Draw(spriteBatch);

            graphicsDevice.SetRenderTarget(finalTarget);

            spriteBatch.Begin();
            // The image built so far goes down untinted, then this screen is drawn over it scaled
            // by transitionColour.
            spriteBatch.Draw(imageSoFar, screenBounds, Color.White);
            spriteBatch.Draw(screenTarget, screenBounds, transitionColour);
            spriteBatch.End();
        }

        internal void TransitionOff()
        {
            state = GameScreenState.TransitionOff;
        }

        internal void TransitionOn()
        {
            state = GameScreenState.TransitionOn;
            // Initialise runs each time the screen starts fading on, and FrameworkInitialise can
            // also call it.
            Initialise();
        }

        protected virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        protected virtual void HandleInput()
        {
        }

        protected virtual void Initialise()
        {
        }

        protected virtual void TransitionUpdate(GameScreenState gameScreenState, float transitionProgress)
        {
        }

        protected virtual void Update(float elapsedTime)
        {
        }
    }
}
