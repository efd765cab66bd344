/*
 * Manages one player slot on a player-select screen. Each slot has a box, a chompy that sleeps,
 * wakes with a jump, stands and turns, or falls back to sleep, a name label, a controller or
 * connection icon, and join, ready and countdown texts. The constructor registers every sprite,
 * animation and text with the shared graphics, animation and text components and keeps only their
 * ids. Initialise empties the slot, the Join and JoinNoJump overloads fill it from a local device
 * or a network gamer, and Leave empties it again. Update runs every frame and advances the chompy
 * state (jumping to standing, falling through a turn to the front and then to sleep), the
 * networked ready countdown and the signed-in name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.Settings;
using Configuration = LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.XBox;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
    internal sealed class PlayerSelectMenuItem
    {
        private readonly SpriteSheetAnimationComponent animation;
        private readonly XBoxButtonFactory buttonFactory;
        private readonly string computerName;
        private readonly int controllerHint;
        private readonly int fallingChompy;
        private readonly int fallingChompyAnimation;
        private readonly Graphics2DComponent graphics;
        private readonly string humanName;
        private readonly int joinText;
        private readonly int nameId;
        private readonly Random random;
        private readonly int readyText;
        private readonly int readyTimerText;
        /// <summary>
        /// This is set by Leave and cleared once the falling animation has played through or a new
        /// Jump begins. While it is set, Update turns the chompy back to the front before playing
        /// the fall.
        /// </summary>
        internal bool Falling;

        private bool fallingAnimationStarted;
        private readonly int selectedBox;
        private readonly ChompyChompChompSettings settings;
        private readonly int sleepingChompy;
        private readonly int sleepingChompyAnimation;
        /// <summary>
        /// There is one sprite id per facing direction. Only the entry at the truncated orientation
        /// is visible while the chompy is standing.
        /// </summary>
        private readonly int[] standingChompy;
        private readonly TextComponent text;
        private readonly int unselectedBox;
        private readonly int waitingForPlayersText;
        private readonly int wakingChompy;
        private readonly int wakingChompyAnimation;

        private bool jumping;
        /// <summary>
        /// The value is kept in the range [0, 16) and truncated to index standingChompy, so
        /// chompyDirections needs at least 16 entries.
        /// </summary>
        private float orientation;
        /// <summary>
        /// Update uses only the sign of this value. Any nonzero value turns the standing chompy at
        /// a fixed rate, whatever its size.
        /// </summary>
        internal float RotationDelta;
        private bool ready;
        /// <summary>
        /// A value of zero means no countdown is running. Update starts it at 31 seconds, and slots
        /// from the same network machine copy it from one another in SetReadyTimer.
        /// </summary>
        private float readyTimeRemaining;
        /// <summary>
        /// Records whether a gamertag is currently shown for the local gamepad, so the name text is
        /// rewritten only when the sign-in state changes.
        /// </summary>
        private bool signedIn;
        private bool standing;
        private bool wakingAnimationStarted;

        internal PlayerSelectMenuItem(Graphics2DComponent graphics, SpriteSheetAnimationComponent animation,
            ChompyChompChompSettings settings, TextComponent text, XBoxButtonFactory buttonFactory, Vector2 position,
            int playerId, string unselectedBox, string selectedBox, string sleepingChompy, string wakingChompy,
            string fallingChompy, string[] chompyDirections, string humanName, string computerName)
        {
            this.graphics = graphics;
            this.animation = animation;
            this.settings = settings;
            this.text = text;
            this.buttonFactory = buttonFactory;

            this.unselectedBox = graphics.Add(unselectedBox, position, 0.8f);
            this.selectedBox = graphics.Add(selectedBox, position, 0.8f);
            // Both box sprites sit at the same position, and the Ready setter shows exactly one of
            // them.
            graphics.SetVisible(this.selectedBox, false);

            Vector2 chompyOffset = new Vector2(0.0f, -5.0f);
            this.sleepingChompy = this.graphics.Add(sleepingChompy, position, 0.7f);
            this.graphics.SetOffset(this.sleepingChompy, chompyOffset);
            sleepingChompyAnimation = this.animation.Add(this.sleepingChompy, 1.0f/30.0f, 256, 246,
                new Rectangle(0, 0, 2048, 1476));

            this.wakingChompy = this.graphics.Add(wakingChompy, position, 0.7f);
            this.graphics.SetOffset(this.wakingChompy, chompyOffset);
            wakingChompyAnimation = this.animation.Add(this.wakingChompy, 1.0f/30.0f, 236, 226,
                new Rectangle(0, 0, 1888, 1356));
            graphics.SetVisible(this.wakingChompy, false);

            this.fallingChompy = this.graphics.Add(fallingChompy, position, 0.7f);
            this.graphics.SetOffset(this.fallingChompy, chompyOffset);
            // The falling sheet's source row depends on whether playerId is even or odd: even
            // players use y = 0 and odd players use y = 528.
            fallingChompyAnimation = this.animation.Add(this.fallingChompy, 1.0f/60.0f, 216, 176,
                new Rectangle(0, 528*(playerId%2), 1728, 528));
            graphics.SetVisible(this.fallingChompy, false);

            // This holds per-direction sizes and is indexed with the same index as
            // chompyDirections, so it covers at most 16 directions.
            int[][] dimensions = new[]
            {
                new[] {206, 176},
                new[] {236, 196},
                new[] {246, 196},
                new[] {236, 196},
                new[] {176, 176},
                new[] {236, 196},
                new[] {246, 196},
                new[] {236, 176},
                new[] {176, 206},
                new[] {236, 196},
                new[] {246, 196},
                new[] {236, 196},
                new[] {176, 176},
                new[] {236, 196},
                new[] {246, 196},
                new[] {236, 176}
            };
            standingChompy = new int[chompyDirections.Length];
            for (int i = 0; i < chompyDirections.Length; i++)
            {
                standingChompy[i] = this.graphics.Add(chompyDirections[i], position, 0.7f);
                this.graphics.SetOffset(standingChompy[i], chompyOffset);
                graphics.SetVisible(standingChompy[i], false);

                int width = dimensions[i][0];
                int height = dimensions[i][1];
                // Each player gets a band of the sheet six frames wide and two frames tall. For
                // example, direction 0 (206 by 176) for player 2 reads a 1236 by 352 region
                // starting at y = 704.
                animation.Add(standingChompy[i], 1.0f/15.0f, width, height,
                    new Rectangle(0, 2*height*playerId, 6*width, 2*height));
            }

            // The label positions are fractions of the unselected box texture's size, so the
            // layout scales with that texture.
            nameId = text.Add("Fonts/MenuFont", new string(' ', 15),
                new Vector2(position.X,
                    position.Y + (graphics[this.unselectedBox].TextureData.Height*0.33f)),
                new Vector2(0.35f));

            controllerHint = graphics.Add("Textures/XBoxButtons",
                new Vector2(position.X + (graphics[this.unselectedBox].TextureData.Width*0.35f),
                    position.Y - (graphics[this.unselectedBox].TextureData.Height*0.32f)), 0.0f);
            graphics.SetScale(controllerHint, new Vector2(0.75f));

            readyText = text.Add("Fonts/MenuFont", "Ready?",
                new Vector2(position.X - (graphics[this.unselectedBox].TextureData.Width*0.3f),
                    position.Y - (graphics[this.unselectedBox].TextureData.Height*0.32f)), new Vector2(0.35f));

            joinText = text.Add("Fonts/MenuFont", "Join?",
                new Vector2(position.X - (graphics[this.unselectedBox].TextureData.Width*0.3f),
                    position.Y - (graphics[this.unselectedBox].TextureData.Height*0.32f)), new Vector2(0.35f));

            readyTimerText = text.Add("Fonts/MenuFont", new string(' ', 6),
                new Vector2(position.X - (graphics[this.unselectedBox].TextureData.Width*0.15f),
                    position.Y - (graphics[this.unselectedBox].TextureData.Height*0.32f)), new Vector2(0.35f), true);
            waitingForPlayersText = text.Add("Fonts/MenuFont", "Waiting for players", position, new Vector2(0.45f));

            // The sleeping animation starts at a frame chosen from this generator in Initialise,
            // so slots seeded at different ticks do not doze in step.
            random = new Random((int) DateTime.Now.Ticks);

            this.humanName = humanName;
            this.computerName = computerName;
        }

        internal InputDevice InputDevice { get; private set; }

        internal bool Joined { get; private set; }

        internal NetworkGamer NetworkGamer { get; private set; }

        /// <summary>
        /// The setter has an effect only while standing is set, and otherwise the assignment is
        /// dropped. For that reason, Stand and the falling branch of Update set standing before
        /// assigning to it.
        /// </summary>
        internal float Orientation
        {
            get { return orientation; }
            set
            {
                if (standing)
                {
                    // The previously shown direction is hidden before the value changes, so only
                    // one standing sprite is visible at a time.
                    graphics.SetVisible(standingChompy[(int) (orientation)], false);
                    orientation = value;
                    // The value wraps into [0, 16): for example, -0.5 becomes 15.5 (index 15) and
                    // 16.2 becomes 0.2 (index 0).
                    while (orientation < 0.0f)
                    {
                        orientation += (16.0f);
                    }
                    while (orientation >= 16)
                    {
                        orientation -= 16.0f;
                    }
                    graphics.SetVisible(standingChompy[(int) (orientation)], true);
                }
            }
        }

        internal bool Ready
        {
            get { return ready; }
            set
            {
                ready = value;
                if (ready)
                {
                    graphics.SetVisible(unselectedBox, false);
                    graphics.SetVisible(selectedBox, true);
                    text.SetVisible(readyText, false);
                }
                else
                {
                    graphics.SetVisible(unselectedBox, true);
                    graphics.SetVisible(selectedBox, false);
                    // When a player is un-readied, "Ready?" appears only for a slot that has been
                    // joined.
                    text.SetVisible(readyText, Joined);
                }
            }
        }

        /// <summary>
        /// Returns the slot to an empty, sleeping computer-player state. The ready field is cleared
        /// directly rather than through the property, so the box visibility is set explicitly
        /// further down.
        /// </summary>
        internal void Initialise()
        {
            Joined = false;
            ready = false;
            signedIn = false;
            InputDevice = null;
            NetworkGamer = null;

            SetComputerName();

            foreach (int standingFront in standingChompy)
            {
                graphics.SetVisible(standingFront, false);
            }
            text.SetVisible(readyText, false);
            text.SetVisible(joinText, true);
            readyTimeRemaining = 0.0f;
            text.SetVisible(waitingForPlayersText, false);
            text.SetVisible(readyTimerText, false);
            graphics.SetVisible(unselectedBox, true);
            graphics.SetVisible(selectedBox, false);
            graphics.SetVisible(wakingChompy, false);
            graphics.SetVisible(fallingChompy, false);
            graphics.SetVisible(sleepingChompy, true);
            // Starting at a random frame keeps sleeping chompies in different slots out of step
            // with each other.
            animation.SetCurrentFrame(sleepingChompyAnimation, random.Next(animation[sleepingChompyAnimation].NumberOfFrames));
            graphics.SetVisible(controllerHint, true);
            graphics.SetSourceRectangle(controllerHint, new Rectangle(320, 80, 80, 80));
            jumping = false;
            standing = false;
            Falling = false;
        }

        /// <summary>
        /// Local join. The label shows the device's ControllerName when the device is a
        /// BaseInputDevice, and humanName otherwise. The chompy then plays the waking jump.
        /// </summary>
        internal void Join(InputDevice inputDevice)
        {
            InputDevice = inputDevice;
            NetworkGamer = null;
            Join((inputDevice as BaseInputDevice) != null ? ((BaseInputDevice) inputDevice).ControllerName : humanName);
            Jump();
        }

        /// <summary>
        /// Network join. The gamertag becomes the label, and the ready countdown is inherited from
        /// any other slot belonging to a gamer on the same machine.
        /// </summary>
        internal void Join(InputDevice inputDevice, NetworkGamer gamer, PlayerSelectMenuItem[] menuItems)
        {
            InputDevice = inputDevice;
            NetworkGamer = gamer;
            Join(gamer.Gamertag);
            SetReadyTimer(menuItems);
            Jump();
        }

        /// <summary>
        /// Same as the network Join, except that the chompy skips the waking animation and stands
        /// facing the front straight away.
        /// </summary>
        internal void JoinNoJump(InputDevice inputDevice, NetworkGamer gamer, PlayerSelectMenuItem[] menuItems)
        {
            InputDevice = inputDevice;
            NetworkGamer = gamer;
            Join(gamer.Gamertag);
            SetReadyTimer(menuItems);
            Stand();
        }

        internal void JoinNoJump(InputDevice inputDevice)
        {
            InputDevice = inputDevice;
            NetworkGamer = null;
            Join((InputDevice as BaseInputDevice) != null
                ? ((BaseInputDevice) InputDevice).ControllerName
                : humanName);
            Stand();
        }

        /// <summary>
        /// The Ready property is used here rather than the field, so the box sprites swap back.
        /// </summary>
        internal void Leave()
        {
            if (Ready)
            {
                Ready = false;
            }

            InputDevice = null;
            NetworkGamer = null;
            signedIn = false;
            text.SetVisible(readyText, false);
            text.SetVisible(joinText, true);
            readyTimeRemaining = 0.0f;
            text.SetVisible(readyTimerText, false);

            if (computerName.Length > 0)
            {
                // Unlike SetComputerName, this writes the difficulty value's own string form in
                // front of the computer name.
                text.SetText(nameId, settings.GameConfiguration.Difficulty + " " + computerName);
            }
            else
            {
                text.SetText(nameId, string.Empty);
            }
            graphics.SetVisible(controllerHint, true);
            graphics.SetSourceRectangle(controllerHint, new Rectangle(320, 80, 80, 80));
            graphics.SetVisible(sleepingChompy, false);
            graphics.SetVisible(wakingChompy, false);
            fallingAnimationStarted = false;

            // A chompy already facing the front starts its falling animation at once. Otherwise,
            // the falling branch of Update first turns it back to direction 0.
            if (((int) Orientation) == 0)
            {
                graphics.SetVisible(fallingChompy, true);
                graphics.SetVisible(standingChompy[0], false);
                animation.SetCurrentFrame(fallingChompyAnimation, 0);
            }
            jumping = false;
            standing = false;
            Falling = true;
            Joined = false;
        }

        /// <summary>
        /// Called once per frame with the elapsed seconds. The order matters: the countdown and
        /// name are updated first, then the jump or fall state, and then standing rotation or the
        /// waiting display.
        /// </summary>
        internal void Update(float elapsedTime)
        {
            //Update the display for ready players in a network game.
            if (settings.NetworkManager.InSession && HostGamersReady())
            {
                // Starting at 31 means the first whole-second value shown is 30 once the first
                // frame's time has been subtracted (for example, 31 - 0.016 truncates to 30).
                if (readyTimeRemaining == 0.0f)
                {
                    readyTimeRemaining = 31.0f;
                }

                readyTimeRemaining -= elapsedTime;

                // The countdown is shown only for a joined, not-ready network gamer whose machine
                // is not the host's.
                if ((NetworkGamer != null) && !HostMachinePlayer() && Joined && !Ready)
                {
                    text.SetVisible(readyTimerText, true);

                    if (readyTimeRemaining <= 1.0f)
                    {
                        // The timer is zeroed so that "00" is shown, and on the next frame the
                        // 31-second countdown restarts if the conditions still hold. Only the host
                        // removes the gamer's machine from the session.
                        readyTimeRemaining = 0.0f;
                        UpdateReadyTimerText((int) readyTimeRemaining);

                        if (settings.NetworkManager.Session.IsHost)
                        {
                            NetworkGamer.Machine.RemoveFromSession();
                        }
                    }
                    else
                    {
                        UpdateReadyTimerText((int) readyTimeRemaining);
                    }
                }
                else
                {
                    text.SetVisible(readyTimerText, false);
                }
            }
            else
            {
                // Leaving the session, or any host gamer not being ready, cancels the countdown.
                readyTimeRemaining = 0.0f;
                text.SetVisible(readyTimerText, false);
            }

            // An empty slot rewrites its computer label every frame, so difficulty changes appear
            // immediately.
            if ((NetworkGamer == null) && (InputDevice == null))
            {
                SetComputerName();
            }

            if ((NetworkGamer == null) && (InputDevice != null))
            {
                XBoxGamePad inputDevice = InputDevice as XBoxGamePad;
                // Only an XBoxGamePad is checked for a signed-in gamer. Any other device yields
                // null here, which restores humanName if a gamertag was showing.
                SignedInGamer signedInGamer = inputDevice != null ? Gamer.SignedInGamers[inputDevice.PlayerIndex] : null;
                if (signedInGamer != null)
                {
                    if (signedIn == false)
                    {
                        text.SetText(nameId, signedInGamer.Gamertag);
                        signedIn = true;
                    }
                }
                else if (signedIn)
                {
                    text.SetText(nameId, humanName);
                    signedIn = false;
                }
            }

            // The connection icon is refreshed every frame from the current round-trip time.
            if ((InputDevice != null) && (NetworkGamer != null))
            {
                SetNetworkBars();
            }

            // The jump ends once the waking animation has passed its middle frame and then wrapped
            // back to its first half. With 10 frames, the flag is set at frame 6 or later and the
            // jump finishes when the frame is 5 or lower again.
            if (jumping)
            {
                SpriteSheetAnimationData animationData = animation[wakingChompyAnimation];
                if (animationData.CurrentFrame > (animation[wakingChompyAnimation].NumberOfFrames / 2))
                {
                    wakingAnimationStarted = true;
                }
                else if (wakingAnimationStarted)
                {
                    graphics.SetVisible(wakingChompy, false);
                    jumping = false;
                    standing = true;
                    // Here orientation is set through the field. The standing block below then
                    // goes through the setter in this same call, and that makes the front-facing
                    // sprite visible.
                    orientation = 0.0f;
                }
            }
            else if (Falling)
            {
                if (((int) Orientation) != 0)
                {
                    // standing is raised only for this block so that the Orientation setter takes
                    // effect, and it is cleared again afterwards.
                    standing = true;
                    // The chompy turns toward whichever end of [0, 16) is nearer: from 8 upward it
                    // counts up toward 16, and below 8 it counts down toward 0. The step is 1 /
                    // (100 × elapsed), so at 60 fps each frame moves it by 0.6.
                    float newOrientation = Orientation + ((Orientation >= (16.0f/2) ? +1.0f : -1.0f)/(100.0f*elapsedTime));
                    // Falling below 1 or reaching 16 means the chompy faces the front, so it snaps
                    // to direction 0 and the falling sprite takes over from the standing one.
                    if ((newOrientation < 1.0f) || (newOrientation >= 16))
                    {
                        Orientation = 0.0f;
                        graphics.SetVisible(fallingChompy, true);
                        graphics.SetVisible(standingChompy[0], false);
                        animation.SetCurrentFrame(fallingChompyAnimation, 0);
                    }
                    else
                    {
                        Orientation = newOrientation;
                    }
                    standing = false;
                }
                else
                {
                    // The same halfway-then-wrap test as the jump decides when the fall has played
                    // once, and then the sleeping animation restarts at frame 0.
                    SpriteSheetAnimationData animationData = animation[fallingChompyAnimation];
                    if (animationData.CurrentFrame > (animationData.NumberOfFrames/2))
                    {
                        fallingAnimationStarted = true;
                    }
                    else if (fallingAnimationStarted)
                    {
                        graphics.SetVisible(fallingChompy, false);
                        graphics.SetVisible(sleepingChompy, true);
                        animation.SetCurrentFrame(sleepingChompyAnimation, 0);
                        Falling = false;
                    }
                }
            }

            if (standing)
            {
                // The chompy turns by the sign of RotationDelta at 1 / (160 × elapsed) per frame,
                // which is about 0.375 at 60 fps. The setter then wraps the result and shows the
                // matching direction.
                Orientation = Orientation +
                              (RotationDelta != 0.0f
                                  ? RotationDelta/Math.Abs(RotationDelta)/(160.0f*elapsedTime)
                                  : 0.0f);
            }
            else if (!Falling && !jumping && settings.NetworkManager.InSession)
            {
                // When session property 0 holds 1, a sleeping slot is dimmed to 40% alpha and
                // "Waiting for players" is shown. Any other value, or no value, shows the slot
                // normally.
                int? sessionProperties = settings.NetworkManager.SessionProperties[0];
                if (sessionProperties != null && sessionProperties.Value == 1)
                {
                    graphics.SetAlpha(sleepingChompy, 0.4f);
                    text.SetVisible(waitingForPlayersText, true);
                }
                else
                {
                    graphics.SetAlpha(sleepingChompy, 1.0f);
                    text.SetVisible(waitingForPlayersText, false);
                }
            }
            else
            {
                graphics.SetAlpha(sleepingChompy, 1.0f);
                text.SetVisible(waitingForPlayersText, false);
            }
        }

        /// <summary>
        /// Returns false outside a session. Inside one, it returns true only if every gamer on the
        /// host's machine is ready, and also when that machine has no gamers.
        /// </summary>
        private bool HostGamersReady()
        {
            bool ready = false;
            if (settings.NetworkManager.InSession)
            {
                ready = true;
                foreach (NetworkGamer networkGamer in settings.NetworkManager.Session.Host.Machine.Gamers)
                {
                    if (!networkGamer.IsReady)
                    {
                        ready = false;
                    }
                }
            }

            return ready;
        }

        /// <summary>
        /// Compares gamers by reference against this slot's gamer. It reads the session without
        /// checking InSession, so it must only be called while in a session, as Update does.
        /// </summary>
        private bool HostMachinePlayer()
        {
            foreach (NetworkGamer networkGamer in settings.NetworkManager.Session.Host.Machine.Gamers)
            {
                if (networkGamer == NetworkGamer)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shared by all join paths. It sets the label and Joined, chooses the controller icon
        /// region from the gamepad's player index or the keyboard's controller number, and swaps
        /// "Join?" for "Ready?".
        /// </summary>
        private void Join(string name)
        {
            text.SetText(nameId, name);
            Joined = true;

            if (InputDevice != null)
            {
                XBoxGamePad xboxGamepad = InputDevice as XBoxGamePad;
                if (xboxGamepad != null)
                {
                    if (xboxGamepad.PlayerIndex == PlayerIndex.One)
                    {
                        graphics.SetSourceRectangle(controllerHint, new Rectangle(0, 80, 80, 80));
                    }
                    else if (xboxGamepad.PlayerIndex == PlayerIndex.Two)
                    {
                        graphics.SetSourceRectangle(controllerHint, new Rectangle(80, 80, 80, 80));
                    }
                    else if (xboxGamepad.PlayerIndex == PlayerIndex.Three)
                    {
                        graphics.SetSourceRectangle(controllerHint, new Rectangle(160, 80, 80, 80));
                    }
                    else if (xboxGamepad.PlayerIndex == PlayerIndex.Four)
                    {
                        graphics.SetSourceRectangle(controllerHint, new Rectangle(240, 80, 80, 80));
                    }
                }
                else
                {
                    // Any device that is not a gamepad must be a BaseInputDevice, because this
                    // direct cast throws otherwise. Controller numbers other than 1 and 2 share
                    // the last icon.
                    BaseInputDevice keyboard = (BaseInputDevice) InputDevice;
                    if (keyboard.ControllerNumber == 1)
                    {
                        graphics.SetSourceRectangle(controllerHint, new Rectangle(720, 0, 80, 80));
                    }
                    else if (keyboard.ControllerNumber == 2)
                    {
                        graphics.SetSourceRectangle(controllerHint, new Rectangle(640, 0, 80, 80));
                    }
                    else
                    {
                        graphics.SetSourceRectangle(controllerHint, new Rectangle(560, 0, 80, 80));
                    }
                }
            }
            else if (NetworkGamer != null)
            {
                SetNetworkBars();
            }
            text.SetVisible(joinText, false);
            text.SetVisible(readyText, true);
        }

        /// <summary>
        /// Hides the sleeping and falling sprites, shows the waking sprite and sets jumping. Update
        /// then finishes the jump and switches the chompy to standing.
        /// </summary>
        private void Jump()
        {
            graphics.SetVisible(sleepingChompy, false);
            graphics.SetVisible(wakingChompy, true);
            graphics.SetVisible(fallingChompy, false);
            wakingAnimationStarted = false;

            int currentFrame = 0;
            if (Falling)
            {
                SpriteSheetAnimationData animationData = animation[fallingChompyAnimation];
                // An interrupted fall starts the waking animation at the mirrored frame. For
                // example, with 10 falling frames and the current frame at 3, the waking animation
                // starts at frame 6.
                currentFrame = animationData.NumberOfFrames - animationData.CurrentFrame - 1;
            }
            animation.SetCurrentFrame(wakingChompyAnimation, currentFrame);
            jumping = true;
            Falling = false;
        }

        /// <summary>
        /// When computerName is empty the label is cleared. Otherwise it reads as the difficulty
        /// word, a space and then the computer name, for example "Hard" followed by the name.
        /// </summary>
        private void SetComputerName()
        {
            if (computerName.Length > 0)
            {
                if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Easy)
                {
                    text.SetText(nameId, "Easy");
                }
                else if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Normal)
                {
                    text.SetText(nameId, "Normal");
                }
                else if (settings.GameConfiguration.Difficulty == Configuration.DifficultySetting.Hard)
                {
                    text.SetText(nameId, "Hard");
                }
                text.Append(nameId, " ");
                text.Append(nameId, computerName);
            }
            else
            {
                text.SetText(nameId, string.Empty);
            }
        }

        private void SetNetworkBars()
        {
            // The round-trip time picks one of four icon regions: over 100 ms, over 60 up to 100,
            // over 20 up to 60, and 0 up to 20. For example, 45 ms selects the region at x = 560.
            if (NetworkGamer.RoundtripTime > TimeSpan.FromMilliseconds(100))
            {
                graphics.SetSourceRectangle(controllerHint, new Rectangle(400, 80, 80, 80));
            }
            else if ((NetworkGamer.RoundtripTime > TimeSpan.FromMilliseconds(60))
                     && (NetworkGamer.RoundtripTime <= TimeSpan.FromMilliseconds(100)))
            {
                graphics.SetSourceRectangle(controllerHint, new Rectangle(480, 80, 80, 80));
            }
            else if ((NetworkGamer.RoundtripTime > TimeSpan.FromMilliseconds(20))
                     && (NetworkGamer.RoundtripTime <= TimeSpan.FromMilliseconds(60)))
            {
                graphics.SetSourceRectangle(controllerHint, new Rectangle(560, 80, 80, 80));
            }
            else if ((NetworkGamer.RoundtripTime >= TimeSpan.Zero)
                     && (NetworkGamer.RoundtripTime <= TimeSpan.FromMilliseconds(20)))
            {
                graphics.SetSourceRectangle(controllerHint, new Rectangle(640, 80, 80, 80));
            }
        }

        /// <summary>
        /// A gamer joining from a machine that already has a slot takes over that slot's countdown,
        /// so gamers on one machine share a single deadline. If several slots match, the last one
        /// wins, and if none match the timer stays at zero.
        /// </summary>
        private void SetReadyTimer(IEnumerable<PlayerSelectMenuItem> menuItems)
        {
            if (settings.NetworkManager.InSession && (NetworkGamer != null))
            {
                readyTimeRemaining = 0.0f;
                foreach (NetworkGamer networkGamer in NetworkGamer.Machine.Gamers)
                {
                    foreach (PlayerSelectMenuItem playerSelect in menuItems)
                    {
                        if (playerSelect != this)
                        {
                            if (networkGamer == playerSelect.NetworkGamer)
                            {
                                readyTimeRemaining = playerSelect.readyTimeRemaining;
                            }
                        }
                    }
                }
            }
        }

        private void Stand()
        {
            graphics.SetVisible(sleepingChompy, false);
            graphics.SetVisible(wakingChompy, false);
            graphics.SetVisible(fallingChompy, false);
            // standing has to be set before Orientation is assigned, because otherwise the setter
            // ignores the value and no standing sprite becomes visible.
            jumping = false;
            standing = true;
            Orientation = 0.0f;
        }

        /// <summary>
        /// Writes exactly two digits after the dots: 7 seconds becomes " ...07" and 30 seconds
        /// becomes " ...30".
        /// </summary>
        private void UpdateReadyTimerText(int seconds)
        {
            text.SetText(readyTimerText, " ...");
            text.Append(readyTimerText, seconds/10);
            text.Append(readyTimerText, seconds%10);
        }
    }
}
