/*
 * Online-battle menu screen with three entries: host private, host internal and join. Choosing an
 * entry sets the network mode and remembers which transition to take once a session exists. It
 * then shows an overlay with a searching animation and status text, and asks the network manager
 * to create or search for a session. HandleInput leaves via sessionEnded when no suitable account
 * is signed in, takes the remembered transition once in a session, and ignores menu input while
 * creating, searching or showing a message. Update hides the overlay when the request resolves and
 * shows "No games found" for one second after a failed search. Initialise leaves any session and
 * resets players and overlay.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    sealed class MultiplayerScreen : Screen
    {
        readonly int advanceSound;
        readonly SpriteSheetAnimationComponent animation;
        readonly ScreenTransition back;
        /// <summary>
        /// Handles returned by the text component, used to toggle visibility of the status lines.
        /// </summary>
        readonly int creatingSessionText;
        readonly int gamesNotFoundText;
        readonly Graphics2DComponent graphics;
        readonly ScreenTransition host;
        readonly ScreenTransition join;
        readonly MenuComponent menu;
        readonly int menuSound;
        readonly int notificationBox;
        readonly int retreatSound;
        readonly int searchingAnimation;
        readonly int searchingSessionText;
        readonly ScreenTransition sessionEnded;
        readonly ChompyChompChompSettings settings;
        readonly SoundComponent sound;
        readonly TextComponent text;
        /// <summary>
        /// Null while idle; set to host or join when a request starts. HandleInput and Update
        /// compare it by reference with those two transitions.
        /// </summary>
        ScreenTransition pendingTransition;
        /// <summary>
        /// Seconds left on the "No games found" message; zero means no message is showing.
        /// HandleInput also checks it to block menu input.
        /// </summary>
        float showingMessageTime;

        internal MultiplayerScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back,
                                   ScreenTransition host, ScreenTransition join, ScreenTransition sessionEnded)
        {
            this.settings = settings;
            this.back = back;
            this.host = host;
            this.join = join;
            this.sessionEnded = sessionEnded;

            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);
            animation = new SpriteSheetAnimationComponent(graphics);

            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            menuSound = sound.Add("Audio/Pip");

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

            text.Add("Fonts/MenuFontDark", "Online Battle",
                     new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.15f));

            // HandleInput maps SelectedItem 0, 1 and 2 to these entries in this order, so
            // reordering them changes which action each label triggers.
            menu = new MenuComponent(sound, new MenuData[]
                                     {
                                     new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Host Private Battle",
                                                      new Vector2(resourcePool.ScreenBounds.Centre.X,
                                                                  resourcePool.ScreenBounds.Height * 0.4f), new Vector2(0.8f)),
                                     new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Host internal Battle",
                                                      new Vector2(resourcePool.ScreenBounds.Centre.X,
                                                                  resourcePool.ScreenBounds.Height * 0.5f), new Vector2(0.8f)),
                                     new TextMenuData(text, "Fonts/MenuFontDark", "Fonts/MenuFontSelected", "Join internal Battle",
                                                      new Vector2(resourcePool.ScreenBounds.Centre.X,
                                                                  resourcePool.ScreenBounds.Height * 0.6f), new Vector2(0.8f))
                                     });

            // The overlay box sits at depth 0.05 and the status texts are set to 0.0. Under the
            // BackToFront sort used in Draw, the texts are drawn over the box.
            notificationBox = graphics.Add("Textures/MediumOverlay", resourcePool.ScreenBounds.Centre, 0.05f);
            graphics.SetVisible(notificationBox, false);
            // Created hidden, like the other overlay parts, and only shown while a request or
            // message is active.
            searchingAnimation = graphics.Add("Textures/SearchingAnimation",
                                              new Vector2(resourcePool.ScreenBounds.Centre.X,
                                                          resourcePool.ScreenBounds.Height * 0.45f), 0.0f);
            // Registers the searching sprite with the sprite-sheet animator, which
            // animation.Update in Update then advances.
            animation.Add(searchingAnimation, 1.0f / 15.0f, 236, 114);
            graphics.SetVisible(searchingAnimation, false);
            creatingSessionText = text.Add("Fonts/MenuFontDark", "Creating session",
                                           new Vector2(resourcePool.ScreenBounds.Centre.X,
                                                       resourcePool.ScreenBounds.Height * 0.63f), new Vector2(0.55f));
            searchingSessionText = text.Add("Fonts/MenuFontDark", "Searching for games",
                                            new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.63f),
                                            new Vector2(0.55f));
            gamesNotFoundText = text.Add("Fonts/MenuFontDark", "No games found",
                                         new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.63f),
                                         new Vector2(0.55f));
            text.SetVisible(creatingSessionText, false);
            text.SetVisible(searchingSessionText, false);
            text.SetVisible(gamesNotFoundText, false);
            text.SetLayerDepth(creatingSessionText, 0.0f);
            text.SetLayerDepth(searchingSessionText, 0.0f);
            text.SetLayerDepth(gamesNotFoundText, 0.0f);

            // Button prompts for Next and Back are created with the ShowGamePadButtons setting,
            // which the factory receives.
            var xBoxButtonFactory = new XBoxButtonFactory(graphics, text);
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                     Microsoft.Xna.Framework.Input.Buttons.A,
                                     new Vector2(resourcePool.ScreenBounds.Width * 0.855f,
                                                 resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f), "Fonts/MenuFontDark",
                                     "Next");
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons,
                                     Microsoft.Xna.Framework.Input.Buttons.B,
                                     new Vector2(resourcePool.ScreenBounds.Width * 0.145f,
                                                 resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f), "Fonts/MenuFontDark",
                                     "Back");
        }

        protected override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            // BackToFront sorting lets layer depths decide stacking, so graphics and text can be
            // drawn in either order.
            spriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.BackToFront,
                              Microsoft.Xna.Framework.Graphics.BlendState.AlphaBlend);
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // Checked first, so losing the signed-in account leaves through sessionEnded even
            // while a session is being created or searched for.
            if (!settings.NetworkManager.SuitableAccountSignedIn(settings.ControllingPlayer))
            {
                sessionEnded.Transition();
                return;
            }

            if (settings.NetworkManager.InSession)
            {
                // Only the host path binds player 0 to the session host and the controlling
                // player, and publishes the difficulty in session property slot 5. Joining takes
                // the transition directly.
                if (pendingTransition == host)
                {
                    settings.PlayerSettings[0].Initialise(settings.NetworkManager.Session.Host, settings.ControllingPlayer);
                    settings.NetworkManager.SessionProperties[5] = (int)settings.GameConfiguration.Difficulty;
                }
                pendingTransition.Transition();
                return;
            }

            // While a request is pending or the failure message is counting down, the menu cannot
            // move and no new request can start.
            if (settings.NetworkManager.SearchingForSession || settings.NetworkManager.CreatingSession ||
                showingMessageTime > 0.0f)
                return;

            menu.HandleInput(settings.ControllingPlayer, menuSound);

            if (settings.ControllingPlayer.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.A,
                                                         Microsoft.Xna.Framework.Input.Buttons.Start))
            {
                sound.Play(advanceSound);

                // Items 0 and 1 differ only in the value written to search property slot 0 (0
                // versus 1). Item 0 shows the overlay with direct calls that match
                // ShowNotification.
                if (menu.SelectedItem == 0)
                {
                    settings.GameConfiguration.MultiplayerNetworkMode = MultiplayerNetworkModeSetting.Hosted;
                    pendingTransition = host;
                    graphics.SetVisible(notificationBox, true);
                    graphics.SetVisible(searchingAnimation, true);
                    text.SetVisible(creatingSessionText, true);
                    // Properties are reset before slot 0 is written, so that slot is the only
                    // value set for this request.
                    settings.NetworkManager.ResetSearchProperties();
                    settings.NetworkManager.SearchProperties[0] = 0;
                    settings.NetworkManager.Create(settings.ControllingPlayer);
                }
                else if (menu.SelectedItem == 1)
                {
                    settings.GameConfiguration.MultiplayerNetworkMode = MultiplayerNetworkModeSetting.Hosted;
                    pendingTransition = host;
                    ShowNotification(creatingSessionText);
                    settings.NetworkManager.ResetSearchProperties();
                    settings.NetworkManager.SearchProperties[0] = 1;
                    settings.NetworkManager.Create(settings.ControllingPlayer);
                }
                else if (menu.SelectedItem == 2)
                {
                    // Joining searches instead of creating. Update keeps the search going through
                    // ContinueSearch and shows "No games found" if it ends without a session.
                    settings.GameConfiguration.MultiplayerNetworkMode = MultiplayerNetworkModeSetting.Joined;
                    pendingTransition = join;
                    ShowNotification(searchingSessionText);
                    settings.NetworkManager.ResetSearchProperties();
                    settings.NetworkManager.SearchProperties[0] = 1;
                    settings.NetworkManager.Search(settings.ControllingPlayer);
                }
            }
            else if (settings.ControllingPlayer.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.B,
                                                              Microsoft.Xna.Framework.Input.Buttons.Back))
            {
                // Back is handled only when A/Start was not pressed in the same call.
                sound.Play(retreatSound);
                back.Transition();
            }
        }

        /// <summary>
        /// Clears any remembered transition, leaves the current session, zeroes each player's wins
        /// and unbinds them, then hides the overlay and clears the message timer. The screen
        /// therefore always starts idle.
        /// </summary>
        protected override void Initialise()
        {
            pendingTransition = null;
            settings.NetworkManager.LeaveSession();
            foreach (var playerSettings in settings.PlayerSettings)
            {
                playerSettings.Wins = 0;
                playerSettings.Initialise(null, null);
            }
            HideNotifications();
            showingMessageTime = 0.0f;
        }

        /// <summary>
        /// The branch order matters. Example for a failed join: when searching stops with the timer
        /// at 0, the timer becomes 1.0 and "No games found" shows. Later calls fail the join test,
        /// because the timer is no longer 0, and fall to the countdown. After one second the text
        /// hides and pendingTransition returns to null. A host request that ends without a session
        /// only hides the overlay and leaves pendingTransition set.
        /// </summary>
        protected override void Update(float elapsedTime)
        {
            if (settings.NetworkManager.InSession)
                HideNotifications();
            else if (pendingTransition == host && !settings.NetworkManager.CreatingSession)
                HideNotifications();
            else if (pendingTransition == join && !settings.NetworkManager.SearchingForSession && showingMessageTime == 0.0f)
            {
                showingMessageTime = 1.0f;
                HideNotifications();
                ShowNotification(gamesNotFoundText);
            }
            else if (showingMessageTime > 0.0f)
            {
                showingMessageTime -= elapsedTime;
                if (showingMessageTime <= 0.0f)
                {
                    showingMessageTime = 0.0f;
                    HideNotifications();
                    pendingTransition = null;
                }
            }

            // Search progress is driven from here, once per Update call, for as long as the
            // manager reports it is searching.
            if (settings.NetworkManager.SearchingForSession)
                settings.NetworkManager.ContinueSearch();

            // Advances the searching animation even while it is hidden.
            animation.Update(elapsedTime);
        }

        /// <summary>
        /// Hides the box, the animation and all three status texts together, whatever state they
        /// are in.
        /// </summary>
        void HideNotifications()
        {
            graphics.SetVisible(notificationBox, false);
            graphics.SetVisible(searchingAnimation, false);
            text.SetVisible(creatingSessionText, false);
            text.SetVisible(searchingSessionText, false);
            text.SetVisible(gamesNotFoundText, false);
        }

        /// <summary>
        /// Shows the box and animation plus one text. Other texts stay as they are, so callers that
        /// switch messages hide everything first.
        /// </summary>
        void ShowNotification(int textId)
        {
            graphics.SetVisible(notificationBox, true);
            graphics.SetVisible(searchingAnimation, true);
            text.SetVisible(textId, true);
        }
    }
}
