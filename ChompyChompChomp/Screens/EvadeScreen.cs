#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Worlds.Evade;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.Pc;

#endregion Using Statements

namespace LorlaZa.ChompyChompChomp.Screens
{
    /// <summary>
    /// An instance of a game of Evade. You play the game in here.
    /// </summary>
    class EvadeScreen : Screen
    {
        /// <summary>
        /// Whether or not the game is running. This is different to the screen being active, because when the game pauses, it counts as removing focus, so the screen untransitions. When we come back, the screen transitions to its active state, and we refocus without starting the game up again, by checking the value of this variable.
        /// </summary>
        private bool gameRunning;

        /// <summary>
        /// The transition to use when starting up the game.
        /// </summary>
        private readonly ScreenTransition countdown;

        /// <summary>
        /// The transition to use when the game has been won or lost.
        /// </summary>
        private readonly ScreenTransition gameOver;

        /// <summary>
        /// The transition to use when pausing the game.
        /// </summary>
        private readonly ScreenTransition pause;

        /// <summary>
        /// The resource pool to use.
        /// </summary>
        private readonly ResourcePool resourcePool;

        /// <summary>
        /// The settings to use.
        /// </summary>
        private readonly ChompyChompChompSettings settings;

        /// <summary>
        /// The game world.
        /// </summary>
        private EvadeWorld world;

        internal EvadeScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition countdown, ScreenTransition pause, ScreenTransition gameOver)
        {
            this.resourcePool = resourcePool;
            this.settings = settings;
            this.countdown = countdown;
            this.pause = pause;
            this.gameOver = gameOver;
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            world.DrawClient(spriteBatch);
        }

        protected override void HandleInput()
        {
            // HandleInput runs only while the screen is active, so returning from the countdown or
            // pause lands here and resumes the world exactly once.
            if (!gameRunning)
            {
                world.Resume();
                gameRunning = true;
            }
            if (settings.ControllingPlayer.ButtonPressed(Buttons.Start))
            {
                // The flag is cleared before pausing so the world resumes on the next return.
                gameRunning = false;
                world.Pause();
                pause.Transition();
            }
        }

        protected override void Initialise()
        {
            //Just create the game world.
            ((KeyboardMenuGamePad) ScreenInput.GetDevice(Player.PlayerOne)).MenuMode = false;
            // Each entry builds a fresh world, so a new game starts every time. The world stays
            // frozen until the countdown hands control back.
            world = new EvadeWorld(resourcePool, settings);
            countdown.Transition();
        }

        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// Unlike HandleInput(), this method is called regardless of whether the screen is active, hidden, or in the middle of a transition.
        /// </summary>
        /// <param name="elapsedTime">The time that has elapsed since the last update.</param>
        protected override void Update(float elapsedTime)
        {
            if (gameRunning)
            {
                // While the world reports it is still running, the server update runs before the
                // client update each frame.
                if (world.StillRunning())
                {
                    world.UpdateServer(GameTime);
                    world.UpdateClient(GameTime);
                }
                else
                {
                    // When the game ends, all four pads stop vibrating, since vibration set during
                    // play otherwise continues. Player one's menu mode is restored, and the world
                    // is paused before moving to game over.
                    gameRunning = false;
                    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                    GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
                    GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
                    GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);
                    ((KeyboardMenuGamePad) ScreenInput.GetDevice(Player.PlayerOne)).MenuMode = true;
                    world.Pause();
                    gameOver.Transition();
                }
            }
            else
            {
                //This means the game is frozen, but we still need corrections and certain effects, etc.
                world.PausedUpdate(GameTime);
            }
        }
    }
}
