/*
 * Runs the two-player co-op join screen, where two player boxes sit side by side. Each input
 * device that presses A claims the lowest free box and is marked ready at once. HandleInput acts
 * on these presses: B or Back drops the pressing player out, or leaves the screen when nobody is
 * ready or the press came from the menu keyboard device. Start from the controlling player
 * launches the game once both boxes are joined and ready. Update advances the animations and an
 * idle timer that the handled presses reset, and jumps to the demo screen when that timer runs
 * out.
 */
namespace LorlaZa.ChompyChompChomp.Screens
{
    using System.Globalization;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using LorlaZa.ChompyChompChomp.MenuItems;
    using LorlaZa.ChompyChompChomp.Settings;
    using LorlaZa.SandwichComponents.Entities;
    using LorlaZa.SandwichComponents.Graphics2D;
    using LorlaZa.SandwichComponents.Sound;
    using LorlaZa.SandwichComponents.SpriteSheetAnimation;
    using LorlaZa.SandwichComponents.Text;
    using LorlaZa.SandwichFramework;
    using LorlaZa.SandwichFramework.Input;
    using LorlaZa.SandwichFramework.Input.Pc;
    using LorlaZa.SandwichFramework.Resources;

    internal sealed class ArcadeCoOpSelectScreen : Screen
    {
        /// <summary>
        /// Ids returned by SoundComponent.Add; they index that component's data and are passed back
        /// to its Play.
        /// </summary>
        private readonly int advanceSound;
        private readonly SpriteSheetAnimationComponent animation;
        private readonly ScreenTransition back;
        private readonly int characterJoinSound;
        private readonly ScreenTransition demo;
        private readonly Graphics2DComponent graphics;
        private readonly PlayerSelectMenuItem[] menuItems;
        private readonly int retreatSound;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly ScreenTransition startGame;
        private readonly TextComponent text;
        private readonly XBoxButtonFactory xboxButtonFactory;
        /// <summary>
        /// Handle returned by the button factory for the Start hint, later given to SetVisible so
        /// Start shows only while both players are ready.
        /// </summary>
        private readonly int startButton;
        /// <summary>
        /// Seconds since the last handled A, B or Start press, compared against
        /// settings.DemoTimeout in Update.
        /// </summary>
        private float demoTimeout;
        private BlobbideeBadge blobbideeBadge;
        private ButtonHint keyboardOne;
        private ButtonHint keyboardTwo;
        private ButtonHint gamepad;

        internal ArcadeCoOpSelectScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition startGame, ScreenTransition back, ScreenTransition demo)
        {
            this.demo = demo;
            this.settings = settings;
            this.startGame = startGame;
            this.back = back;
            this.graphics = new Graphics2DComponent(resourcePool);
            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            this.text = new TextComponent(resourcePool);
            this.animation = new SpriteSheetAnimationComponent(this.graphics);
            this.advanceSound = this.sound.Add("Audio/Advance");
            this.retreatSound = this.sound.Add("Audio/Retreat");
            // The join sound gets eight instances, while Advance and Retreat get one each through
            // the single-argument Add.
            this.characterJoinSound = this.sound.Add("Audio/CharSelect", 8);
            this.text.Add("Fonts/MenuFontDark", "Co-op", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.15f));
            this.graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            this.xboxButtonFactory = new XBoxButtonFactory(this.graphics, this.text);

            // Sixteen image paths running from 0 to 337.5 in steps of 22.5, shared by both player
            // boxes.
            var sleepTextures = new string[16];
            for (var i = 0; i < sleepTextures.Length; i++)
            {
                // InvariantCulture fixes the decimal separator as '.', so Replace can turn it into
                // '_' under any locale: i = 1 gives 22.5 and a path ending in 22_5, while i = 0
                // gives 0 and i = 4 gives 90.
                sleepTextures[i] = "Textures/Players/MenuPlayer/" + (22.5f * i).ToString(CultureInfo.InvariantCulture).Replace('.', '_');
            }

