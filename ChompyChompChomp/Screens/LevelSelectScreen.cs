/*
 * Builds an arena-selection screen that groups each active level under its theme. A theme menu on
 * the left decides which per-theme level menu is shown and steered, while two arrow sprites flash
 * when the player pushes left or right. The constructor walks the level data twice. The first pass
 * builds one level menu per theme in first-seen order, and the second fills levelLookup with the
 * resource pool numbers in matching order. HandleInput relies on that parallel ordering to turn
 * the two menu selections into a resource pool number, which it stores in the shared settings
 * before moving on. Update runs the demo idle timer, keeps a network session alive and animates
 * the arrows.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using Configuration = LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace LorlaZa.ChompyChompChomp.Screens
{
    internal sealed class LevelSelectScreen : Screen
    {
        #region Constants and Fields

        /// <summary>
        /// Seconds an arrow keeps its pressed frame after a left or right input; Update compares
        /// both arrow timers against it.
        /// </summary>
        private const float ArrowSelectDisplayTime = 0.2f;
        private readonly int advanceSound;
        private readonly int arrowLeftId;
        private readonly int arrowRightId;
        private readonly ScreenTransition backLocalMultiplayer;
        private readonly ScreenTransition demo;
        private readonly ScreenTransition fullFeatures;
        private readonly Graphics2DComponent graphics;
        private readonly LevelDescriptionData levelData;
        /// <summary>
        /// Keyed by a theme's position in themeMenu. Each list holds ResourcePool values in the
        /// same order as the items of levelMenus at that position, so both indexes can come
        /// straight from menu selections.
        /// </summary>
        private readonly Dictionary<int, List<int>> levelLookup;
        /// <summary>
        /// One level menu per theme, in the same order as the theme menu items.
        /// </summary>
        private readonly List<MenuComponent> levelMenus;
        private readonly int menuSound;
        private readonly ScreenTransition nextMultiplayer;
        private readonly ScreenTransition quitConfirmation;
        private readonly ResourcePool resourcePool;
        private readonly int retreatSound;
        private readonly ScreenTransition sessionEnded;
        private readonly ChompyChompChompSettings settings;
        private readonly int slideSound;
        private readonly SoundComponent sound;
        private readonly TextComponent text;
        private readonly MenuComponent themeMenu;
        /// <summary>
        /// Both timers start above ArrowSelectDisplayTime, so the arrows show their resting frame
        /// until the first press.
        /// </summary>
        private float arrowLeftSelectTime = 1f;
        private float arrowRightSelectTime = 1f;
        /// <summary>
        /// Seconds since the last A or B input while in demo mode; HandleInput and Initialise reset
        /// it to zero.
        /// </summary>
        private float demoTimeout;

        #endregion

        #region Initialisation

        internal LevelSelectScreen(ResourcePool resourcePool,
                                   ChompyChompChompSettings settings,
                                   ScreenTransition fullFeatures,
                                   ScreenTransition backLocalMultiplayer,
                                   ScreenTransition nextMultiplayer,
                                   ScreenTransition quitConfirmation,
                                   ScreenTransition sessionEnded,
                                   ScreenTransition demo)
        {
            this.demo = demo;
            this.resourcePool = resourcePool;
            this.settings = settings;
            this.fullFeatures = fullFeatures;
            this.backLocalMultiplayer = backLocalMultiplayer;
            this.nextMultiplayer = nextMultiplayer;
            this.quitConfirmation = quitConfirmation;
            this.sessionEnded = sessionEnded;

            levelData = resourcePool.Get<LevelDescriptionData>("LevelData");

            graphics = new Graphics2DComponent(resourcePool);
            sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            text = new TextComponent(resourcePool);

            advanceSound = sound.Add("Audio/Advance");
            retreatSound = sound.Add("Audio/Retreat");
            menuSound = sound.Add("Audio/Pip", SoundLimit.High);
            slideSound = sound.Add("Audio/Slide", SoundLimit.High);

            graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre);
            graphics.Add("Textures/ArenaThemes",
                         new Vector2(205.0f, resourcePool.ScreenBounds.Centre.Y),
                         0.7f);
            text.Add("Fonts/MenuFontDark",
                     "Choose Your Arena",
                     new Vector2(resourcePool.ScreenBounds.Centre.X,
                                 resourcePool.ScreenBounds.Height*0.15f));

            arrowLeftId = graphics.Add("Textures/SelectionArrows",
                                       new Vector2(resourcePool.ScreenBounds.Width*0.33f,
                                                   resourcePool.ScreenBounds.Height*0.5f),
                                       0.7f);
            // The arrow texture holds four 115x100 frames side by side: left resting at x 0, left
            // pressed at 115, right resting at 230 and right pressed at 345, as used here and in
            // Update.
            graphics.SetSourceRectangle(arrowLeftId, new Rectangle(0, 0, 115, 100));

            arrowRightId = graphics.Add("Textures/SelectionArrows",
                                        new Vector2(resourcePool.ScreenBounds.Width*0.9f,
                                                    resourcePool.ScreenBounds.Height*0.5f),
                                        0.7f);
            graphics.SetSourceRectangle(arrowRightId, new Rectangle(230, 0, 115, 100));

            levelLookup = new Dictionary<int, List<int>>();
            var themes = new List<string>();
            var themeLevels = new Dictionary<string, List<LevelSelectMenuItem>>();
            // First pass: collects theme names in first-seen order and builds their level items in
            // data order. Inactive levels are skipped, so they get no menu item and no lookup
            // entry.
            foreach (LevelDescription ld in levelData.Levels)
            {
                if (ld.Active)
                {
                    if (!themes.Contains(ld.Theme))
                    {
                        themes.Add(ld.Theme);
                    }
                    // The first level of a theme creates its list with that level's item already
                    // in it; later levels of the theme are appended.
                    if (!themeLevels.ContainsKey(ld.Theme))
                    {
                        themeLevels.Add(ld.Theme,
                                        new List<LevelSelectMenuItem>
                                        {
                                            new LevelSelectMenuItem(graphics,
                                                                    text,
                                                                    ld.Name,
                                                                    ld.PreviewTextureName,
                                                                    ld.Trial,
                                                                    resourcePool.ScreenBounds)
                                        });
                    }
                    else
                    {
                        themeLevels[ld.Theme].Add(new LevelSelectMenuItem(graphics,
                                                                          text,
                                                                          ld.Name,
                                                                          ld.PreviewTextureName,
                                                                          ld.Trial,
                                                                          resourcePool.ScreenBounds));
                    }
                }
            }
            levelMenus = new List<MenuComponent>();

            foreach (string theme in themes)
            {
                // Level menus are built without the sound component; HandleInput drives them
                // without a sound id.
                levelMenus.Add(new MenuComponent(false, themeLevels[theme].ToArray()));
            }

            var themesMenu = new LevelThemeMenuItem[themes.Count];
            int counter = 0;
            // Centres the theme labels around mid-screen, 5% of the screen height apart. With 4
            // themes, menuStart is 0.5 - 0.05*2 = 0.4, so the labels sit at 0.40, 0.45, 0.50 and
            // 0.55 of the height.
            float menuStart = 0.5f - (0.05f*(themes.Count/2.0f));
            var index = new Dictionary<string, int>();
            foreach (string theme in themes)
            {
                // Maps each theme name to its menu position for the second pass; theme names in
                // the list are unique, so Add never meets a duplicate key.
                index.Add(theme, counter);
                themesMenu[counter] = new LevelThemeMenuItem(
                    themesMenu,
                    levelMenus[counter],
                    themeLevels[theme].ToArray(),
                    text,
                    "Fonts/MenuFontSelected",
                    "Fonts/MenuFontDark",
                    theme,
                    new Vector2(resourcePool.ScreenBounds.Width*0.2f,
                                resourcePool.ScreenBounds.Height*(menuStart + (0.05f*counter))));
                counter++;
            }

            themeMenu = new MenuComponent(sound, themesMenu);

            // Second pass: applies the same Active filter over the same order as the first, so the
            // i-th entry of levelLookup[theme] matches the i-th item of that theme's level menu.
            foreach (LevelDescription ld in levelData.Levels)
            {
                if (ld.Active)
                {
                    int theme = index[ld.Theme];
                    if (!levelLookup.ContainsKey(theme))
                    {
                        levelLookup.Add(theme, new List<int>());
                    }
                    levelLookup[theme].Add(ld.ResourcePool);
                }
            }

            // Adds the Next (A) and Back (B) prompts at the bottom corners, shown according to the
            // ShowGamePadButtons setting.
            var xboxButtons = new XBoxButtonFactory(graphics, text);
            xboxButtons.Create("Textures/XBoxButtons",
                               this.settings.ShowGamePadButtons,
                               Buttons.A,
                               new Vector2(resourcePool.ScreenBounds.Width*0.855f,
                                           resourcePool.ScreenBounds.Height*0.875f),
                               new Vector2(0.5f),
                               "Fonts/MenuFontDark",
                               "Next");
            xboxButtons.Create("Textures/XBoxButtons",
                               this.settings.ShowGamePadButtons,
                               Buttons.B,
                               new Vector2(resourcePool.ScreenBounds.Width*0.145f,
                                           resourcePool.ScreenBounds.Height*0.875f),
                               new Vector2(0.5f),
                               "Fonts/MenuFontDark",
                               "Back");
        }

        #endregion

        #region Update and Draw

        protected override void Draw(SpriteBatch spriteBatch)
        {
            // BackToFront sorting lets the layer depths held by the components, rather than the
            // order of the two Draw calls, decide what appears on top.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);
            spriteBatch.End();
        }

        protected override void HandleInput()
        {
            // A or Start confirms the highlighted level; this branch takes priority over Back and
            // over navigation in the same frame.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
            {
                demoTimeout = 0.0f;
                // Example: with the theme menu on item 1 and its level menu on item 2, this reads
                // levelLookup[1][2], the ResourcePool of the third active level of the second
                // theme.
                int levelSelected = levelLookup[themeMenu.SelectedItem][levelMenus[themeMenu.SelectedItem].SelectedItem];
                LevelDescription selectedLevel = default(LevelDescription);
                // Linear search for the description owning that resource pool number. If several
                // levels share the number, the last one in the data wins.
                foreach (LevelDescription ld in levelData.Levels)
                {
                    if (ld.ResourcePool == levelSelected)
                    {
                        selectedLevel = ld;
                    }
                }
                // In trial mode, a level not flagged Trial diverts to the fullFeatures screen, and
                // nothing is stored or played.
                if (SandwichGame.Platform.TrialMode && !selectedLevel.Trial)
                {
                    fullFeatures.Transition();
                    return;
                }
                // Records the choice in the shared settings for the following screens. During a
                // network session, session property 2 also carries it to the session.
                settings.LevelResourceLoader.SelectedResourcePool = levelSelected;
                if (settings.NetworkManager.InSession)
                {
                    settings.NetworkManager.SessionProperties[2] = levelSelected;
                }
                sound.Play(advanceSound);
                nextMultiplayer.Transition();
            }
            else if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                demoTimeout = 0.0f;
                sound.Play(retreatSound);
                // Back leads to a quit confirmation when the game is hosted, and otherwise returns
                // straight to the local multiplayer screen.
                if (settings.GameConfiguration.MultiplayerNetworkMode == Configuration.MultiplayerNetworkModeSetting.Hosted)
                {
                    quitConfirmation.Transition();
                }
                else
                {
                    backLocalMultiplayer.Transition();
                }
            }
            else
            {
                // Left and right only restart an arrow's flash timer and play the slide sound; the
                // menus below do the actual movement.
                if (settings.ControllingPlayer.Left)
                {
                    arrowLeftSelectTime = 0.0f;
                    sound.Play(slideSound);
                }
                else if (settings.ControllingPlayer.Right)
                {
                    arrowRightSelectTime = 0.0f;
                    sound.Play(slideSound);
                }

                // The theme menu takes input first, so the level menu then steered is the one for
                // the theme selected after any change this frame.
                themeMenu.HandleInput(settings.ControllingPlayer, menuSound);
                levelMenus[themeMenu.SelectedItem].HandleInput(settings.ControllingPlayer);
            }
        }

        protected override void Initialise()
        {
            // Menu music is shared across screens through settings. The sound component is created
            // once and reused, and MusicPlaying stops the track from restarting each time this
            // screen opens.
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
            // Restarts the idle countdown whenever the screen is initialised.
            demoTimeout = 0.0f;
        }

        protected override void Update(float elapsedTime)
        {
            // Counting stops once the timeout is reached, so demo.Transition fires once rather
            // than on every later frame.
            if (settings.DemoMode && demoTimeout < settings.DemoTimeout)
            {
                demoTimeout += elapsedTime;
                if (demoTimeout >= settings.DemoTimeout)
                {
                    demo.Transition();
                }
            }

            // Pumps the network manager. If the session ended during that update, the screen
            // leaves through sessionEnded and skips the rest of the frame.
            if (settings.NetworkManager.InSession)
            {
                settings.NetworkManager.Update();

                if (!settings.NetworkManager.InSession)
                {
                    sessionEnded.Transition();
                    return;
                }
            }
            themeMenu.Update(elapsedTime);
            // Every level menu is updated, not only the one for the selected theme.
            foreach (MenuComponent menu in levelMenus)
            {
                menu.Update(elapsedTime);
            }

            // Shows the pressed frame for 0.2 seconds after a press. For example, a press sets the
            // timer to 0; after 0.1 s the pressed frame still shows, and after 0.25 s the resting
            // frame returns. The timer keeps growing after that.
            arrowLeftSelectTime += elapsedTime;
            if (arrowLeftSelectTime < ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(arrowLeftId, new Rectangle(115, 0, 115, 100));
            }
            else if (arrowLeftSelectTime >= ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(arrowLeftId, new Rectangle(0, 0, 115, 100));
            }

            arrowRightSelectTime += elapsedTime;
            if (arrowRightSelectTime < ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(arrowRightId, new Rectangle(345, 0, 115, 100));
            }
            else if (arrowRightSelectTime >= ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(arrowRightId, new Rectangle(230, 0, 115, 100));
            }
        }

        #endregion
    }
}
