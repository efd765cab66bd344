#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using Configuration = LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.SandwichFramework.Input;
using Microsoft.Xna.Framework.Input;

#endregion Using Statements

namespace LorlaZa.ChompyChompChomp.Screens
{
    /// <summary>
    /// This screen is where the player sets up settings before playing the game.
    /// </summary>
    sealed class GameSettingsScreen : Screen
    {
        /// <summary>
        /// Whether or not the PickUps are being customised.
        /// </summary>
        bool changingPickUps;

        /// <summary>
        /// The sound to use when advancing.
        /// </summary>
        readonly int advanceSound;

        /// <summary>
        /// The SpriteSheetAnimationComponent for this screen.
        /// </summary>
        readonly SpriteSheetAnimationComponent animation;

        /// <summary>
        /// The back transition to use.
        /// </summary>
        readonly ScreenTransition back;

        /// <summary>
        /// The time remaining for the demo.
        /// </summary>
        float demoTimeout;

        /// <summary>
        /// The ScreenTransition to use when going to demo mode.
        /// </summary>
        readonly ScreenTransition demo;

        /// <summary>
        /// The Graphics2DComponent for this screen.
        /// </summary>
        readonly Graphics2DComponent graphics;

        /// <summary>
        /// The index of the PickUp menu in focus.
        /// </summary>
        int currentPickUpMenu;

        /// <summary>
        /// The MenuComponent for this screen.
        /// </summary>
        readonly MenuComponent menu;

        /// <summary>
        /// The menu items available to the player.
        /// </summary>
        readonly TextOptionMenuData[] menuItems;

        /// <summary>
        /// The sound to use while selecting menu items.
        /// </summary>
        readonly int menuSound;

        /// <summary>
        /// The sound to use while changing menu options.
        /// </summary>
        readonly int menuTickSound;

        /// <summary>
        /// The next transition to use.
        /// </summary>
        readonly ScreenTransition next;

        /// <summary>
        /// The index of the next button in the XBoxButtonFactory.
        /// </summary>
        readonly int nextButton;

        /// <summary>
        /// The selected pick up box to which to toggle power up buttons.
        /// </summary>
        readonly int pickUpBoxSelected;

        /// <summary>
        /// The unselected pick up box to which to show toggle power up buttons.
        /// </summary>
        readonly int pickUpBoxUnselected;

        /// <summary>
        /// A jagged array of the pick up power ups available in the game.
        /// </summary>
        readonly PickUpMenuItem[][] pickUpMenuItems;

        /// <summary>
        /// An array of MenuComponents that allow customisation of the pick up menu items.
        /// </summary>
        readonly MenuComponent[] pickUpMenus;

        /// <summary>
        /// The index of the pick up select button.
        /// </summary>
        readonly int pickUpSelectButton;

        /// <summary>
        /// The sound to use when retreating.
        /// </summary>
        readonly int retreatSound;

        /// <summary>
        /// The ScreenTransition to use when the network session ends.
        /// </summary>
        readonly ScreenTransition sessionEnded;

        /// <summary>
        /// The settings for this screen
        /// </summary>
        readonly ChompyChompChompSettings settings;

        /// <summary>
        /// The SoundComponent for this screen.
        /// </summary>
        readonly SoundComponent sound;

        /// <summary>
        /// The TextComponent for this screen.
        /// </summary>
        readonly TextComponent text;

        /// <summary>
        /// The XBoxButtonFactory for this screen.
        /// </summary>
        readonly XBoxButtonFactory xboxButtonFactory;
        
        /// <summary>
        /// Main menu indices are fixed by the order of menuItems: 0 Game Mode, 1 Time Limit, 2
        /// Points Limit, 3 Power Ups, 4 Spawn Invincible. HandleInput, Initialise and
        /// UpdateSettings all hard-code these indices, so reordering must update them together.
        /// </summary>
        internal GameSettingsScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back, ScreenTransition next, ScreenTransition sessionEnded, ScreenTransition demo)
        {
            this.demo = demo;
            this.settings = settings;
            this.back = back;
            this.next = next;
            this.sessionEnded = sessionEnded;
            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);
            animation = new SpriteSheetAnimationComponent(graphics);