            // Index 0 sits at 34% of the width and index 1 at 66%; the order matters because
            // NextId hands out the lowest free index and PlayerSettings is indexed the same way
            // when the game starts.
            this.menuItems = new[]
                                 {
                                     new PlayerSelectMenuItem(this.graphics, this.animation, this.settings, this.text, this.xboxButtonFactory, new Vector2(resourcePool.ScreenBounds.Width * 0.34f, resourcePool.ScreenBounds.Height * 0.5f), 0, "Textures/ChompyBox", "Textures/ChompyBoxPlayerOne", "Textures/Players/MenuCompyChompy_Red", "Textures/Players/MenuCompyWake_Red", "Textures/Players/MenuCompySleep_RedBlue", sleepTextures, this.settings.PlayerSettings[0].HumanPlayerName, string.Empty),
                                     new PlayerSelectMenuItem(this.graphics, this.animation, this.settings, this.text, this.xboxButtonFactory, new Vector2(resourcePool.ScreenBounds.Width * 0.66f, resourcePool.ScreenBounds.Height * 0.5f), 1, "Textures/ChompyBox", "Textures/ChompyBoxPlayerTwo", "Textures/Players/MenuCompyChompy_Blue", "Textures/Players/MenuCompyWake_Blue", "Textures/Players/MenuCompySleep_RedBlue", sleepTextures, this.settings.PlayerSettings[1].HumanPlayerName, string.Empty) 
                                  };
           foreach (var item in this.menuItems)
            {
                item.Initialise();
            }

