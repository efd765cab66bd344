/*
 * Runs the single-player character select, where one centred slot is claimed by whichever input
 * device presses A. HandleInput checks input in a fixed order. Back comes first and may leave
 * through the back transition and return early. Join comes next. Start then copies the joined
 * slot's device into player settings and moves to the game. Last, the joined device's horizontal
 * axis is fed to the slot's rotation. Update counts idle time in demo mode and fires the demo
 * transition once the configured timeout is reached; the handled button presses reset that count.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.Pc;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using XnaButtons = Microsoft.Xna.Framework.Input.Buttons;

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class ArcadeSinglePlayerSelectScreen : Screen
    {
        #region Fields

        /// <summary>
        /// Ids returned by sound.Add, passed back to sound.Play.
        /// </summary>
        private readonly int advanceSound;

        private readonly SpriteSheetAnimationComponent animation;

        private readonly ScreenTransition back;

        private readonly BlobbideeBadge blobbideeBadge;

        private readonly int characterJoinSound;

        /// <summary>
        /// Fired from Update once demoTimeout reaches the settings' demo timeout while demo mode is
        /// on.
        /// </summary>
        private readonly ScreenTransition demo;

        /// <summary>
        /// Input hints: arrows on the right, WASD on the left, thumbstick in the centre; shown only
        /// while the slot is not ready to start.
        /// </summary>
        private readonly ButtonHint gamepad;

        private readonly Graphics2DComponent graphics;
        private readonly ButtonHint keyboardOne;
        private readonly ButtonHint keyboardTwo;
        /// <summary>
        /// Holds one slot, but the join, back and start code loops over the whole array and picks
        /// slots through NextId.
        /// </summary>
        private readonly PlayerSelectMenuItem[] menuItems;

        private readonly int retreatSound;

        private readonly ChompyChompChompSettings settings;

        private readonly SoundComponent sound;

        /// <summary>
        /// Id from the button factory, kept so the Start hint can be shown or hidden as the slot's
        /// state changes.
        /// </summary>
        private readonly int startButton;

        private readonly ScreenTransition startGame;

        private readonly TextComponent text;

        private readonly XBoxButtonFactory xboxButtonFactory;

        /// <summary>
        /// Seconds without a handled press; it stops counting once it reaches the timeout, so the
        /// demo transition fires once until something resets it.
        /// </summary>
        private float demoTimeout;

        #endregion

        internal ArcadeSinglePlayerSelectScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition startGame, ScreenTransition back, ScreenTransition demo)
        {
            this.demo = demo;
            this.settings = settings;
            this.startGame = startGame;
            this.back = back;

            this.graphics = new Graphics2DComponent(resourcePool);
            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            this.text = new TextComponent(resourcePool);
            this.animation = new SpriteSheetAnimationComponent(this.graphics);

            this.advanceSound = this.sound.Add(@"Audio/Advance");
            this.retreatSound = this.sound.Add(@"Audio/Retreat");
            this.characterJoinSound = this.sound.Add(@"Audio/CharSelect", 8);

            this.text.Add(@"Fonts/MenuFontDark", @"Single Player", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.15f));

            this.graphics.Add(@"Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

            this.xboxButtonFactory = new XBoxButtonFactory(this.graphics, this.text);

            // Sixteen rotation frames at 22.5 degree steps; invariant culture keeps '.' as the
            // decimal point before it becomes '_', so x = 1 gives "22_5" and x = 4 gives "90".
            var playerTextures = new string[16];

            for (var x = 0; x < playerTextures.Length; x++)
            {
                playerTextures[x] = @"Textures/Players/MenuPlayer/" + (22.5f * x).ToString(CultureInfo.InvariantCulture).Replace('.', '_');
            }

            this.menuItems = new[]
                             {
                                 new PlayerSelectMenuItem(this.graphics,
                                                          this.animation,
                                                          this.settings,
                                                          this.text,
                                                          this.xboxButtonFactory,
                                                          new Vector2(resourcePool.ScreenBounds.Width * 0.5f,
                                                                      resourcePool.ScreenBounds.Height * 0.5f),
                                                          0,
                                                          @"Textures/ChompyBox",
                                                          @"Textures/ChompyBoxPlayerOne",
                                                          @"Textures/Players/MenuCompyChompy_Red",
                                                          @"Textures/Players/MenuCompyWake_Red",
                                                          @"Textures/Players/MenuCompySleep_RedBlue",
                                                          playerTextures,
                                                          this.settings.PlayerSettings[0].HumanPlayerName,
                                                          string.Empty)
                             };

            // Slots are initialised here and again by Initialise each time the screen is entered.
            foreach (var menuItem in this.menuItems)
            {
                menuItem.Initialise();
            }

            this.xboxButtonFactory.Create(@"Textures/XBoxButtons", this.settings.ShowGamePadButtons, XnaButtons.B, new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f), @"Fonts/MenuFontDark", @"Back");
            // The Back hint's id is not stored, so it keeps its created visibility, while the
            // Start hint is toggled through startButton.
            this.startButton = this.xboxButtonFactory.Create(@"Textures/XBoxButtons", this.settings.ShowGamePadButtons, XnaButtons.Start, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.75f), new Vector2(0.5f), @"Fonts/MenuFontDark", @"Start");

            this.keyboardOne = new ButtonHint(this.graphics, this.text, new Vector2(resourcePool.ScreenBounds.Width * 0.75f, resourcePool.ScreenBounds.Height * 0.75f), new Rectangle(480, 160, 80, 80), @"Textures/Arrows");
            this.keyboardTwo = new ButtonHint(this.graphics, this.text, new Vector2(resourcePool.ScreenBounds.Width * 0.25f, resourcePool.ScreenBounds.Height * 0.75f), new Rectangle(640, 160, 80, 80), @"Textures/wasd");
            this.gamepad = new ButtonHint(this.graphics, this.text, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.75f), new Rectangle(80, 0, 80, 80), @"Textures/Thumbstick");

            this.blobbideeBadge = new BlobbideeBadge(this.settings, resourcePool, this.graphics, this.text);
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            this.graphics.Draw(spriteBatch);
            this.text.Draw(spriteBatch);

            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // When any slot is ready, a back press only unreadies and removes the slot owned by
            // the pressing device. The screen leaves only when no slot was ready, or when the
            // press came from a KeyboardMenuGamePad.
            if (Input.ButtonPressed(XnaButtons.B, XnaButtons.Back, out InputDevice device))
            {
                this.demoTimeout = 0.0f;

                var leaving = true;

                foreach (var menuItem in this.menuItems)
                {
                    if (menuItem.Ready)
                    {
                        leaving = false;

                        if (menuItem.InputDevice == device)
                        {
                            this.sound.Play(this.retreatSound);

                            menuItem.Ready = false;
                            menuItem.Leave();
                        }
                    }
                }

                // Before leaving, every remaining ready slot is unreadied and removed, so a
                // keyboard back press clears all slots and then transitions.
                if (device is KeyboardMenuGamePad || leaving)
                {
                    foreach (var menuItem in this.menuItems)
                    {
                        if (menuItem.Ready)
                        {
                            menuItem.Ready = false;
                            menuItem.Leave();
                        }
                    }

                    this.sound.Play(this.retreatSound);
                    this.back.Transition();

                    return;
                }
            }

            // A device that already owns a slot is ignored. Any other device takes the first free
            // slot and is marked ready at once. With one slot, later devices get -1 and nothing
            // happens.
            if (Input.ButtonPressed(XnaButtons.A, out InputDevice joiningDevice))
            {
                this.demoTimeout = 0.0f;

                var id = -1;
                var joining = true;

                foreach (var menuItem in this.menuItems)
                {
                    if (menuItem.InputDevice == joiningDevice)
                    {
                        joining = false;
                    }
                }

                if (joining)
                {
                    id = this.NextId();

                    if (id != -1)
                    {
                        this.sound.Play(this.characterJoinSound);

                        this.menuItems[id].Join(joiningDevice);
                        this.menuItems[id].Ready = true;
                    }
                }
            }

            // Start is offered only when slot 0 is both joined and ready; the keyboard and gamepad
            // hints are hidden meanwhile.
            if (this.menuItems[0].Joined && this.menuItems[0].Ready)
            {
                this.xboxButtonFactory.SetVisible(this.startButton, true);
                this.keyboardOne.Visible = false;
                this.keyboardTwo.Visible = false;
                this.gamepad.Visible = false;

                // Only the controlling player's Start press counts, whichever device joined the
                // slot.
                if (this.settings.ControllingPlayer.ButtonPressed(XnaButtons.Start))
                {
                    this.demoTimeout = 0.0f;
                    // NumberOfPlayers is recounted from zero, and each joined slot's device goes
                    // into PlayerSettings at the same index.
                    this.settings.NumberOfPlayers = 0;

                    for (var x = 0; x < this.menuItems.Length; x++)
                    {
                        if (this.menuItems[x].Joined)
                        {
                            this.settings.PlayerSettings[x].Initialise(null, this.menuItems[x].InputDevice);
                            this.settings.NumberOfPlayers++;
                        }
                    }

                    this.settings.MusicPlaying = false;
                    this.sound.Play(this.advanceSound);
                    this.startGame.Transition();
                }
            }
            else
            {
                this.xboxButtonFactory.SetVisible(this.startButton, false);
                this.keyboardOne.Visible = true;
                this.keyboardTwo.Visible = true;
                // The thumbstick hint appears only when more than three input devices are present.
                this.gamepad.Visible = Screen.ScreenInput.NumberOfDevices > 3;
            }

            foreach (var menuItem in this.menuItems)
            {
                // Rotation is driven only while the slot has a device to read the axis from.
                if (menuItem.Joined && menuItem.InputDevice != null)
                {
                    menuItem.RotationDelta = menuItem.InputDevice.AxisX;
                }
            }
        }

        protected override void Initialise()
        {
            this.demoTimeout = 0.0f;
            this.settings.MusicResourceLoader.SelectedResourcePool = 6;

            foreach (var menuItem in this.menuItems)
            {
                menuItem.Initialise();
            }

            this.keyboardOne.Visible = true;
            this.keyboardTwo.Visible = true;
            this.gamepad.Visible = Screen.ScreenInput.NumberOfDevices > 3;
        }

        protected override void Update(float elapsedTime)
        {
            this.blobbideeBadge.Update();

            // Counting stops once the timeout is reached, so the transition is not requested again
            // on later frames.
            if (this.settings.DemoMode && this.demoTimeout < this.settings.DemoTimeout)
            {
                this.demoTimeout += elapsedTime;

                if (this.demoTimeout >= this.settings.DemoTimeout)
                {
                    this.demo.Transition();
                }
            }

            this.animation.Update(elapsedTime);

            // Slots are updated after the shared animation component has advanced.
            foreach (var menuItem in this.menuItems)
            {
                menuItem.Update(elapsedTime);
            }
        }

        /// <summary>
        /// Returns the index of the first slot not yet joined, or -1 when every slot is taken; the
        /// join code checks for -1 before indexing.
        /// </summary>
        private int NextId()
        {
            for (int x = 0, limit = this.menuItems.Length; x < limit; x++)
            {
                if (!this.menuItems[x].Joined)
                {
                    return x;
                }
            }

            return -1;
        }
    }
}