            #region Sounds

            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            menuSound = sound.Add("Audio/Pip", 4);
            menuTickSound = sound.Add("Audio/Tick", 16);

            #endregion Sounds

            #region Graphics

            //Background
            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);

            #endregion Graphics

            #region Text

            //Title
            text.Add("Fonts/MenuFontDark", "Settings", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.15f));

            #endregion Text

            #region Menus

            //The menu items available to the player.
            menuItems = new[]
            {
                new TextOptionMenuData
                (
                    text,
                    "Fonts/MenuFontDark",
                    "Fonts/MenuFontSelected",
                    "Game Mode",
                    new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.24f),
                    new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.24f),
                    new Vector2(0.55f),
                    new[] {"Time", "Points"},
                    0
                ),
                new TextOptionMenuData
                (
                    text,
                    "Fonts/MenuFontDark",
                    "Fonts/MenuFontSelected",
                    "Time Limit",
                    new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.305f),
                    new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.305f),
                    new Vector2(0.55f),
                    new[] {"2:00", "3:00", "4:00", "5:00"},
                    1
                ),
                new TextOptionMenuData
                (
                    text,
                    "Fonts/MenuFontDark",
                    "Fonts/MenuFontSelected",
                    "Points Limit",
                    new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.305f),
                    new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.305f),
                    new Vector2(0.55f),
                    new[] {"100", "200", "300", "400"},
                    1
                ),
                new TextOptionMenuData
                (
                    text,
                    "Fonts/MenuFontDark",
                    "Fonts/MenuFontSelected",
                    "Power Ups",
                    new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.37f),
                    new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.37f),
                    new Vector2(0.55f),
                    new[] {"Off", "Not Frantic", "Less Than Frantic", "Frantic"},
                    2
                ),
                new TextOptionMenuData
                (
                    text,
                    "Fonts/MenuFontDark",
                    "Fonts/MenuFontSelected",
                    "Spawn Invincible",
                    new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.435f),
                    new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.435f),
                    new Vector2(0.55f),
                    new[] {"Off", "On"},
                    1
                ),
            };

            //Create the menu component.
            menu = new MenuComponent(sound, menuItems);
            // Time Limit and Points Limit share one row position, so only one of them may be
            // active at a time. Game Mode starts on option 0 (Time), so Points Limit starts
            // deactivated.
            menu.Deactivate(2);

            #endregion Menus

            #region Pick Ups

            //Create the two pick up boxes.
            pickUpBoxUnselected = graphics.Add("Textures/PickUpSettings", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.69f), 0.8f);
            // Both boxes use the same texture, stacked as two 730x240 regions: rows 0-239 for the
            // unselected box and rows 240-479 for the selected one. Only one of the two is visible
            // at a time.
            graphics.SetSourceRectangle(pickUpBoxUnselected, new Rectangle(0, 0, 730, 240));
            pickUpBoxSelected = graphics.Add("Textures/PickUpSettings", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.69f), 0.8f);
            graphics.SetSourceRectangle(pickUpBoxSelected, new Rectangle(0, 240, 730, 240));
            graphics.SetVisible(pickUpBoxSelected, false);

            //The pick up menu items available to the player.
            pickUpMenuItems = new []
            {
                new []
                {
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.6f), "Invincibility", "Textures/PickUps/Invincibility"),
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.69f), "Speed Up", "Textures/PickUps/SpeedBoost"),
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.32f, resourcePool.ScreenBounds.Height * 0.78f), "Teleport", "Textures/PickUps/Teleport"),
                },
                new []
                {
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.6f), "Sticky", "Textures/PickUps/Sticky"),
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.69f), "Slippy", "Textures/PickUps/Slippy"),
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.78f), "Gas Bomb", "Textures/PickUps/GasBomb"),
                },
                new []
                {
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.6f), "Bubble", "Textures/PickUps/Bubble"),
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.69f), "Multipliers", "Textures/PickUps/Multiplier"),
                    new PickUpMenuItem(graphics, animation, new Vector2(resourcePool.ScreenBounds.Width * 0.68f, resourcePool.ScreenBounds.Height * 0.78f), "Poison", "Textures/PickUps/Poison"),
                }
            };

            //Create 3 new menu components out of our power up arrays.
            pickUpMenus = new[]
            {
                new MenuComponent(sound, pickUpMenuItems[0]),
                new MenuComponent(sound, pickUpMenuItems[1]),
                new MenuComponent(sound, pickUpMenuItems[2]),
            };
            // Only the first column keeps a highlighted item, because pick-up focus always enters
            // on column 0.
            pickUpMenuItems[1][pickUpMenus[1].SelectedItem].Deselect(0);
            pickUpMenuItems[2][pickUpMenus[2].SelectedItem].Deselect(0);

            #endregion Pick Ups

            #region XBox Buttons

            // Next and the pick-up select prompt both use A. ToggleChangingPickUps shows exactly
            // one of them depending on the mode.
            xboxButtonFactory = new XBoxButtonFactory(graphics, text);
            //The toggle pick ups button.
            xboxButtonFactory.Create
            (
                "Textures/XBoxButtons",
                this.settings.ShowGamePadButtons,
                Buttons.X,
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.51f),
                new Vector2(0.45f),
                "Fonts/MenuFontDark",
                "Toggle Pick Ups"
            );

            //The back button.
            xboxButtonFactory.Create
            (
                "Textures/XBoxButtons",
                this.settings.ShowGamePadButtons,
                Buttons.B,
                new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f),
                new Vector2(0.5f),
                "Fonts/MenuFontDark",
                "Back"
            );
            
            //The next button.
            nextButton = xboxButtonFactory.Create
            (
                "Textures/XBoxButtons",
                this.settings.ShowGamePadButtons,
                Buttons.A,
                new Vector2(resourcePool.ScreenBounds.Width * 0.855f, resourcePool.ScreenBounds.Height * 0.875f),
                new Vector2(0.5f),
                "Fonts/MenuFontDark",
                "Next"
            );

            //The pick up selection buttons.
            pickUpSelectButton = xboxButtonFactory.Create
            (
                "Textures/XBoxButtons",
                this.settings.ShowGamePadButtons,
                Buttons.A,
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.875f),
                new Vector2(0.45f),
                "Fonts/MenuFontDark",
                new string(' ', 20)
            );

            #endregion XBox Buttons
        }

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // BackToFront orders sprites by their layer depth rather than call order, so the
            // background and pick-up boxes sit under the items drawn on them.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // X is checked before the mode branches, so it switches modes from either state and
            // wins over any other button pressed in the same frame.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.X))
            {
                // Every handled input resets demoTimeout, so the demo timer measures idle time
                // only.
                demoTimeout = 0f;
                sound.Play(menuSound);
                ToggleChangingPickUps();
            }
            else if (changingPickUps)
            {
                if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
                {
                    demoTimeout = 0f;
                    //Toggle the pick up
                    var pickUp = pickUpMenuItems[currentPickUpMenu][pickUpMenus[currentPickUpMenu].SelectedItem];
                    if (pickUp.Checked)
                    {
                        pickUp.UnCheck();
                    }
                    else
                    {
                        pickUp.Check();
                    }
                    sound.Play(menuTickSound);
                }
                else if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
                {
                    demoTimeout = 0f;
                    sound.Play(menuSound);
                    ToggleChangingPickUps();
                }
                else
                {
                    // Moving between columns keeps the same row index. Every column has three
                    // items, so the index stays valid.
                    if (settings.ControllingPlayer.Left)
                    {
                        demoTimeout = 0f;
                        //Deselect the current pick up.
                        int currentPickUp = pickUpMenus[currentPickUpMenu].SelectedItem;
                        // Deselect's argument differs between left (1) and right (-1) moves.
                        // Entering and leaving the mode both pass 0.
                        pickUpMenuItems[currentPickUpMenu][currentPickUp].Deselect(1);
                        //Change to the left
                        currentPickUpMenu = (currentPickUpMenu + pickUpMenus.Length - 1) % pickUpMenus.Length;
                        //Select that pick up in the new menu.
                        pickUpMenus[currentPickUpMenu].SelectedItem = currentPickUp;
                        // Adding Length before the modulo keeps the result non-negative, because
                        // C# % keeps the dividend's sign. For example, from column 0: (0 + 3 - 1)
                        // % 3 = 2, which wraps to the last column.
                        sound.Play(menuSound);
                    }
                    else if (settings.ControllingPlayer.Right)
                    {
                        demoTimeout = 0f;
                        //Deselect the current pick up.
                        int currentPickUp = pickUpMenus[currentPickUpMenu].SelectedItem;
                        pickUpMenuItems[currentPickUpMenu][currentPickUp].Deselect(-1);
                        //Change to the right
                        currentPickUpMenu = (currentPickUpMenu + 1) % pickUpMenus.Length;
                        //Select that pick up in the new menu.
                        pickUpMenus[currentPickUpMenu].SelectedItem = currentPickUp;
                        sound.Play(menuSound);
                    }
                    // This runs after any column change, so up/down in the same frame applies to
                    // the newly focused column.
                    pickUpMenus[currentPickUpMenu].HandleInput(settings.ControllingPlayer, menuSound);
                    // The prompt is rebuilt every frame from the focused item, e.g. "Toggle
                    // Teleport". This replaces the blank text the button was created with.
                    xboxButtonFactory.SetText(pickUpSelectButton, "Toggle ");
                    xboxButtonFactory.Append(pickUpSelectButton, pickUpMenuItems[currentPickUpMenu][pickUpMenus[currentPickUpMenu].SelectedItem].Name);
                }
            }
            else
            {
                //Not changing the pick ups, so handle menu inputs.
                if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
                {
                    // Both A and B save the menu state, so choices persist even when backing out.
                    demoTimeout = 0f;
                    //Update settings and advance the user to the next screen.
                    UpdateSettings();
                    sound.Play(advanceSound);
                    next.Transition();
                }
                else if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
                {
                    demoTimeout = 0f;
                    //Update settings and back the user to the previous screen.
                    UpdateSettings();
                    sound.Play(retreatSound);
                    back.Transition();
                }
                else
                {
                    // The tick plays only if the option can still move. The upper bounds below are
                    // the last index of each option list: Game Mode 2 options gives 1, both limits
                    // and Power Ups 4 options give 3, Spawn Invincible 2 options gives 1. Changing
                    // an option list means changing these bounds.
                    if (settings.ControllingPlayer.Left)
                    {
                        demoTimeout = 0f;
                        if (menu.SelectedItem == 0)
                        {
                            if (menuItems[0].CurrentOption > 0)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 1)
                        {
                            if (menuItems[1].CurrentOption > 0)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 2)
                        {
                            if (menuItems[2].CurrentOption > 0)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 3)
                        {
                            if (menuItems[3].CurrentOption > 0)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 4)
                        {
                            if (menuItems[4].CurrentOption > 0)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                    }
                    else if (settings.ControllingPlayer.Right)
                    {
                        demoTimeout = 0f;
                        if (menu.SelectedItem == 0)
                        {
                            if (menuItems[0].CurrentOption < 1)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 1)
                        {
                            if (menuItems[1].CurrentOption < 3)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 2)
                        {
                            if (menuItems[2].CurrentOption < 3)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 3)
                        {
                            if (menuItems[3].CurrentOption < 3)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                        else if (menu.SelectedItem == 4)
                        {
                            if (menuItems[4].CurrentOption < 1)
                            {
                                sound.Play(menuTickSound);
                            }
                        }
                    }
                    //Handle menu inputs.
                    menu.HandleInput(settings.ControllingPlayer, menuSound);

                    //Update the TextOptionMenuData.
                    menuItems[menu.SelectedItem].HandleInput(settings.ControllingPlayer);
                    //If we've changed our game mode, we may have to update which menu items are active because the menu items are mutually exclusive.
                    if (menuItems[0].CurrentOption == 0)
                    {
                        menuItems[1].Activate();
                        menuItems[2].Deactivate();
                    }
                    else
                    {
                        menuItems[1].Deactivate();
                        menuItems[2].Activate();
                    }
                }
            }
        }

        protected override void Initialise()
        {
            // The demo timer restarts from zero each time this screen is entered.
            demoTimeout = 0f;
            //Toggle our PickUp buttons, because when we go to a screen, we'll always want them toggled back on.
            changingPickUps = true;
            // Forcing the flag to true makes the toggle always land in main-menu mode, resetting
            // box visibility, button visibility and highlights to that state.
            ToggleChangingPickUps();

            //Set the initial menu settings.
            menuItems[0].CurrentOption = (settings.GameConfiguration.MultiplayerGameMode == Configuration.MultiplayerGameModeSetting.TimeLimit ? 0 : 1);
            // If the stored limit matches no entry in the array, the option keeps the value it
            // held before.
            for (int i = 0; i < settings.TimeLimits.Length; ++i)
            {
                if (settings.GameConfiguration.TimeLimit == settings.TimeLimits[i])
                {
                    menuItems[1].CurrentOption = i;
                }
            }
            for (int i = 0; i < settings.PointsLimits.Length; ++i)
            {
                if (settings.GameConfiguration.PointsLimit == settings.PointsLimits[i])
                {
                    menuItems[2].CurrentOption = i;
                }
            }
            // The option index and the PickUpSpeed value are used as the same number in both
            // directions (see UpdateSettings). The option order Off..Frantic must therefore match
            // the enum order.
            menuItems[3].CurrentOption = (int) settings.GameConfiguration.PickUpSpeed;
            menuItems[4].CurrentOption = (settings.GameConfiguration.SpawnInvincible ? 1 : 0);

            //Toggle our PickUp custom menu items
            int tmp = 0;
            // PickUps is indexed column by column: column 0 rows 0-2 are 0-2, column 1 is 3-5,
            // column 2 is 6-8. Gas Bomb (column 1, row 2) is therefore index 5. PickUps needs at
            // least nine entries.
            foreach (var pickUpMenu in pickUpMenuItems)
            {
                foreach (var pickUp in pickUpMenu)
                {
                    if (settings.GameConfiguration.PickUps[tmp++])
                    {
                        pickUp.Check();
                    }
                    else
                    {
                        pickUp.UnCheck();
                    }
                }
            }
        }

        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// Unlike HandleInput(), this method is called regardless of whether the screen is active, hidden, or in the middle of a transition.
        /// </summary>
        /// <param name="elapsedTime">The time that has elapsed since the last update.</param>
        protected override void Update(float elapsedTime)
        {
            if (settings.DemoMode)
            {
                // The countdown stops once it reaches DemoTimeout, so demo.Transition fires once
                // per idle period until input resets the timer.
                if (demoTimeout < settings.DemoTimeout)
                {
                    demoTimeout += elapsedTime;
                    if (demoTimeout >= settings.DemoTimeout)
                    {
                        demo.Transition();
                    }
                }
            }
            if (settings.NetworkManager.InSession)
            {
                settings.NetworkManager.Update();
                // When the session ends, the remaining updates for this frame are skipped after
                // the transition starts.
                if (!settings.NetworkManager.InSession)
                {
                    sessionEnded.Transition();
                    return;
                }
            }
            //Update all animations.
            animation.Update(elapsedTime);
            //Update all gui components
            menu.Update(elapsedTime);
            foreach (var pickUpMenu in pickUpMenus)
            {
                pickUpMenu.Update(elapsedTime);
            }
        }

        /// <summary>
        /// Toggles PickUp customisation.
        /// </summary>
        private void ToggleChangingPickUps()
        {
            changingPickUps = !changingPickUps;
            graphics.SetVisible(pickUpBoxSelected, changingPickUps);
            graphics.SetVisible(pickUpBoxUnselected, !changingPickUps);
            xboxButtonFactory.SetVisible(nextButton, !changingPickUps);
            xboxButtonFactory.SetVisible(pickUpSelectButton, changingPickUps);
            //Deselect them all
            foreach (var pickUpMenu in pickUpMenuItems)
            {
                foreach (var pickUp in pickUpMenu)
                {
                    // Clearing every highlight first means only the item chosen below, or none,
                    // ends up highlighted.
                    pickUp.Deselect(0);
                }
            }
            if (changingPickUps)
            {
                //Deactivate the main menu
                currentPickUpMenu = 0;
                // While pick-ups are edited, the main menu keeps its selection but shows no
                // highlight. Leaving the mode restores the highlight on the same item.
                menuItems[menu.SelectedItem].Deselect(0);
                //Set the first pick up on the first menu to selected, since the main menu is coming in on that one
                pickUpMenus[0].SelectedItem = 0;
            }
            else
            {
                //Reactivate the main menu
                menuItems[menu.SelectedItem].Select(0);
            }
        }

        /// <summary>
        /// Call it when you've updated your settings.
        /// </summary>
        private void UpdateSettings()
        {
            // Only the limit for the active game mode is written. The other limit keeps its
            // previous stored value.
            if (menuItems[0].CurrentOption == 0)
            {
                settings.GameConfiguration.MultiplayerGameMode = Configuration.MultiplayerGameModeSetting.TimeLimit;
                settings.GameConfiguration.TimeLimit = settings.TimeLimits[menuItems[1].CurrentOption];
            }
            else
            {
                settings.GameConfiguration.MultiplayerGameMode = Configuration.MultiplayerGameModeSetting.PointsLimit;
                settings.GameConfiguration.PointsLimit = settings.PointsLimits[menuItems[2].CurrentOption];
            }
            settings.GameConfiguration.PickUpSpeed = (Configuration.PickUpSpeedSetting) menuItems[3].CurrentOption;
            settings.GameConfiguration.SpawnInvincible = (menuItems[4].CurrentOption == 1);
            if (settings.NetworkManager.InSession)
            {
                settings.NetworkManager.SessionProperties[1] = (int) settings.GameConfiguration.MultiplayerGameMode;
                // Slot 3 carries the option index of the active limit, not the limit itself. For
                // example, "3:00" sends 1, not TimeLimits[1].
                settings.NetworkManager.SessionProperties[3] = (int) settings.GameConfiguration.MultiplayerGameMode == 0 ? menuItems[1].CurrentOption : menuItems[2].CurrentOption;
                settings.NetworkManager.SessionProperties[4] = (int) settings.GameConfiguration.PickUpSpeed;
                settings.NetworkManager.SessionProperties[6] = settings.GameConfiguration.SpawnInvincible ? 1 : 0;
            }
            int tmp = 0;
            foreach (var pickUpMenu in pickUpMenuItems)
            {
                foreach (var pickUp in pickUpMenu)
                {
                    // This uses the same column-by-column order as Initialise, so a save followed
                    // by a load restores each check to the same item.
                    settings.GameConfiguration.PickUps[tmp++] = pickUp.Checked;
                }
            }
        }
    }
}