            this.xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B, new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f), "Fonts/MenuFontDark", "Back");
            // The Start hint sits at the same centre position as the thumbstick hint below, and
            // HandleInput never shows the two at the same time.
            this.startButton = this.xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.Start, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.75f), new Vector2(0.5f), "Fonts/MenuFontDark", "Start");
            this.keyboardOne = new ButtonHint(this.graphics, this.text, new Vector2(resourcePool.ScreenBounds.Width * 0.75f, resourcePool.ScreenBounds.Height * 0.75f), new Rectangle(480, 160, 80, 80), "Textures/Arrows");
            this.keyboardTwo = new ButtonHint(this.graphics, this.text, new Vector2(resourcePool.ScreenBounds.Width * 0.25f, resourcePool.ScreenBounds.Height * 0.75f), new Rectangle(640, 160, 80, 80), "Textures/wasd");
            this.gamepad = new ButtonHint(this.graphics, this.text, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.75f), new Rectangle(80, 0, 80, 80), "Textures/Thumbstick");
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
            InputDevice device;
            // device receives whichever input device made the press, and is then compared with the
            // device bound to each box.
            if (Input.ButtonPressed(Buttons.B, Buttons.Back, out device))
            {
                this.demoTimeout = 0.0f;
                // noneReady reflects the boxes before anyone leaves on this press: if player one
                // is ready and presses B, player one drops out but noneReady stays false, so the
                // screen stays; a second B press then finds nobody ready and goes back.
                var noneReady = true;
                foreach (var item in this.menuItems)
                {
                    if (item.Ready)
                    {
                        noneReady = false;
                        if (item.InputDevice == device)
                        {
                            this.sound.Play(this.retreatSound);
                            item.Ready = false;
                            item.Leave();
                        }
                    }
                }

                // A press from KeyboardMenuGamePad exits in every case, first clearing every ready
                // box, whoever had joined.
                if (device is KeyboardMenuGamePad || noneReady)
                {
                    foreach (var item in this.menuItems)
                    {
                        if (item.Ready)
                        {
                            item.Ready = false;
                            item.Leave();
                        }
                    }

                    this.sound.Play(this.retreatSound);
                    this.back.Transition();
                    // Returning here keeps the A and Start handling below from running in the same
                    // frame as the back transition.
                    return;
                }
            }

            if (Input.ButtonPressed(Buttons.A, out device))
            {
                this.demoTimeout = 0.0f;

                // check if this controller has already joined.
                var success = true;
                // A device already bound to either box is skipped, so pressing A twice on one
                // device cannot claim both boxes.
                foreach (var item in this.menuItems)
                {
                    if (item.InputDevice == device)
                    {
                        success = false;
                    }
                }

                if (success)
                {
                    // NextId gives -1 once both boxes are joined, so a third device's A press only
                    // resets the idle timer.
                    var id = this.NextId();
                    if (id != -1)
                    {
                        this.sound.Play(this.characterJoinSound);
                        this.menuItems[id].Join(device);
                        // Joining also marks the box ready, so two joined devices are enough to
                        // enable Start.
                        this.menuItems[id].Ready = true;
                    }
                }
            }

            // Both boxes must be joined and ready; a player who pressed B has Ready cleared, which
            // hides Start and brings the keyboard hints back.
            if (this.menuItems[0].Joined && this.menuItems[1].Joined && this.menuItems[0].Ready && this.menuItems[1].Ready)
            {
                this.xboxButtonFactory.SetVisible(this.startButton, true);
                this.keyboardOne.Visible = false;
                this.keyboardTwo.Visible = false;
                this.gamepad.Visible = false;
                // Start is read only from settings.ControllingPlayer, not from the devices bound
                // to the boxes.
                if (this.settings.ControllingPlayer.ButtonPressed(Buttons.Start))
                {
                    this.demoTimeout = 0.0f;

                    // Start Game
                    this.settings.NumberOfPlayers = 0;
                    // Both boxes were checked as joined above, so this loop leaves NumberOfPlayers
                    // at 2, and PlayerSettings[i] takes the device bound to box i.
                    for (var i = 0; i < this.menuItems.Length; i++)
                    {
                        if (this.menuItems[i].Joined)
                        {
                            this.settings.PlayerSettings[i].Initialise(null, this.menuItems[i].InputDevice);
                            this.settings.NumberOfPlayers++;
                        }
                    }

                    // turn the music off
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
                this.gamepad.Visible = Screen.ScreenInput.NumberOfDevices > 3;
            }

            foreach (var menucompy in this.menuItems)
            {
                if (menucompy.Joined)
                {
                    if (menucompy.InputDevice != null)
                    {
                        // The delta is overwritten every frame from the bound device's horizontal
                        // axis, so each box follows only its own player's input.
                        menucompy.RotationDelta = menucompy.InputDevice.AxisX;
                    }
                }
            }
        }

        protected override void Initialise()
        {
            // Called each time the screen is brought up again, so the idle timer restarts from
            // zero and each box's Initialise runs again, as in the constructor.
            this.demoTimeout = 0.0f;
            this.settings.MusicResourceLoader.SelectedResourcePool = 6;
            foreach (var item in this.menuItems)
            {
                item.Initialise();
            }
        }

        protected override void Update(float elapsedTime)
        {
            this.blobbideeBadge.Update();
            // Counting stops once the limit is reached, so demo.Transition fires once per idle
            // spell: with DemoTimeout 30, the frame that takes demoTimeout from 29.99 to 30.01
            // transitions, and later frames skip this block until a press sets it back to 0.
            if (this.settings.DemoMode && this.demoTimeout < this.settings.DemoTimeout)
            {
                this.demoTimeout += elapsedTime;
                if (this.demoTimeout >= this.settings.DemoTimeout)
                {
                    this.demo.Transition();
                }
            }

            this.animation.Update(elapsedTime);
            foreach (var item in this.menuItems)
            {
                item.Update(elapsedTime);
            }
        }

        /// <summary>
        /// Returns the lowest index whose box is not joined, or -1 when every box is taken; j holds
        /// the array length.
        /// </summary>
        private int NextId()
        {
            for (int i = 0, j = this.menuItems.Length; i < j; i++)
            {
                if (!this.menuItems[i].Joined)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
