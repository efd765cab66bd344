/*
 * Shows the end-of-match results for up to four players. It ranks them by score, places each
 * player's victory or defeat figure on a podium row, and lets each player toggle a personal stats
 * panel. The constructor builds every sprite, animation, text entry and button once and leaves the
 * figures hidden. Initialise recomputes ranks and visibility from the shared settings each time
 * the screen is entered, and Update and HandleInput then run every frame. In a network session the
 * host repeatedly sends GameOver until every remote machine answers with OnGameOverScreen, and
 * only then reveals the Play Again button; stats toggles and the ChangeLevel command use the same
 * packet writer and reader held by settings.NetworkManager.
 */
namespace LorlaZa.ChompyChompChomp.Screens
{
    #region Using Statements

    using System;
    using System.Collections.Generic;
    using Levels;
    using MenuItems;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Net;
    using SandwichComponents.Entities;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Sound;
    using SandwichComponents.SpriteSheetAnimation;
    using SandwichComponents.Text;
    using SandwichFramework;
    using SandwichFramework.Input;
    using SandwichFramework.Input.Pc;
    using SandwichFramework.Resources;

    #endregion
 
    /// <summary>
    /// The per-player arrays below are indexed by player slot and hold four handles each, so the
    /// loops bounded by GameSession.MaxPlayers rely on that constant not exceeding four.
    /// </summary>
    internal sealed class MultiplayerGameOverScreen : Screen
    {
        /// <summary>
        /// Used for two timings: the gap between GameOver broadcasts while the host waits, and the
        /// per-frame time of every player animation. With frames of 0.02 s, the broadcast
        /// accumulator first passes 1/30 s on the second frame (0.04 s) and keeps the 0.0067 s
        /// remainder.
        /// </summary>
        private const float SendingInterval = 1f / 30f;
 
        #region Fields

        /// <summary>
        /// The sound handles below are returned by sound.Add in the constructor and passed back to
        /// sound.Play or sound.PlayMusic.
        /// </summary>
        private readonly int advanceSound;
        private readonly SpriteSheetAnimationComponent animation;
        /// <summary>
        /// Scratch buffer rebuilt for each player before it is handed to that player's StatsPage.
        /// The first half comes from the player's own Chomped array and the second half from each
        /// opponent's Chomped entry for that player.
        /// </summary>
        private readonly int[] chompedStats;
        private readonly int[] crowns;
        private readonly int[] defeatAntennas;
        private readonly int[] defeatChompy;
        private readonly int gameStatsMusic;
        private readonly Graphics2DComponent graphics;
        /// <summary>
        /// Taken when the host, or an offline player, presses Start.
        /// </summary>
        private readonly ScreenTransition hostPlayAgain;
        private readonly int menuSound;
        private readonly string[] messageBoxButtons;
        private readonly AsyncCallback messageBoxEnd;
        /// <summary>
        /// Podium sprite handles in player-slot order; Initialise swaps their textures so each slot
        /// shows the podium for the rank it earned.
        /// </summary>
        private readonly int[] podium;
        /// <summary>
        /// Ordered by rank, first place first, and indexed by the rank counter in Initialise.
        /// </summary>
        private readonly string[] podiumTextures;
        /// <summary>
        /// Column centre for each player slot, shared by that slot's score text, podium, stats
        /// panel and stats button.
        /// </summary>
        private readonly float[] positionsX;
        /// <summary>
        /// Standing height for each rank, with first place highest on screen.
        /// </summary>
        private readonly float[] positionsY;
        /// <summary>
        /// Taken when the network session ends under this screen; B/Back goes through
        /// quitConfirmation instead.
        /// </summary>
        private readonly ScreenTransition quit;
        private readonly ScreenTransition quitConfirmation;
        /// <summary>
        /// Keyed by network gamer id and false until the host hears that the gamer's machine has
        /// reached this screen. Only the host consults it.
        /// </summary>
        private readonly Dictionary<byte, bool> readyPlayers;
        /// <summary>
        /// Taken by a client when a ChangeLevel packet arrives.
        /// </summary>
        private readonly ScreenTransition remotePlayAgain;
        private readonly ResourcePool resourcePool;
        private readonly int retreatSound;
        private readonly int[] scoreText;
        /// <summary>
        /// Distinct scores, highest first, rebuilt in Initialise; a score's position in this list
        /// is the rank shared by every player holding it.
        /// </summary>
        private readonly List<int> scores;
        private readonly Settings.ChompyChompChompSettings settings;
        private readonly int[] shadows;
        private readonly SoundComponent sound;
        private readonly int startButton;
        private readonly StatsPage[] stats;
        private readonly int[] statsButtons;
        private readonly TextComponent text;
        private readonly int[] victoryAntennas;
        private readonly int[] victoryChompy;
        private readonly XBoxButtonFactory xboxButtonFactory;
        /// <summary>
        /// Time accumulated since the last GameOver broadcast.
        /// </summary>
        private float sendTime;
        /// <summary>
        /// True from Initialise until the Play Again button is revealed. While it is true, Start is
        /// ignored and the host keeps broadcasting GameOver.
        /// </summary>
        private bool waitingForPlayers;

