/*
 * Base for game screens, driven by a transition state machine. A screen fades in during
 * TransitionOn, becomes Active, and during TransitionOff counts back down to zero, where it asks
 * the game to remove it. FrameworkUpdate advances a progress value between 0 and 1 over the
 * configured seconds, and FrameworkTransitionUpdate turns it into a tint. While a screen is not
 * Active, FrameworkDraw renders it to its own target and composites it over a backdrop with that
 * tint. Input and game time are static and shared by every screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Game;

namespace LorlaZa.SandwichFramework
{
    public abstract class Screen
    {
        internal static readonly Input ScreenInput = new Input();

        /// <summary>
        /// Shared by all screens; the GameTime property returns whatever was last assigned here.
        /// </summary>
        internal static GameTime ScreenGameTime;

        private readonly Single transitionOffTime;
        private readonly Single transitionOnTime;

        private Single frameworkTransitionProgress;
        private GameScreenState state;
        private Color transitionColour;

        /// <summary>
        /// Fades in and out over 0.25 seconds by default.
        /// </summary>
        protected Screen()
            : this(TimeSpan.FromSeconds(0.25), TimeSpan.FromSeconds(0.25))
        {
        }

        protected Screen(TimeSpan transitionOnTime, TimeSpan transitionOffTime)
        {
            this.transitionOnTime = (Single) transitionOnTime.TotalSeconds;
            this.transitionOffTime = (Single) transitionOffTime.TotalSeconds;
        }

        protected GameTime GameTime
        {
            get { return Screen.ScreenGameTime; }
        }

        protected Input Input
        {
            get { return Screen.ScreenInput; }
        }

        internal void FrameworkDraw(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice, Color clearColour,
            RenderTarget2D screenTarget, RenderTarget2D imageSoFar, RenderTarget2D finalTarget, Rectangle screenBounds)
        {
            // An active screen draws straight to the current target; otherwise it is composited
            // through TransitionDraw.
            if (this.state == GameScreenState.Active)
            {
                graphicsDevice.Clear(clearColour);
                this.Draw(spriteBatch);
            }
            else
            {
                // imageSoFar is cleared to clearColour here, then used as the backdrop in
                // TransitionDraw.
                graphicsDevice.SetRenderTarget(imageSoFar);
                graphicsDevice.Clear(clearColour);
                this.TransitionDraw(spriteBatch, graphicsDevice, screenTarget, imageSoFar, finalTarget, screenBounds);
            }
        }

        internal Boolean FrameworkHandleInput()
        {
            // Returns true, without calling HandleInput, only while the screen is transitioning
            // off.
            if (this.state != GameScreenState.TransitionOff)
            {
                this.HandleInput();
                return false;
            }
            return true;
        }

        internal void FrameworkInitialise()
        {
            this.Initialise();
        }

        internal void FrameworkTransitionUpdate()
        {
            // Progress is scaled to a byte and copied into all four channels; 0.5 gives 128, or
            // 0x80808080, which is white at that alpha and fades the screen by the same amount.
            UInt32 colour = (UInt32) Math.Round(this.frameworkTransitionProgress*255);
            this.transitionColour.PackedValue = (colour | colour << 8 | colour << 16 | colour << 24);
            this.TransitionUpdate(this.state, this.frameworkTransitionProgress);
        }

        internal void FrameworkUpdate(Single elapsedTime, XnaGame game)
        {
            if (this.state == GameScreenState.Active)
            {
                this.Update(elapsedTime);
                return;
            }
            if (this.state == GameScreenState.TransitionOn)
            {
                // A zero duration finishes in one update. With 0.25 seconds and 1/60-second frames
                // it takes about 15 updates.
                this.frameworkTransitionProgress += this.transitionOnTime == 0
                    ? 1
                    : elapsedTime/this.transitionOnTime;
                if (this.frameworkTransitionProgress >= 1)
                {
                    this.frameworkTransitionProgress = 1;
                    // Update still runs in the frame in which the screen becomes active.
                    this.state = GameScreenState.Active;
                }
                FrameworkTransitionUpdate();
                this.Update(elapsedTime);
            }
            else if (this.state == GameScreenState.TransitionOff)
            {
                this.frameworkTransitionProgress -= this.transitionOffTime == 0
                    ? 1
                    : elapsedTime/this.transitionOffTime;
                if (this.frameworkTransitionProgress <= 0)
                {
                    this.frameworkTransitionProgress = 0;
                    // Update still runs after RemoveScreen in this same call.
                    game.RemoveScreen(this);
                }
                FrameworkTransitionUpdate();
                this.Update(elapsedTime);
            }
        }

        internal void TransitionDraw(SpriteBatch spriteBatch, GraphicsDevice graphicsDevice,
            RenderTarget2D screenTarget, RenderTarget2D imageSoFar, RenderTarget2D finalTarget, Rectangle screenBounds)
        {
            // The screen is drawn on transparent into its own target, then placed on finalTarget:
            // first the backdrop, then the screen tinted with transitionColour.
            graphicsDevice.SetRenderTarget(screenTarget);
            graphicsDevice.Clear(Color.Transparent);
            this.Draw(spriteBatch);
            graphicsDevice.SetRenderTarget(finalTarget);
            spriteBatch.Begin();
            spriteBatch.Draw(imageSoFar, screenBounds, Color.White);
            spriteBatch.Draw(screenTarget, screenBounds, this.transitionColour);
            spriteBatch.End();
        }

        internal void TransitionOff()
        {
            this.state = GameScreenState.TransitionOff;
        }

        /// <summary>
        /// Initialise runs on every transition on. Progress is not reset, so the fade continues
        /// from its current value.
        /// </summary>
        internal void TransitionOn()
        {
            this.state = GameScreenState.TransitionOn;
            this.Initialise();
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

        /// <summary>
        /// Called during transitions with the current state and progress.
        /// </summary>
        protected virtual void TransitionUpdate(GameScreenState gameScreenState, Single transitionProgress)
        {
        }

        protected virtual void Update(Single elapsedTime)
        {
        }
    }
}
