/*
 * Runs the lobby where up to four players claim slots before a match, either on one machine or in
 * a network session as host or joined client. The constructor builds the four slot items in a 2x2
 * grid and hooks GamerJoined into the network manager. Each frame HandleInput turns A, B, X, Y and
 * Start presses into joins, ready toggles, difficulty changes and exits, while Update pumps the
 * session, reads roster, start and orientation packets, and mirrors each network gamer's ready
 * flag onto its slot. Input and network handling set gameStarted, and Update then copies the slots
 * into the player settings and moves to the next screen.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using Configuration = LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.XBox;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

namespace LorlaZa.ChompyChompChomp.Screens
{
    /// <summary>
    /// The player select screen.
    /// </summary>
    sealed class MultiplayerSelectScreen : Screen
    {
        /// <summary>
        /// Sound ids returned by sound.Add in the constructor, passed back to sound.Play.
        /// </summary>
        private readonly int advanceSound;
        private readonly SpriteSheetAnimationComponent animation;
        /// <summary>
        /// Transition used for exits other than a joined client's quit, which goes to
        /// quitConfirmation instead.
        /// </summary>
        private readonly ScreenTransition back;
        /// <summary>
        /// Handles returned by xboxButtonFactory.Create; Initialise and HandleInput use them to
        /// show or hide each on-screen prompt.
        /// </summary>
        private readonly int backButton;
        private readonly int characterJoinSound;
        private readonly int characterReadySound;
        private readonly ScreenTransition demo;
        private readonly int difficultyButton;
        private readonly Graphics2DComponent graphics;
        private readonly int inviteButton;
        private readonly ButtonHint keyboardOne, keyboardTwo, gamepad;
        /// <summary>
        /// The four player slots, indexed 0 to 3; the index matches settings.PlayerSettings and the
        /// slot number sent in GamerJoined packets.
        /// </summary>
        private readonly PlayerSelectMenuItem[] menuItems;
        private readonly int menuTickSound;
        private readonly string[] messageBoxButtons;
        /// <summary>
        /// Holds the MessageBoxEnd delegate so the session-ended message box reuses one instance
        /// instead of creating a new delegate on each call.
        /// </summary>
        private readonly AsyncCallback messageBoxEnd;
        private readonly ScreenTransition next;
        private readonly ScreenTransition quitConfirmation;
        private readonly Random random;
        private readonly ResourcePool resourcePool;
        private readonly int retreatSound;
        private readonly ScreenTransition sessionEnded;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly int startButton;
        private readonly TextComponent text;
        private readonly ScreenTransition trialHelp;
        private readonly XBoxButtonFactory xboxButtonFactory;
        /// <summary>
        /// Seconds since the last menu input while in demo mode; each handled button press resets
        /// it to zero.
        /// </summary>
        private float demoTimeout;
        /// <summary>
        /// Set by a local Start press or a received StartGame packet; the next pass through Update
        /// acts on it.
        /// </summary>
        private bool gameStarted;
        /// <summary>
        /// Set by GamerJoined, which can run inside NetworkManager.Update, so the join sound plays
        /// on the screen's own update or in Initialise rather than inside the event.
        /// </summary>
        private bool playJoinSound;
        /// <summary>
        /// Pad index whose sign-in UI was opened; the next HandleInput pass adds that gamer if
        /// signed in and clears the value either way.
        /// </summary>
        private PlayerIndex? playerSigningIn;
        /// <summary>
        /// Accumulates elapsed time so orientation packets go out at about 30 per second.
        /// </summary>
        private float sendTime;
        /// <summary>
        /// False once the game has started, which stops input, network reading and a second start
        /// until Initialise sets it again.
        /// </summary>
        private bool update;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayerSelectScreen"/> class.
        /// </summary>
        /// <param name="resourcePool">The resource pool.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="back">The back.</param>
        /// <param name="next">The next.</param>
        /// <param name="quitConfirmation">The quit confirmation.</param>
        /// <param name="sessionEnded">The session ended.</param>
        /// <param name="demo">The demo.</param>
        /// <param name="trialHelp">The trial help screen.</param>
        internal MultiplayerSelectScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back, ScreenTransition next, ScreenTransition quitConfirmation, ScreenTransition sessionEnded, ScreenTransition demo, ScreenTransition trialHelp)
        {
            // Keep the transitions and shared settings; the other methods choose between them by
            // network mode.
            this.demo = demo;
            this.resourcePool = resourcePool;
            this.settings = settings;
            this.back = back;
            this.next = next;
            this.trialHelp = trialHelp;
            this.quitConfirmation = quitConfirmation;
            this.sessionEnded = sessionEnded;

            // Single-button list and callback for the session-ended message box shown in Update.
            messageBoxButtons = new[] { "OK" };
            messageBoxEnd = MessageBoxEnd;

            // Used only to pick one of six music resource pools when everyone is ready.
            random = new Random((int)DateTime.Now.Ticks);
            graphics = new Graphics2DComponent(resourcePool);

            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);
            animation = new SpriteSheetAnimationComponent(graphics);

            // Each Add loads a clip and returns the id used with sound.Play; the clips are shared
            // by all four slots.
            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            characterReadySound = sound.Add("Audio/CharReady", 8);
            characterJoinSound = sound.Add("Audio/CharSelect", 8);
            menuTickSound = sound.Add("Audio/Tick", 16);

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

            // Slot centres as fractions of the screen: 34% and 66% across, 28.5% and 64.5% down,
            // giving slot 0 top left, 1 top right, 2 bottom left and 3 bottom right.
            float leftMargin = resourcePool.ScreenBounds.Width * 0.34f;
            float rightMargin = resourcePool.ScreenBounds.Width * 0.66f;
            float topMargin = resourcePool.ScreenBounds.Height * 0.285f;
            float bottomMargin = resourcePool.ScreenBounds.Height * 0.645f;

            // Every gamer that joins the session now reaches this screen's GamerJoined, which
            // assigns them a slot.
            this.settings.NetworkManager.GamerJoined = GamerJoined;

            // Builds 16 texture names at 22.5 degree steps; the angle is formatted with the
            // invariant culture and its decimal point swapped for an underscore, so i = 1 gives
            // ".../22_5" and i = 15 gives ".../337_5".
            string[] wakeFiles = new string[16];
            for (int i = 0; i < wakeFiles.Length; i++)
            {
                wakeFiles[i] = "Textures/Players/MenuPlayer/" +
                    (22.5f * i).ToString(CultureInfo.InvariantCulture).Replace('.', '_');
            }
            xboxButtonFactory = new XBoxButtonFactory(graphics, text);

            // The four slots differ only in position, index, colour textures and the stored human
            // and computer names; all share the same wake frames.
            menuItems = new[]
            {
                new PlayerSelectMenuItem(graphics, animation, this.settings, text, xboxButtonFactory,
                    new Vector2(leftMargin, topMargin), 0,
                    "Textures/ChompyBox", "Textures/ChompyBoxPlayerOne",
                    "Textures/Players/MenuCompyChompy_Red",
                    "Textures/Players/MenuCompyWake_Red",
                    "Textures/Players/MenuCompySleep_RedBlue",
                    wakeFiles,
                    this.settings.PlayerSettings[0].HumanPlayerName,
                    this.settings.PlayerSettings[0].ComputerPlayerName),
                new PlayerSelectMenuItem(graphics, animation, this.settings, text, xboxButtonFactory,
                    new Vector2(rightMargin, topMargin), 1,
                    "Textures/ChompyBox", "Textures/ChompyBoxPlayerTwo",
                    "Textures/Players/MenuCompyChompy_Blue",
                    "Textures/Players/MenuCompyWake_Blue",
                    "Textures/Players/MenuCompySleep_RedBlue",
                    wakeFiles,
                    this.settings.PlayerSettings[1].HumanPlayerName,
                    this.settings.PlayerSettings[1].ComputerPlayerName),
                new PlayerSelectMenuItem(graphics, animation, this.settings, text, xboxButtonFactory,
                    new Vector2(leftMargin, bottomMargin), 2,
                    "Textures/ChompyBox", "Textures/ChompyBoxPlayerThree",
                    "Textures/Players/MenuCompyChompy_Orange",
                    "Textures/Players/MenuCompyWake_Orange",
                    "Textures/Players/MenuCompySleep_OrangePurple",
                    wakeFiles,
                    this.settings.PlayerSettings[2].HumanPlayerName,
                    this.settings.PlayerSettings[2].ComputerPlayerName),
                new PlayerSelectMenuItem(graphics, animation, this.settings, text, xboxButtonFactory,
                    new Vector2(rightMargin, bottomMargin), 3,
                    "Textures/ChompyBox", "Textures/ChompyBoxPlayerFour",
                    "Textures/Players/MenuCompyChompy_Purple",
                    "Textures/Players/MenuCompyWake_Purple",
                    "Textures/Players/MenuCompySleep_OrangePurple",
                    wakeFiles,
                    this.settings.PlayerSettings[3].HumanPlayerName,
                    this.settings.PlayerSettings[3].ComputerPlayerName),
            };

            // Puts every slot in its empty state before the first Initialise of the screen runs.
            foreach (PlayerSelectMenuItem item in menuItems)
            {
                item.Initialise();
            }

            // Back and Invite sit at the same spot; Initialise shows Back only when not hosting
            // and Invite only when hosting, so at most one of the two is visible.
            backButton = xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B, new Vector2(resourcePool.ScreenBounds.Width * 0.24f, resourcePool.ScreenBounds.Height * 0.85f), new Vector2(0.5f), "Fonts/MenuFontDark", "Quit");
            inviteButton = xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.Y, new Vector2(resourcePool.ScreenBounds.Width * 0.24f, resourcePool.ScreenBounds.Height * 0.85f), new Vector2(0.5f), "Fonts/MenuFontDark", "Invite");
            difficultyButton = xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.X, new Vector2(resourcePool.ScreenBounds.Width * 0.73f, resourcePool.ScreenBounds.Height * 0.85f), new Vector2(0.5f), "Fonts/MenuFontDark", "Difficulty");
            startButton = xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.Start, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.85f), new Vector2(0.5f), "Fonts/MenuFontDark", "Start");

            // Keyboard and thumbstick hints along the bottom edge; Update shows the thumbstick
            // hint only when more than three input devices exist.
            keyboardOne = new ButtonHint(graphics, text, new Vector2(resourcePool.ScreenBounds.Width * 0.75f, resourcePool.ScreenBounds.Height * 0.92f), new Rectangle(480, 160, 80, 80), "Textures/Arrows");
            keyboardTwo = new ButtonHint(graphics, text, new Vector2(resourcePool.ScreenBounds.Width * 0.25f, resourcePool.ScreenBounds.Height * 0.92f), new Rectangle(640, 160, 80, 80), "Textures/wasd");
            gamepad = new ButtonHint(graphics, text, new Vector2(resourcePool.ScreenBounds.Width * 0.50f, resourcePool.ScreenBounds.Height * 0.92f), new Rectangle(80, 0, 80, 80), "Textures/Thumbstick");
        }

        /// <summary>
        /// Draws the specified sprite batch.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        protected override void Draw(SpriteBatch spriteBatch)
        {
            // Background, slots and button prompts are all drawn in one sprite batch, graphics
            // first so text lands on top.
            spriteBatch.Begin();
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Handles the input.
        /// </summary>
        protected override void HandleInput()
        {
            // Skipped once the game has started so no further presses alter the slots during the
            // transition.
            if (update)
            {
                // A joined client cannot start the game, change difficulty or invite; only the
                // host or a local game reaches this block.
                if (settings.GameConfiguration.MultiplayerNetworkMode != Configuration.MultiplayerNetworkModeSetting.Joined)
                {
                    // The seed and music pool are re-rolled on every frame that everyone is ready,
                    // so the values in use are those of the frame Start is pressed.
                    if (EveryoneIsReady())
                    {
                        xboxButtonFactory.SetVisible(startButton, true);
                        settings.RandomSeed = (int)DateTime.Now.Ticks;
                        // Next(6) gives a pool index from 0 to 5; it is sent as a byte in the
                        // StartGame packet.
                        settings.MusicResourceLoader.SelectedResourcePool = this.random.Next(6);
                        if (settings.ControllingPlayer.ButtonPressed(Buttons.Start))
                        {
                            demoTimeout = 0.0f;
                            // In a session the host also tells clients to start; the order of
                            // writes, type byte then Int32 seed then pool byte, must match the
                            // StartGame case in Update.
                            if (settings.NetworkManager.InSession)
                            {
                                settings.NetworkManager.Session.StartGame();
                                settings.NetworkManager.PacketWriter.Write((byte)MessageType.StartGame);
                                settings.NetworkManager.PacketWriter.Write(settings.RandomSeed);
                                settings.NetworkManager.PacketWriter.Write((byte)settings.MusicResourceLoader.SelectedResourcePool);
                                settings.NetworkManager.SendToClients(SendDataOptions.ReliableInOrder);
                            }
                            // Update finishes the start on its next pass; returning here skips the
                            // back and join handling for this frame.
                            gameStarted = true;
                            return;
                        }
                    }
                    else
                    {
                        xboxButtonFactory.SetVisible(startButton, false);
                    }

                    // X cycles difficulty Easy, Normal, Hard, then back to Easy; in a session the
                    // new value is written to session property 5, which every machine reads back
                    // in Update.
                    if (settings.ControllingPlayer.ButtonPressed(Buttons.X))
                    {
                        demoTimeout = 0.0f;
                        sound.Play(menuTickSound);
                        if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Easy)
                        {
                            settings.GameConfiguration.Difficulty = Configuration.DifficultySetting.Normal;
                        }
                        else if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Normal)
                        {
                            settings.GameConfiguration.Difficulty = Configuration.DifficultySetting.Hard;
                        }
                        else if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Hard)
                        {
                            settings.GameConfiguration.Difficulty = Configuration.DifficultySetting.Easy;
                        }
                        if (settings.NetworkManager.InSession)
                        {
                            settings.NetworkManager.Session.SessionProperties[5] = (int)settings.GameConfiguration.Difficulty;
                        }
                    }

                    // Y opens the friends list for inviting only in a session and only when the
                    // platform menu is not already open.
                    if (settings.NetworkManager.InSession)
                    {
                        if (settings.ControllingPlayer.ButtonPressed(Buttons.Y) && !SandwichGame.Platform.MenuVisible)
                        {
                            SandwichGame.Platform.ShowFriends(settings.ControllingPlayer);
                        }
                    }
                }

                // Filled by Input.ButtonPressed with the device that pressed the button, which is
                // then matched against each slot's device.
                InputDevice inputDevice;

                // B or Back steps back one level for the device that pressed it: unready its slot,
                // remove its slot, or leave the screen.
                if (Input.ButtonPressed(Buttons.B, Buttons.Back, out inputDevice))
                {
                    bool keepGoing = false;

                    demoTimeout = 0.0f;
                    foreach (PlayerSelectMenuItem i in menuItems)
                    {
                        if (i.InputDevice == inputDevice)
                        {
                            keepGoing = true;
                            // In a session the ready flag is cleared on the network gamer; Update
                            // notices the mismatch on its next pass and clears the slot with the
                            // retreat sound.
                            if (i.Ready)
                            {
                                if (settings.NetworkManager.InSession)
                                {
                                    i.NetworkGamer.IsReady = false;
                                }
                                else
                                {
                                    sound.Play(retreatSound);
                                    i.Ready = false;
                                }
                            }
                            else
                            {
                                // The controlling player backing out of an unready slot leaves the
                                // screen; a joined client goes through the quit confirmation so it
                                // can leave the session.
                                if (inputDevice == settings.ControllingPlayer)
                                {
                                    sound.Play(retreatSound);
                                    if (settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Joined)
                                    {
                                        quitConfirmation.Transition();
                                    }
                                    else
                                    {
                                        back.Transition();
                                    }
                                    return;
                                }
                                else
                                {
                                    // Other players can only drop out of their slot in a local
                                    // game; in a session their slot is removed when their gamer
                                    // leaves.
                                    if (settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Local)
                                    {
                                        i.Leave();
                                    }
                                }
                            }
                        }
                    }
                    // A device that owns no slot backs out of the whole screen.
                    if (!keepGoing)
                    {
                        sound.Play(retreatSound);
                        back.Transition();
                        return;
                    }
                }

                // Sign-in was requested on an earlier frame; whether or not the pad is now signed
                // in, the request is dropped so it is tried only once.
                if (playerSigningIn.HasValue)
                {
                    SignedInGamer signedIn = Gamer.SignedInGamers[playerSigningIn.Value];
                    if (signedIn != null)
                    {
                        settings.NetworkManager.AddLocalGamer(signedIn);
                    }
                    playerSigningIn = null;
                }

                // A marks the presser's slot ready, or joins a new slot if the device owns none.
                if (Input.ButtonPressed(Buttons.A, out inputDevice))
                {
                    demoTimeout = 0.0f;
                    bool join = true;
                    foreach (PlayerSelectMenuItem i in menuItems)
                    {
                        if (i.InputDevice == inputDevice)
                        {
                            join = false;
                            if (!i.Ready)
                            {
                                // Same as for B: the network flag is set here and Update later
                                // copies it to the slot and plays the ready sound.
                                if (settings.NetworkManager.InSession)
                                {
                                    i.NetworkGamer.IsReady = true;
                                }
                                else
                                {
                                    sound.Play(characterReadySound);
                                    i.Ready = true;
                                }
                            }
                        }
                    }
                    if (join)
                    {
                        // In a session only gamepads can join, each as a local gamer of the
                        // session; keyboard devices leave canAdd false.
                        if (settings.NetworkManager.InSession)
                        {
                            XBoxGamePad pad = inputDevice as XBoxGamePad;
                            bool canAdd = pad != null;
                            SignedInGamer signedInGamer = canAdd ? Gamer.SignedInGamers[pad.PlayerIndex] : null;
                            // Stops a pad whose signed-in gamer is already a local gamer of the
                            // session from joining twice.
                            foreach (LocalNetworkGamer i in settings.NetworkManager.Session.LocalGamers)
                            {
                                if (i.SignedInGamer == signedInGamer)
                                {
                                    canAdd = false;
                                }
                            }
                            // The session must have room; the slot itself is assigned later by
                            // GamerJoined once the network manager reports the new gamer.
                            if (canAdd && settings.NetworkManager.Session.AllGamers.Count < settings.NetworkManager.Session.MaxGamers)
                            {
                                // An unsigned pad opens the sign-in UI if no platform menu is
                                // showing, and the check after the B handling adds the gamer on a
                                // later pass.
                                if (signedInGamer == null)
                                {
                                    if (!SandwichGame.Platform.MenuVisible)
                                    {
                                        SandwichGame.Platform.ShowSignIn(4, true);
                                    }
                                    playerSigningIn = pad.PlayerIndex;
                                }
                                else
                                {
                                    settings.NetworkManager.AddLocalGamer(signedInGamer);
                                }
                            }
                        }
                        else
                        {
                            // Offline the presser takes the lowest free slot; with all four slots
                            // taken NextId gives -1 and the press is ignored.
                            int next = NextId();
                            if (next != -1)
                            {
                                sound.Play(characterJoinSound);
                                menuItems[next].Join(inputDevice);
                            }
                        }
                    }
                }

                // Each locally controlled slot turns by the horizontal axis of its own device;
                // remote slots have no device and get their orientation from packets instead.
                foreach (PlayerSelectMenuItem item in menuItems)
                {
                    if (item.Joined && item.InputDevice != null)
                    {
                        item.RotationDelta = item.InputDevice.AxisX;
                    }
                }
            }
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        protected override void Initialise()
        {
            // Menu music is shared through settings so it keeps playing across menu screens; the
            // component is created on first use and started only if not already playing.
            if (!settings.MusicPlaying)
            {
                if (settings.MenuSoundComponent == null)
                {
                    settings.MenuSoundComponent = new SoundComponent(settings.SoundVolume, resourcePool);
                    settings.MenuSoundId = settings.MenuSoundComponent.Add("Audio/ChompyMenuMusic");
                }
                settings.MenuSoundComponent.PlayMusic(settings.MenuSoundId);
                settings.MusicPlaying = true;
            }

            // Reset per-visit state so returning from a match or another screen starts a fresh
            // lobby.
            sendTime = 0.0f;
            gameStarted = false;
            update = true;

            // Back shows unless hosting, difficulty unless joined, invite only when hosting, and
            // start stays hidden until HandleInput finds everyone ready.
            xboxButtonFactory.SetVisible(backButton, settings.GameConfiguration.MultiplayerNetworkMode != Configuration.MultiplayerNetworkModeSetting.Hosted);
            xboxButtonFactory.SetVisible(difficultyButton, settings.GameConfiguration.MultiplayerNetworkMode != Configuration.MultiplayerNetworkModeSetting.Joined);
            xboxButtonFactory.SetVisible(inviteButton, settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Hosted);
            xboxButtonFactory.SetVisible(startButton, false);

            // Local mode keeps slots whose player settings still hold a device, only clearing
            // their ready flag, and empties the rest.
            for (int i = 0; i < menuItems.Length; ++i)
            {
                if (settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Local)
                {
                    if (settings.PlayerSettings[i].InputDevice == null)
                    {
                        menuItems[i].Initialise();
                    }
                    else
                    {
                        menuItems[i].Ready = false;
                    }
                }
                else
                {
                    // In a session a slot whose gamer is gone is emptied in both the menu and the
                    // player settings; a gamer still present but not shown is put back without the
                    // join animation; a shown one is only unreadied.
                    if (settings.PlayerSettings[i].NetworkGamer == null || settings.PlayerSettings[i].NetworkGamer.HasLeftSession)
                    {
                        menuItems[i].Initialise();
                        settings.PlayerSettings[i].Initialise(null, null);
                    }
                    else if (!menuItems[i].Joined)
                    {
                        menuItems[i].Initialise();
                        menuItems[i].JoinNoJump(settings.PlayerSettings[i].InputDevice, settings.PlayerSettings[i].NetworkGamer, menuItems);
                    }
                    else
                    {
                        menuItems[i].Ready = false;
                    }
                }
            }

            // The host republishes the current difficulty, and every local gamer starts unready so
            // Start needs a fresh round of A presses.
            if (settings.NetworkManager.InSession)
            {
                if (settings.NetworkManager.Session.IsHost)
                {
                    settings.NetworkManager.Session.SessionProperties[5] = (int)settings.GameConfiguration.Difficulty;
                }
                foreach (LocalNetworkGamer gamer in settings.NetworkManager.Session.LocalGamers)
                {
                    gamer.IsReady = false;
                }
            }

            // Plays a join sound left pending by GamerJoined before the screen became active.
            if (playJoinSound)
            {
                sound.Play(characterJoinSound);
                playJoinSound = false;
            }

            // Entering the screen restarts the demo countdown.
            demoTimeout = 0.0f;
        }

        /// <summary>
        /// Updates the simulation with the specified elapsed time.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        protected override void Update(float elapsedTime)
        {
            // With more than three devices the gamepad hint is shown alongside the two keyboard
            // hints.
            gamepad.Visible = ScreenInput.NumberOfDevices > 3;

            // Demo mode counts idle time and transitions once when it reaches
            // settings.DemoTimeout; the count stops there, so e.g. with a limit of 30 the
            // transition fires on the frame the total first reaches 30 and not again.
            if (settings.DemoMode)
            {
                if (demoTimeout < settings.DemoTimeout)
                {
                    demoTimeout += elapsedTime;
                    if (demoTimeout >= settings.DemoTimeout)
                    {
                        demo.Transition();
                    }
                }
            }

            if (update)
            {
                // GamerJoined may fire inside NetworkManager.Update below, so its sound is played
                // on the next pass.
                if (playJoinSound)
                {
                    sound.Play(characterJoinSound);
                    playJoinSound = false;
                }

                if (settings.NetworkManager.InSession)
                {
                    settings.NetworkManager.Update();
                    // Losing the session sends everyone to the session-ended screen; a joined
                    // client first gets a message box saying the host left, if no platform menu is
                    // open.
                    if (!settings.NetworkManager.InSession)
                    {
                        if (settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Joined)
                        {
                            if (!SandwichGame.Platform.MenuVisible)
                            {
                                SandwichGame.Platform.BeginShowMessageBox(settings.ControllingPlayer, "Session Ended", "The host has left the game.", messageBoxButtons, 0, MessageBoxIcon.Warning, messageBoxEnd, null);
                            }
                        }
                        sessionEnded.Transition();
                        return;
                    }

                    // The host writes difficulty to property 5; clients adopt it here and tick
                    // when it changes, so the setting follows the host each frame.
                    int? difficulty = settings.NetworkManager.SessionProperties[5];
                    if (difficulty.HasValue)
                    {
                        if ((int)settings.GameConfiguration.Difficulty != difficulty.Value)
                        {
                            sound.Play(menuTickSound);
                        }
                        settings.GameConfiguration.Difficulty = (Configuration.DifficultySetting)difficulty.Value;
                    }

                    // Reads every queued packet for each local gamer; the first byte selects the
                    // message and the rest is read in the order the sender wrote it.
                    foreach (LocalNetworkGamer gamer in settings.NetworkManager.Session.LocalGamers)
                    {
                        while (gamer.IsDataAvailable)
                        {
                            NetworkGamer sender;
                            gamer.ReceiveData(settings.NetworkManager.PacketReader, out sender);
                            MessageType messageType = (MessageType)settings.NetworkManager.PacketReader.ReadByte();
                            switch (messageType)
                            {
                                case MessageType.GamerJoined:
                                    // If this local gamer already owns a slot, the packet only
                                    // adds newcomers; if not, the packet is this gamer's first
                                    // roster.
                                    bool findAvailableSlot = true;
                                    foreach (PlayerSelectMenuItem joinedGamer in menuItems)
                                    {
                                        if (joinedGamer.Joined && gamer.Id == joinedGamer.NetworkGamer.Id)
                                        {
                                            findAvailableSlot = false;
                                        }
                                    }
                                    // The packet is a list of (slot, gamer id) byte pairs read
                                    // until the end, e.g. slots 0 and 2 taken and a new gamer put
                                    // in 1 gives 0,id,2,id,1,id; slots already joined here are
                                    // skipped.
                                    while (settings.NetworkManager.PacketReader.Position < settings.NetworkManager.PacketReader.Length)
                                    {
                                        byte slot = settings.NetworkManager.PacketReader.ReadByte();
                                        byte id = settings.NetworkManager.PacketReader.ReadByte();
                                        if (slot < menuItems.Length && !menuItems[slot].Joined)
                                        {
                                            foreach (NetworkGamer joiningGamer in settings.NetworkManager.Session.AllGamers)
                                            {
                                                if (joiningGamer.Id == id)
                                                {
                                                    // For a gamer receiving its first roster, the
                                                    // players already present appear without the join
                                                    // animation or sound, while its own slot and any
                                                    // later newcomer get the full join and sound.
                                                    if (findAvailableSlot && joiningGamer.Id != gamer.Id)
                                                    {
                                                        // Local gamers get the input device for their pad
                                                        // index; remote gamers get no device and are driven
                                                        // only by packets.
                                                        menuItems[slot].JoinNoJump(joiningGamer.IsLocal ? Input.GetDevice((int)((LocalNetworkGamer)joiningGamer).SignedInGamer.PlayerIndex) : null, joiningGamer, menuItems);
                                                    }
                                                    else
                                                    {
                                                        sound.Play(characterJoinSound);
                                                        menuItems[slot].Join(joiningGamer.IsLocal ? Input.GetDevice((int)((LocalNetworkGamer)joiningGamer).SignedInGamer.PlayerIndex) : null, joiningGamer, menuItems);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case MessageType.StartGame:
                                    // Reads the seed and music pool in the same order the host
                                    // wrote them, then starts the game as a local Start press
                                    // would.
                                    settings.RandomSeed = settings.NetworkManager.PacketReader.ReadInt32();
                                    settings.MusicResourceLoader.SelectedResourcePool = settings.NetworkManager.PacketReader.ReadByte();
                                    gameStarted = true;
                                    break;
                                case MessageType.PlayerOrientation:
                                    // Orientation arrives as a byte, so only whole values that fit
                                    // in a byte survive the trip.
                                    byte gamerId = settings.NetworkManager.PacketReader.ReadByte();
                                    float orientation = settings.NetworkManager.PacketReader.ReadByte();
                                    foreach (PlayerSelectMenuItem playerGamer in menuItems)
                                    {
                                        if (playerGamer.Joined && playerGamer.NetworkGamer.Id == gamerId)
                                        {
                                            playerGamer.Orientation = orientation;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Starting copies each slot's gamer and device into the matching player settings,
                // stops further updates and lets the menu music be restarted on a later visit.
                if (gameStarted)
                {
                    for (int i = 0; i < menuItems.Length; ++i)
                    {
                        settings.PlayerSettings[i].Initialise(menuItems[i].NetworkGamer, menuItems[i].InputDevice);
                    }
                    update = false;
                    sound.Play(advanceSound);
                    settings.MusicPlaying = false;
                    // A joined client takes its game settings from the session, while a host or
                    // local game saves its own settings to file.
                    if (settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Joined)
                    {
                        settings.ConfigureGameSettingsFromNetworkSession();
                    }
                    else
                    {
                        settings.WriteSettingsToFile();
                    }
                    // Trial mode always goes to the trial help screen; a local game also goes
                    // there until the help screen has been seen; everything else goes to the next
                    // screen.
                    if (SandwichGame.Platform.TrialMode || (!settings.GameConfiguration.SeenHelpScreen && settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Local))
                    {
                        trialHelp.Transition();
                    }
                    else
                    {
                        next.Transition();
                    }
                    return;
                }

                // Keeps the remainder after each send, so e.g. a 0.05 second frame takes sendTime
                // from 0 to 0.05, sends once and leaves about 0.0167; at most one send happens per
                // frame.
                sendTime += elapsedTime;

                bool shouldSendPosition = false;

                if (sendTime > (1.0f / 30.0f))
                {
                    sendTime -= (1.0f / 30.0f);
                    shouldSendPosition = true;
                }

                if (settings.NetworkManager.InSession)
                {
                    // Local slots send their orientation, and every joined slot follows its gamer:
                    // removed if the gamer left, otherwise its ready flag copied from the gamer's
                    // network ready flag with the matching sound.
                    foreach (PlayerSelectMenuItem i in menuItems)
                    {
                        if (i.Joined)
                        {
                            if (shouldSendPosition && i.NetworkGamer.IsLocal)
                            {
                                settings.NetworkManager.PacketWriter.Write((byte)MessageType.PlayerOrientation);
                                settings.NetworkManager.PacketWriter.Write(i.NetworkGamer.Id);
                                // The float orientation is cut to an integer and then to a byte,
                                // matching the ReadByte on the receiving side.
                                settings.NetworkManager.PacketWriter.Write((byte)(int)i.Orientation);
                                settings.NetworkManager.SendToClients(SendDataOptions.InOrder);
                            }

                            if (i.NetworkGamer.HasLeftSession)
                            {
                                sound.Play(retreatSound);
                                i.Leave();
                            }
                            else if (i.Ready && !i.NetworkGamer.IsReady)
                            {
                                sound.Play(retreatSound);
                                i.Ready = false;
                            }
                            else if (!i.Ready && i.NetworkGamer.IsReady)
                            {
                                sound.Play(characterReadySound);
                                i.Ready = true;
                            }
                        }
                    }
                }
            }

            // Animations and slots keep updating after the start so the screen keeps moving during
            // the transition.
            animation.Update(elapsedTime);

            foreach (PlayerSelectMenuItem item in menuItems)
            {
                item.Update(elapsedTime);
            }
        }

        /// <summary>
        /// Messages the box end.
        /// </summary>
        /// <param name="result">The result.</param>
        private static void MessageBoxEnd(IAsyncResult result)
        {
            // Completes the asynchronous message box; static because it needs no screen state.
            SandwichGame.Platform.EndShowMessageBox(result);
        }

        /// <summary>
        /// Determines whether this instance [can start game].
        /// </summary>
        private bool EveryoneIsReady()
        {
            // In a session readiness comes from the session itself; offline it is computed from
            // the slots.
            if (settings.NetworkManager.InSession)
            {
                return settings.NetworkManager.Session.IsEveryoneReady;
            }
            // Offline the result is true only if at least one slot is joined and every joined slot
            // is ready, so an empty lobby cannot start; e.g. slots 0 and 1 joined with only 0
            // ready gives false.
            bool everyoneJoined = false;
            foreach (PlayerSelectMenuItem item in menuItems)
            {
                if (item.Joined)
                {
                    everyoneJoined = true;
                }
            }
            foreach (PlayerSelectMenuItem item in menuItems)
            {
                if (item.Joined && !item.Ready)
                {
                    everyoneJoined = false;
                }
            }
            return everyoneJoined;
        }

        /// <summary>
        /// Games the joined.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            // The host's own join resets all four slots and puts the host in slot 0 on the
            // controlling player's device, with the sound left pending for Update.
            if (e.Gamer.IsHost)
            {
                foreach (PlayerSelectMenuItem item in menuItems)
                {
                    item.Initialise();
                }
                menuItems[0].Join(settings.ControllingPlayer, e.Gamer, menuItems);
                playJoinSound = true;
            }
            else
            {
                // Any other gamer gets the lowest free slot; the packet lists every taken slot as
                // (slot, id) byte pairs, then the new gamer's pair, which the GamerJoined case in
                // Update reads back.
                settings.NetworkManager.PacketWriter.Write((byte)MessageType.GamerJoined);
                int slot = -1;
                for (int i = 0; i < menuItems.Length; i++)
                {
                    if (menuItems[i].Joined)
                    {
                        settings.NetworkManager.PacketWriter.Write((byte)i);
                        settings.NetworkManager.PacketWriter.Write(menuItems[i].NetworkGamer.Id);
                    }
                    else if (slot < 0)
                    {
                        slot = i;
                    }
                }
                // Only a local gamer is bound to an input device, found from the pad index it
                // signed in on.
                InputDevice id = e.Gamer.IsLocal ? Input.GetDevice((int)((LocalNetworkGamer)e.Gamer).SignedInGamer.PlayerIndex) : null;
                // Player settings and the slot are both filled before sending so this machine's
                // state matches the roster it sends.
                settings.PlayerSettings[slot].Initialise(e.Gamer, id);
                menuItems[slot].Join(id, e.Gamer, menuItems);
                settings.NetworkManager.PacketWriter.Write((byte)slot);
                settings.NetworkManager.PacketWriter.Write(e.Gamer.Id);
                // Sent reliable and in order so every receiver builds the same slot layout.
                settings.NetworkManager.SendToClients(SendDataOptions.ReliableInOrder);
                playJoinSound = true;
            }
        }

        /// <summary>
        /// Gets the id of the first unused player slot.
        /// </summary>
        /// <returns></returns>
        private int NextId()
        {
            // Returns the lowest unjoined slot index, or -1 when all four are taken.
            for (int i = 0, length = menuItems.Length; i < length; i++)
            {
                if (!menuItems[i].Joined)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