        #endregion
 
        #region Constructors

        /// <summary>
        /// All layout is derived from resourcePool.ScreenBounds here, once, and every handle is
        /// kept in a readonly field for Initialise and Update to adjust later.
        /// </summary>
        internal MultiplayerGameOverScreen(ResourcePool resourcePool, Settings.ChompyChompChompSettings settings,
                                           ScreenTransition hostPlayAgain, ScreenTransition remotePlayAgain,
                                           ScreenTransition quitConfirmation, ScreenTransition quit)
        {
            this.resourcePool = resourcePool;
            this.settings = settings;
            this.hostPlayAgain = hostPlayAgain;
            this.remotePlayAgain = remotePlayAgain;
            this.quitConfirmation = quitConfirmation;
            this.quit = quit;
            // The one-button list and the callback delegate are created once and reused for every
            // "Session Ended" message box.
            messageBoxButtons = new[] {"OK"};
            messageBoxEnd = MessageBoxEnd;
            graphics = new Graphics2DComponent(resourcePool);
            animation = new SpriteSheetAnimationComponent(graphics);
            text = new TextComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            gameStatsMusic = sound.Add("Audio/ChompyGameStatsMusic");
            advanceSound = sound.Add("Audio/Menu/Advance");
            retreatSound = sound.Add("Audio/Menu/Retreat");
            menuSound = sound.Add("Audio/Menu/Pip", SoundLimit.High);
            // Splits the screen width into eighths, and the four columns sit at 1.6, 3.2, 4.8 and
            // 6.4 eighths. A 1280-pixel-wide screen gives x = 256, 512, 768 and 1024.
            float multiplier = resourcePool.ScreenBounds.Width / 8f;
            // One entry per possible remote gamer, hence capacity MaxPlayers - 1.
            readyPlayers = new Dictionary<byte, bool>(GameSession.MaxPlayers - 1);
            scores = new List<int>();
            //
            // Background 
            //
            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            //
            // Text
            //
            positionsX = new[]
                         {
                             multiplier*1.6f, multiplier*3.2f, multiplier*4.8f, multiplier*6.4f
                         };
            // Two entries per opponent of a single player: MaxPlayers - 1 for counts taken from
            // the player's own array and MaxPlayers - 1 for counts taken from the opponents'
            // arrays.
            chompedStats = new int[GameSession.MaxPlayers*2 - 2];
            // Vertical anchor for podiums, stats panels and rank heights. At 720 pixels tall it is
            // 342, giving rank heights of 209, 287, 365 and 443.
            float statsOffset = resourcePool.ScreenBounds.Height*0.475f;
            // Each score text starts as four spaces at y = 0; Initialise replaces the string and
            // moves it above the player's rank height.
            scoreText = new[]
                        {
                            text.Add("Fonts/Red", new string(' ', 4), new Vector2(positionsX[0], 0), new Vector2(0.7f)),
                            text.Add("Fonts/Blue", new string(' ', 4), new Vector2(positionsX[1], 0), new Vector2(0.7f)),
                            text.Add("Fonts/Orange", new string(' ', 4), new Vector2(positionsX[2], 0), new Vector2(0.7f)),
                            text.Add("Fonts/Purple", new string(' ', 4), new Vector2(positionsX[3], 0), new Vector2(0.7f))
                        };
            //
            // Podiums
            //
            positionsY = new[]
                         {
                             statsOffset - 133,
                             statsOffset - 55,
                             statsOffset + 23,
                             statsOffset + 101
                         };
            podiumTextures = new[]
                             {
                                 "Textures/WinScreen/Podium1st", "Textures/WinScreen/Podium2nd",
                                 "Textures/WinScreen/Podium3rd", "Textures/WinScreen/Podium4th"
                             };
            // Each podium starts with the texture matching its slot index, and Initialise replaces
            // it with the texture for the rank the slot earns.
            podium = new[]
                     {
                         graphics.Add(podiumTextures[0], new Vector2(positionsX[0], statsOffset), 0.9f),
                         graphics.Add(podiumTextures[1], new Vector2(positionsX[1], statsOffset), 0.9f),
                         graphics.Add(podiumTextures[2], new Vector2(positionsX[2], statsOffset), 0.9f),
                         graphics.Add(podiumTextures[3], new Vector2(positionsX[3], statsOffset), 0.9f)
                     };
            //
            // Shadows
            //
            shadows = new[]
                      {
                          graphics.Add("Textures/PickUps/PickupShadow", Vector2.Zero, 0.8f),
                          graphics.Add("Textures/PickUps/PickupShadow", Vector2.Zero, 0.8f),
                          graphics.Add("Textures/PickUps/PickupShadow", Vector2.Zero, 0.8f),
                          graphics.Add("Textures/PickUps/PickupShadow", Vector2.Zero, 0.8f)
                      };
            // Shadows are drawn at 40% opacity.
            foreach (int i in shadows)
            {
                graphics.SetAlpha(i, 0.4f);
            }
            //
            // Chompy
            //
            victoryChompy = new[]
                            {
                                graphics.Add("Textures/Players/Victory", Vector2.Zero, 0.7f),
                                graphics.Add("Textures/Players/Victory", Vector2.Zero, 0.7f),
                                graphics.Add("Textures/Players/Victory", Vector2.Zero, 0.7f),
                                graphics.Add("Textures/Players/Victory", Vector2.Zero, 0.7f)
                            };
            defeatChompy = new[]
                           {
                               graphics.Add("Textures/Players/Defeat", Vector2.Zero, 0.7f),
                               graphics.Add("Textures/Players/Defeat", Vector2.Zero, 0.7f),
                               graphics.Add("Textures/Players/Defeat", Vector2.Zero, 0.7f),
                               graphics.Add("Textures/Players/Defeat", Vector2.Zero, 0.7f)
                           };
            //
            // Antennas
            //
            victoryAntennas = new[]
                              {
                                  graphics.Add("Textures/Players/Antenna/Victory", Vector2.Zero, 0.65f),
                                  graphics.Add("Textures/Players/Antenna/Victory", Vector2.Zero, 0.65f),
                                  graphics.Add("Textures/Players/Antenna/Victory", Vector2.Zero, 0.65f),
                                  graphics.Add("Textures/Players/Antenna/Victory", Vector2.Zero, 0.65f)
                              };
            defeatAntennas = new[]
                             {
                                 graphics.Add("Textures/Players/Antenna/Defeat", Vector2.Zero, 0.65f),
                                 graphics.Add("Textures/Players/Antenna/Defeat", Vector2.Zero, 0.65f),
                                 graphics.Add("Textures/Players/Antenna/Defeat", Vector2.Zero, 0.65f),
                                 graphics.Add("Textures/Players/Antenna/Defeat", Vector2.Zero, 0.65f)
                             };
            //
            // Crowns
            //
            crowns = new[]
                     {
                         graphics.Add("Textures/Players/Crown/Victory", Vector2.Zero, 0.65f),
                         graphics.Add("Textures/Players/Crown/Victory", Vector2.Zero, 0.65f),
                         graphics.Add("Textures/Players/Crown/Victory", Vector2.Zero, 0.65f),
                         graphics.Add("Textures/Players/Crown/Victory", Vector2.Zero, 0.65f)
                     };
            //
            // Stats
            //
            stats = new[]
                    {
                        new StatsPage(this.settings, 0, resourcePool.ScreenBounds, graphics, text,
                                      new Vector2(positionsX[0], statsOffset), "Textures/WinScreen/StatsBox",
                                      "Textures/WinScreen/ChompHeads", "Fonts/MenuFontDark", "Fonts/Red"),
                        new StatsPage(this.settings, 1, resourcePool.ScreenBounds, graphics, text,
                                      new Vector2(positionsX[1], statsOffset), "Textures/WinScreen/StatsBox",
                                      "Textures/WinScreen/ChompHeads", "Fonts/MenuFontDark", "Fonts/Blue"),
                        new StatsPage(this.settings, 2, resourcePool.ScreenBounds, graphics, text,
                                      new Vector2(positionsX[2], statsOffset), "Textures/WinScreen/StatsBox",
                                      "Textures/WinScreen/ChompHeads", "Fonts/MenuFontDark", "Fonts/Orange"),
                        new StatsPage(this.settings, 3, resourcePool.ScreenBounds, graphics, text,
                                      new Vector2(positionsX[3], statsOffset), "Textures/WinScreen/StatsBox",
                                      "Textures/WinScreen/ChompHeads", "Fonts/MenuFontDark", "Fonts/Purple")
                    };

            // Seeded from the current tick count, so each construction starts the figures'
            // animations at different frames.
            var random = new Random((int) DateTime.Now.Ticks);
            for (int i = 0; i < GameSession.MaxPlayers; i++)
            {
                graphics.SetVisible(victoryChompy[i], false);
                graphics.SetVisible(defeatChompy[i], false);
                graphics.SetVisible(victoryAntennas[i], false);
                graphics.SetVisible(defeatAntennas[i], false);
                graphics.SetVisible(crowns[i], false);
                // The offsets lift the body 39 pixels and the antenna and crown 79 pixels above a
                // shared point, so Initialise can give all the parts the same position and they
                // stack correctly.
                graphics.SetOffset(victoryChompy[i], new Vector2(0, -39));
                graphics.SetOffset(defeatChompy[i], new Vector2(0, -39));
                graphics.SetOffset(victoryAntennas[i], new Vector2(0, -79));
                graphics.SetOffset(defeatAntennas[i], new Vector2(0, -79));
                graphics.SetOffset(crowns[i], new Vector2(0, -79));
                // The body sheets hold one band 176 pixels tall per player slot, starting at y =
                // 176 * i. Slot 2, for example, reads its frames from the band at y = 352.
                int victory = animation.Add(victoryChompy[i], SendingInterval, 128, 88,
                                            new Rectangle(0, 176*i, 128*12, 176));
                int defeat = animation.Add(defeatChompy[i], SendingInterval, 108, 88, new Rectangle(0, 176*i, 108*12,
                                                                                                    176));
                // The antenna and crown animations have no source region, so all slots share the
                // same frames.
                int victoryAntenna = animation.Add(victoryAntennas[i], SendingInterval, 88, 48);
                int defeatAntenna = animation.Add(defeatAntennas[i], SendingInterval, 28, 48);
                int crown = animation.Add(crowns[i], SendingInterval, 102, 48);
                // One random start frame is applied to all five parts of the slot so body, antenna
                // and crown move in step. This relies on every part having at least as many frames
                // as the victory body.
                int frame = random.Next(animation[victory].NumberOfFrames);
                animation.SetCurrentFrame(victory, frame);
                animation.SetCurrentFrame(defeat, frame);
                animation.SetCurrentFrame(victoryAntenna, frame);
                animation.SetCurrentFrame(defeatAntenna, frame);
                animation.SetCurrentFrame(crown, frame);
            }
            //
            // Buttons
            //
            xboxButtonFactory = new XBoxButtonFactory(graphics, text);
            // Places one Stats prompt under each column, 31% of the screen height below the stats
            // anchor. Initialise hides the prompts for slots without an input device and may
            // change their button image.
            statsButtons = new[]
                           {
                               xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                                        Buttons.A,
                                                        new Vector2(positionsX[0],
                                                                    statsOffset + resourcePool.ScreenBounds.Height*0.31f),
                                                        new Vector2(0.4f), "Fonts/MenuFontDark", "Stats"),
                               xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                                        Buttons.A,
                                                        new Vector2(positionsX[1],
                                                                    statsOffset + resourcePool.ScreenBounds.Height*0.31f),
                                                        new Vector2(0.4f), "Fonts/MenuFontDark", "Stats"),
                               xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                                        Buttons.A,
                                                        new Vector2(positionsX[2],
                                                                    statsOffset + resourcePool.ScreenBounds.Height*0.31f),
                                                        new Vector2(0.4f), "Fonts/MenuFontDark", "Stats"),
                               xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                                        Buttons.A,
                                                        new Vector2(positionsX[3],
                                                                    statsOffset + resourcePool.ScreenBounds.Height*0.31f),
                                                        new Vector2(0.4f), "Fonts/MenuFontDark", "Stats")
                           };
            // Puts the stats prompts and score texts at the shadows' depth, in front of the
            // podiums.
            for (int i = 0; i < GameSession.MaxPlayers; i++)
            {
                xboxButtonFactory.SetLayerDepth(statsButtons[i], 0.8f);
                text.SetLayerDepth(scoreText[i], 0.8f);
            }
            // Hidden in Initialise and shown by ShowButtons once no remote player is still
            // awaited.
            startButton = xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                                   Buttons.Start,
                                                   new Vector2(resourcePool.ScreenBounds.Width*0.2f,
                                                               resourcePool.ScreenBounds.Height*0.875f),
                                                   new Vector2(0.5f), "Fonts/MenuFontDark", "Play Again");
            // The Quit prompt is never changed later, so its handle is not kept.
            xboxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                     Buttons.B,
                                     new Vector2(resourcePool.ScreenBounds.Width*0.82f,
                                                 resourcePool.ScreenBounds.Height*0.875f),
                                     new Vector2(0.5f), "Fonts/MenuFontDark", "Quit");
        }
        #endregion

        #region Event Members

        /// <summary>
        /// Completes the asynchronous message box shown when the host leaves; the dialog's result
        /// is not used.
        /// </summary>
        private static void MessageBoxEnd(IAsyncResult result)
        {
            SandwichGame.Platform.EndShowMessageBox(result);
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// BackToFront draws higher layer depths first. Podiums (0.9) therefore sit behind shadows,
        /// prompts and score text (0.8), which sit behind bodies (0.7), with antennas and crowns
        /// (0.65) in front.
        /// </summary>
        protected override void Draw(SpriteBatch spriteBatch)
        {
            // Graphics and text share one Begin/End pair, so SpriteBatch depth-sorts their sprites
            // together.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// At most one of the three branches runs per frame: an A press takes precedence over
        /// B/Back, and B/Back over Start.
        /// </summary>
        protected override void HandleInput()
        {
            InputDevice device;
            InputDevice controllingDevice = null;
            // The controlling device is the input device of the first slot that has one; it also
            // acts for every slot that has none.
            for (int i = 0; controllingDevice == null && i < GameSession.MaxPlayers; i++)
            {
                if (settings.PlayerSettings[i].InputDevice != null)
                {
                    controllingDevice = settings.PlayerSettings[i].InputDevice;
                }
            }
            //
            // Toggle stats page
            //
            if (Input.ButtonPressed(Buttons.A, out device))
            {
                // The sound plays once even if a single press toggles several panels.
                bool playSound = false;
                for (int i = 0; i < settings.PlayerSettings.Length; i++)
                {
                    // A slot matches when its own device pressed A, or when it has no device and
                    // the press came from the controlling device. With devices only on slots 0 and
                    // 1, pressing A on slot 0's device toggles panels 0, 2 and 3.
                    if ((settings.PlayerSettings[i].InputDevice != null && settings.PlayerSettings[i].InputDevice == device)
                        || (settings.PlayerSettings[i].InputDevice == null && device == controllingDevice))
                    {
                        playSound = true;
                        stats[i].Toggle();
                        // Each toggled slot index is sent to the clients, whose Update applies the
                        // same toggle.
                        if (settings.NetworkManager.InSession)
                        {
                            settings.NetworkManager.PacketWriter.Write(PacketType.ToggleStats);
                            settings.NetworkManager.PacketWriter.Write((byte) i);
                            settings.NetworkManager.SendToClients(SendDataOptions.Reliable);
                        }
                    }
                }
                if (playSound)
                {
                    sound.Play(menuSound);
                }
            }
            //
            // Quit to main menu
            //
            else if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                // Quitting passes through a confirmation transition rather than going straight to
                // the quit transition.
                sound.Play(retreatSound);
                quitConfirmation.Transition();
            }
            //
            // Return to game
            //
            else if (!settings.NetworkManager.InSession || settings.NetworkManager.Session.IsHost)
            {
                // Start is ignored while waitingForPlayers is set, so in a session the host cannot
                // restart before every remote machine has reported in.
                if (!waitingForPlayers && settings.ControllingPlayer.ButtonPressed(Buttons.Start))
                {
                    sound.Play(advanceSound);
                    sound.StopMusic();
                    // In a session the host ends the current game and tells the clients to change
                    // level before making its own transition; clients respond to ChangeLevel in
                    // Update.
                    if (settings.NetworkManager.InSession)
                    {
                        settings.NetworkManager.EndGame();
                        settings.NetworkManager.PacketWriter.Write(PacketType.ChangeLevel);
                        settings.NetworkManager.SendToClients(SendDataOptions.Reliable);
                    }
                    hostPlayAgain.Transition();
                }
            }
        }

        /// <summary>
        /// Runs on each entry to the screen and resets every piece of per-match state here from the
        /// current settings: ready flags, scores, visibility, podium textures and stats panels.
        /// </summary>
        protected override void Initialise()
        {
            sound.PlayMusic(gameStatsMusic);
            LevelData lvl = resourcePool.Get<LevelData>("LevelData");
            foreach (int crown in crowns)
            {
                // The crown texture path is built from the level's Hat value, so the crowns follow
                // the current level.
                graphics.SetTexture(crown, string.Format("Textures/Players/{0}/Victory", lvl.Hat));
            }
            // Start stays hidden until Update decides the wait is over.
            xboxButtonFactory.SetVisible(startButton, false);
            waitingForPlayers = true;
            readyPlayers.Clear();
            // Every remote gamer starts as not ready; offline the dictionary stays empty.
            if (settings.NetworkManager.InSession)
            {
                foreach (NetworkGamer gamer in settings.NetworkManager.Session.RemoteGamers)
                {
                    readyPlayers.Add(gamer.Id, false);
                }
            }
            // Only distinct scores are kept, so tied players share a rank.
            scores.Clear();
            for (int i = 0; i < GameSession.MaxPlayers; i++)
            {
                if (!scores.Contains(settings.PlayerSettings[i].Score))
                {
                    scores.Add(settings.PlayerSettings[i].Score);
                }
            }
            // Sort followed by Reverse gives highest first. Scores 5, 3, 5 and 1 give [5, 3, 1]:
            // slots 0 and 2 take rank 0 and both win, slot 1 takes rank 1 and slot 3 takes rank 2,
            // and the fourth podium texture goes unused.
            scores.Sort();
            scores.Reverse();
            // j is the rank of the current distinct score, and victory is true only for the first,
            // highest one.
            int j = 0;
            bool victory = true;
            foreach (int score in scores)
            {
                // Every slot is visited for every distinct score, but only the slots holding that
                // score are placed. Each slot's stats panel is initialised again on every pass.
                for (int i = 0; i < GameSession.MaxPlayers; i++)
                {
                    int index = 0;
                    chompedStats.Initialize();
                    // index counts the opponents of slot i in slot order, skipping i. For i = 1,
                    // slots 0, 2 and 3 land at index 0, 1 and 2, and their second-half counts land
                    // three entries later.
                    for (int k = 0; k < GameSession.MaxPlayers; k++)
                    {
                        if (i != k)
                        {
                            chompedStats[index] = settings.PlayerSettings[i].Chomped[k];
                            chompedStats[index + 3] = settings.PlayerSettings[k].Chomped[i];
                            index++;
                        }
                    }
                    if (settings.PlayerSettings[i].Score == score)
                    {
                        //
                        // Chompers
                        //
                        if (victory)
                        {
                            // Every slot tied for the top score gets a win added, so a tie
                            // produces several winners.
                            settings.PlayerSettings[i].Wins++;
                            graphics.SetVisible(victoryChompy[i], true);
                            graphics.SetVisible(crowns[i], true);
                            graphics.SetVisible(defeatChompy[i], false);
                            graphics.SetVisible(defeatAntennas[i], false);
                            // The body and crown share one point, and the offsets set in the
                            // constructor lift each part to its own height.
                            var player = new Vector2(positionsX[i], positionsY[j]);
                            graphics.SetPosition(victoryChompy[i], player);
                            graphics.SetPosition(crowns[i], player);

                            // The antenna is shown only for slots with neither a network gamer nor
                            // an input device; other slots keep it hidden.
                            if (settings.PlayerSettings[i].NetworkGamer == null &&
                                settings.PlayerSettings[i].InputDevice == null)
                            {
                                graphics.SetPosition(victoryAntennas[i], player);
                                graphics.SetVisible(victoryAntennas[i], true);
                            }
                            else
                            {
                                graphics.SetVisible(victoryAntennas[i], false);
                            }
                        }
                        else
                        {
                            // A losing slot gets the defeat body and no crown, and its defeat
                            // antenna follows the same rule as the victory antenna.
                            graphics.SetVisible(victoryChompy[i], false);
                            graphics.SetVisible(crowns[i], false);
                            graphics.SetVisible(defeatChompy[i], true);
                            graphics.SetVisible(victoryAntennas[i], false);
                            var player = new Vector2(positionsX[i], positionsY[j]);
                            graphics.SetPosition(defeatChompy[i], player);
                            if (settings.PlayerSettings[i].NetworkGamer == null &&
                                settings.PlayerSettings[i].InputDevice == null)
                            {
                                graphics.SetPosition(defeatAntennas[i], player);
                                graphics.SetVisible(defeatAntennas[i], true);
                            }
                            else
                            {
                                graphics.SetVisible(defeatAntennas[i], false);
                            }
                        }
                        //
                        // Shadows
                        //
                        graphics.SetTexture(podium[i], podiumTextures[j]);
                        // The slot's podium takes the texture for this rank, and its shadow moves
                        // to the rank height.
                        graphics.SetPosition(shadows[i], new Vector2(positionsX[i], positionsY[j]));
                        //
                        // Text
                        //
                        text.SetText(scoreText[i], settings.PlayerSettings[i].Score);
                        // Keeps the text in its column and places it 110 pixels above the rank
                        // height.
                        text.SetPosition(scoreText[i], new Vector2(text[scoreText[i]].Position.X, positionsY[j] - 110));
                        // Slots without an input device get no prompt, although their panels can
                        // still be toggled through the controlling device.
                        xboxButtonFactory.SetVisible(statsButtons[i], (settings.PlayerSettings[i].InputDevice != null));
                    }
                    // Each panel receives the slot's settings and the chomp counts just gathered
                    // for that slot.
                    stats[i].Initialise(settings.PlayerSettings[i], chompedStats);
                }
                j++;
                victory = false;
            }
            // For keyboard and PC gamepad devices, the default A image on the Stats prompt is
            // replaced by a different region of the button texture; other device types keep the
            // default.
            for (int i = 0; i < statsButtons.Length; i++)
            {
                if (settings.PlayerSettings[i].InputDevice != null)
                {
                    if (settings.PlayerSettings[i].InputDevice is KeyboardOneGamePad)
                    {
                        xboxButtonFactory.SetButton(statsButtons[i], new Rectangle(400, 160, 80, 80));
                    }
                    else if (settings.PlayerSettings[i].InputDevice is KeyboardTwoGamePad)
                    {
                        xboxButtonFactory.SetButton(statsButtons[i], new Rectangle(560, 160, 80, 80));
                    }
                    else if (settings.PlayerSettings[i].InputDevice is PcGamePad)
                    {
                        xboxButtonFactory.SetButton(statsButtons[i], new Rectangle(80, 0, 80, 80));
                    }
                }
            }
        }

        /// <summary>
        /// Handles network traffic first, then advances animations and stats panels. The early
        /// return when the session ends skips those updates for that frame.
        /// </summary>
        protected override void Update(float elapsedTime)
        {
            if (settings.NetworkManager.InSession)
            {
                settings.NetworkManager.Update();
                // Updating the network manager can end the session, so InSession is checked again
                // straight afterwards.
                if (!settings.NetworkManager.InSession)
                {
                    // Only a joined client is told that the host left, and only while the
                    // platform's own menu is not showing; the host simply quits.
                    if (settings.GameConfiguration.MultiplayerNetworkMode ==
                        Settings.Configuration.MultiplayerNetworkModeSetting.Joined && !SandwichGame.Platform.MenuVisible)
                    {
                        SandwichGame.Platform.BeginShowMessageBox(settings.ControllingPlayer, "Session Ended",
                                                                  "The host has left the game.", messageBoxButtons, 0,
                                                                  MessageBoxIcon.Warning, messageBoxEnd, null);
                    }
                    quit.Transition();
                    return;
                }
                // Only the host waits and broadcasts; clients answer from the packet loop below.
                if (waitingForPlayers &&
                    settings.GameConfiguration.MultiplayerNetworkMode == Settings.Configuration.MultiplayerNetworkModeSetting.Hosted)
                {
                    // Checked every frame, so a host whose remote gamers are all ready, or who has
                    // none, reveals Start on the first update.
                    if (AllReady())
                    {
                        waitingForPlayers = false;
                        ShowButtons();
                    }
                    else
                    {
                        sendTime += elapsedTime;
                        if (sendTime > SendingInterval)
                        {
                            // Subtracting the interval rather than zeroing keeps the leftover
                            // time, so broadcasts average one per interval.
                            sendTime -= SendingInterval;
                            settings.NetworkManager.PacketWriter.Write(PacketType.GameOver);
                            settings.NetworkManager.SendToClients(SendDataOptions.Reliable);
                        }
                    }
                }
                // Every packet starts with a type byte, and each branch reads exactly the bytes
                // its sender wrote after it. Packets of other types are skipped once their type
                // byte is read.
                foreach (LocalNetworkGamer lng in settings.NetworkManager.Session.LocalGamers)
                {
                    while (lng.IsDataAvailable)
                    {
                        NetworkGamer networkGamer;
                        lng.ReceiveData(settings.NetworkManager.PacketReader, out networkGamer);
                        byte packet = settings.NetworkManager.PacketReader.ReadByte();
                        // A client answers each GameOver with the id of the local gamer that
                        // received it. The host repeats GameOver until everyone is ready, so
                        // several answers can arrive.
                        if (packet == PacketType.GameOver)
                        {
                            settings.NetworkManager.PacketWriter.Write(PacketType.OnGameOverScreen);
                            settings.NetworkManager.PacketWriter.Write(lng.Id);
                            settings.NetworkManager.SendToHost(SendDataOptions.Reliable);
                        }
                        else if (packet == PacketType.OnGameOverScreen)
                        {
                            // The id names one gamer, but every gamer on that gamer's machine is
                            // marked ready, because one reply covers the whole machine. Assigning
                            // through the indexer adds gamers missing from the dictionary instead
                            // of throwing.
                            byte id = settings.NetworkManager.PacketReader.ReadByte();
                            foreach (NetworkGamer gamer in settings.NetworkManager.Session.RemoteGamers)
                            {
                                if (gamer.Id == id)
                                {
                                    foreach (NetworkGamer g in gamer.Machine.Gamers)
                                    {
                                        readyPlayers[g.Id] = true;
                                    }
                                }
                            }
                            // Checked here as well, so the button appears as soon as the last
                            // reply is processed.
                            if (waitingForPlayers && AllReady())
                            {
                                waitingForPlayers = false;
                                ShowButtons();
                            }
                        }
                        else if (packet == PacketType.ChangeLevel)
                        {
                            // The host sends this when it presses Start, and the client follows
                            // with its own transition.
                            remotePlayAgain.Transition();
                        }
                        else if (packet == PacketType.ToggleStats)
                        {
                            // The slot index comes from the sender, and an index beyond the panel
                            // array is ignored rather than throwing.
                            byte i = settings.NetworkManager.PacketReader.ReadByte();
                            if (i < stats.Length)
                            {
                                sound.Play(menuSound);
                                stats[i].Toggle();
                            }
                        }
                    }
                }
            }
            else if (waitingForPlayers)
            {
                // Offline there is no one to wait for, so Start is revealed on the first update
                // after Initialise.
                ShowButtons();
                waitingForPlayers = false;
            }
            animation.Update(elapsedTime);
            Array.ForEach(stats, s => s.Update(elapsedTime));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true unless some current remote gamer has a false entry. A gamer with no entry
        /// counts as ready, and with no remote gamers the result is true.
        /// </summary>
        private bool AllReady()
        {
            bool ready = true;
            foreach (NetworkGamer gamer in settings.NetworkManager.Session.RemoteGamers)
            {
                foreach (KeyValuePair<byte, bool> player in readyPlayers)
                {
                    if (player.Key == gamer.Id && !player.Value)
                    {
                        ready = false;
                    }
                }
            }
            return ready;
        }

        /// <summary>
        /// Shows only the Play Again prompt; the Quit prompt is always visible.
        /// </summary>
        private void ShowButtons()
        {
            xboxButtonFactory.SetVisible(startButton, true);
        }

        #endregion
    }
}
