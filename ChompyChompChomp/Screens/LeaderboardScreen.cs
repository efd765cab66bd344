/*
 * Shows the end-of-game leaderboard. On Initialise it submits the finished game's score to the
 * settings' leaderboard: player one's score alone, or the sum of both players' scores. It then
 * shows victory or defeat sprites depending on the result and scrolls the list so the new entry is
 * in view. HandleInput and Update share the topItem scroll offset: input nudges it without limits,
 * and Update clamps it to 0..14 before passing it to each of the 20 LeaderboardMenuItem rows and
 * positioning the scrollbar. While any row shows its text box, input goes to that row as keyboard
 * keys instead of driving navigation. Play Again and Quit stop the game music and leave through
 * the two ScreenTransition objects passed in.
 */
namespace LorlaZa.ChompyChompChomp.Screens
{
    using System.Collections.Generic;
    using ChompyChompChomp.MenuItems;
    using ChompyChompChomp.Settings;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using SandwichComponents.Entities;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Sound;
    using SandwichComponents.SpriteSheetAnimation;
    using SandwichComponents.Text;
    using SandwichFramework;
    using SandwichFramework.Resources;

    /// <summary>
    /// The leaderboard screen.
    /// </summary>
    internal sealed class LeaderboardScreen : Screen
    {
        #region Fields

        /// <summary>
        /// The leaderboard menu items.
        /// </summary>
        private readonly List<LeaderboardMenuItem> leaderBoardItems;

        /// <summary>
        /// The number of leaderboards skipped off the top of the window.
        /// </summary>
        private int topItem;

        /// <summary>
        /// The previous keyboardstate.
        /// </summary>
        private KeyboardState lastKeyboardState;

        /// <summary>
        /// The resource pool.
        /// </summary>
        private readonly ResourcePool resourcePool;

        /// <summary>
        /// The settings.
        /// </summary>
        private readonly ChompyChompChompSettings settings;

        /// <summary>
        /// The graphics 2d component.
        /// </summary>
        private readonly Graphics2DComponent graphics;

        /// <summary>
        /// The sound component.
        /// </summary>
        private readonly SoundComponent sound;
        
        /// <summary>
        /// The text component.
        /// </summary>
        private readonly TextComponent text;

        /// <summary>
        /// Animation component.
        /// </summary>
        private readonly SpriteSheetAnimationComponent animation;

        /// <summary>
        /// The first screen transition.
        /// </summary>
        private readonly ScreenTransition playAgain;

        /// <summary>
        /// The second screen transition.
        /// </summary>
        private readonly ScreenTransition quit;

        /// <summary>
        /// The scrollbar graphics id.
        /// </summary>
        private readonly int scrollBar;

        /// <summary>
        /// The scollbar componentHeight on the screen.
        /// </summary>
        private readonly float scrollBarHeight;

        /// <summary>
        /// The height scaling given by a scroll on the scrollbar.
        /// </summary>
        private readonly float scrollBarIncrement;

        /// <summary>
        /// The text id of the huge score, used in 2 player mode.
        /// </summary>
        private readonly int bigScore;

        /// <summary>
        /// The id of the graphics used only in single player mode.
        /// </summary>
        private readonly int singlePlayerGraphicsId;
        
        /// <summary>
        /// The id of the difeat graphics used only in single player mode.
        /// </summary>
        private readonly int singlePlayerDefeatGraphicsId;

        /// <summary>
        /// The shadow graphics used only in single player mode.
        /// </summary>
        private readonly int singlePlayerShadow;

        /// <summary>
        /// The player 1 graphics.
        /// </summary>
        private readonly int playerOneGraphicsId;

        /// <summary>
        /// The player 1 defeat graphics.
        /// </summary>
        private readonly int playerOneDefeatGraphicsId;

        /// <summary>
        /// The player 1 shadow.
        /// </summary>
        private readonly int playerOneShadow;

        /// <summary>
        /// The player 2 graphics.
        /// </summary>
        private readonly int playerTwoGraphicsId;

        /// <summary>
        /// The player 2 defeat graphics.
        /// </summary>
        private readonly int playerTwoDefeatGraphicsId;

        /// <summary>
        /// The player 2 shadow.
        /// </summary>
        private readonly int playerTwoShadow;

        /// <summary>
        /// The sound made when advancing in the menu.
        /// </summary>
        private readonly int advanceSound;

        /// <summary>
        /// The sound made when retreating in the menu.
        /// </summary>
        private readonly int retreatSound;

        /// <summary>
        /// The sound made when ticking in the menu.
        /// </summary>
        private readonly int menuTickSound;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the LeaderboardScreen class.
        /// </summary>
        /// <param name="resourcePool">The resource pool.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="playAgain">The play again screen transition.</param>
        /// <param name="quit">The quit screen transition.</param>
        internal LeaderboardScreen(
            ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition playAgain, ScreenTransition quit)
        {
            // The transitions are only stored here; HandleInput calls Transition on one of them
            // when A/Start or B/Back is pressed.
            this.resourcePool = resourcePool;
            this.settings = settings;
            this.playAgain = playAgain;
            this.quit = quit;

            // The screen owns its own graphics, sound and text components built on the shared
            // resource pool. The animation component is given this graphics component, so it has
            // to be created after it.
            this.graphics = new Graphics2DComponent(resourcePool);
            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);
            this.text = new TextComponent(resourcePool);
            this.animation = new SpriteSheetAnimationComponent(this.graphics);

            this.advanceSound = this.sound.Add("Audio/Menu/Advance");
            this.retreatSound = this.sound.Add("Audio/Menu/Retreat");
            this.menuTickSound = this.sound.Add("Audio/Menu/Tick", 4);

            // The panel's centre at 55% of the screen height is the reference point that the
            // player sprites, the first leaderboard row and the scrollbar below are all measured
            // from.
            this.graphics.Add("Textures/Background", resourcePool.ScreenBounds.Centre, Layers.Background);
            this.graphics.Add(
                "Textures/WinScreenArcade/LeaderboardShort", 
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.55f), 
                0.8f);

            // Starts as six spaces; Initialise fills it with the two-player total or hides it in
            // one-player games.
            this.bigScore = this.text.Add(
                "Fonts/WhiteUnderlay", 
                new string(' ', 6), 
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.2f), 
                new Vector2(2f));

            // All player sprites sit 230 pixels above the panel centre, at 50% of the width for
            // one player and at 30% and 70% for two. Initialise decides which of them and which
            // shadows are visible.
            this.singlePlayerGraphicsId = this.graphics.Add(
                "Textures/Players/Victory", 
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.55f - 230), 
                0.7f);
            // Victory animations use 128-pixel-wide frames over a 1536-wide region, and defeat
            // animations use 108-pixel frames over 1296. Both use 88-high frames in a 176-high
            // region, and 1536/128 and 1296/108 both give 12 columns.
            this.animation.Add(this.singlePlayerGraphicsId, 0.033333333f, 128, 88, new Rectangle(0, 0, 1536, 176));

            // Each shadow sits 39 pixels below its sprite at depth 0.8. Under BackToFront sorting
            // that puts it behind the sprites at 0.7, and it is drawn at 40% alpha.
            this.singlePlayerShadow = this.graphics.Add(
                "Textures/PickUps/PickupShadow", 
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f, (resourcePool.ScreenBounds.Height * 0.55f) - 230 + 39), 
                0.8f);
            this.graphics.SetAlpha(this.singlePlayerShadow, 0.4f);

            this.singlePlayerDefeatGraphicsId = this.graphics.Add(
                "Textures/Players/Defeat",
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f, resourcePool.ScreenBounds.Height * 0.55f - 230),
                0.7f);
            this.animation.Add(this.singlePlayerDefeatGraphicsId, 0.033333333f, 108, 88, new Rectangle(0, 0, 1296, 176));

            this.playerOneGraphicsId = this.graphics.Add(
                "Textures/Players/Victory",
                new Vector2(resourcePool.ScreenBounds.Width * 0.3f, resourcePool.ScreenBounds.Height * 0.55f - 230),
                0.7f);
            this.animation.Add(this.playerOneGraphicsId, 0.033333333f, 128, 88, new Rectangle(0, 0, 1536, 176));

            this.playerOneShadow = this.graphics.Add(
                "Textures/PickUps/PickupShadow",
                new Vector2(resourcePool.ScreenBounds.Width * 0.3f, (resourcePool.ScreenBounds.Height * 0.55f) - 230 + 39),
                0.8f);
            this.graphics.SetAlpha(this.playerOneShadow, 0.4f);

            this.playerOneDefeatGraphicsId = this.graphics.Add(
                "Textures/Players/Defeat",
                new Vector2(resourcePool.ScreenBounds.Width * 0.3f, resourcePool.ScreenBounds.Height * 0.55f - 230),
                0.7f);
            this.animation.Add(this.playerOneDefeatGraphicsId, 0.033333333f, 108, 88, new Rectangle(0, 0, 1296, 176));

            this.playerTwoGraphicsId = this.graphics.Add(
                "Textures/Players/Victory",
                new Vector2(resourcePool.ScreenBounds.Width * 0.7f, resourcePool.ScreenBounds.Height * 0.55f - 230),
                0.7f);
            // Player two's animations read the 176-high band starting at y 176 of the same
            // textures, while the one-player and player-one animations start at y 0.
            this.animation.Add(this.playerTwoGraphicsId, 0.033333333f, 128, 88, new Rectangle(0, 176, 1536, 176));

            this.playerTwoShadow = this.graphics.Add(
                "Textures/PickUps/PickupShadow",
                new Vector2(resourcePool.ScreenBounds.Width * 0.7f, (resourcePool.ScreenBounds.Height * 0.55f) - 230 + 39),
                0.8f);
            this.graphics.SetAlpha(this.playerTwoShadow, 0.4f);

            this.playerTwoDefeatGraphicsId = this.graphics.Add(
                "Textures/Players/Defeat",
                new Vector2(resourcePool.ScreenBounds.Width * 0.7f, resourcePool.ScreenBounds.Height * 0.55f - 230),
                0.7f);
            this.animation.Add(this.playerTwoDefeatGraphicsId, 0.033333333f, 108, 88, new Rectangle(0, 176, 1296, 176));

            // The first row sits 32 pixels (7 + 25) below the panel's top edge, which is the panel
            // centre minus half the texture height. For example, a 720-high screen and a 500-high
            // texture give 396 - 250 + 32 = 178.
            Vector2 firstLeaderboardPosition = new Vector2(
                resourcePool.ScreenBounds.Width * 0.5f, 
                ((resourcePool.ScreenBounds.Height * 0.55f) - (resourcePool.Get<TextureData>("Textures/WinScreenArcade/LeaderboardShort").Height / 2f)) + 7f + 25f);

            // Exactly 20 rows are built and ranked 1 to 20; the last argument alternates, starting
            // with true for rank 1. The count 20 is repeated in Update's loop and, together with
            // the 6 passed there, matches the scroll limit of 14 used in HandleInput and Update.
            leaderBoardItems = new List<LeaderboardMenuItem>(20);
            for (int i = 0; i < 20; i++)
            {
                this.leaderBoardItems.Add(
                    new LeaderboardMenuItem(
                        settings, 
                        this.graphics,
                        this.text,
                        "Fonts/MenuFontDark",
                        "Fonts/WhiteUnderlay",
                        firstLeaderboardPosition,
                        i + 1,
                        i % 2 == 0));
            }

            // The scrollbar's resting centre is 171 pixels above the panel centre plus half its
            // own height, so its top edge starts exactly 171 above the panel centre.
            this.scrollBarHeight = (resourcePool.ScreenBounds.Height * 0.55f - 171f) + (resourcePool.Get<TextureData>("Textures/WinScreenArcade/LeaderboardScrollbarFront").Height / 2f);
            this.scrollBar = this.graphics.Add(
                "Textures/WinScreenArcade/LeaderboardScrollbarFront",
                new Vector2(resourcePool.ScreenBounds.Width * 0.5f + 432f, this.scrollBarHeight),
                0.7f);
            // Splits the remaining track (334 pixels minus the bar's height) into 14 steps, one
            // per topItem value. A 54-pixel bar, for example, moves 20 pixels per step and 280 at
            // topItem 14, putting its bottom edge 334 below where its top started.
            this.scrollBarIncrement = (334f - resourcePool.Get<TextureData>("Textures/WinScreenArcade/LeaderboardScrollbarFront").Height) / 14f;

            // The prompts place Play Again bottom right on A and Quit bottom left on B, the same
            // buttons HandleInput reacts to.
            XBoxButtonFactory buttonFactor = new XBoxButtonFactory(this.graphics, this.text);
            buttonFactor.Create(
                "Textures/XBoxButtons", 
                this.settings.ShowGamePadButtons, 
                Buttons.A, 
                new Vector2(resourcePool.ScreenBounds.Width * 0.855f, resourcePool.ScreenBounds.Height * 0.875f),
                new Vector2(0.5f), 
                "Fonts/MenuFontDark", 
                "Play Again");
            buttonFactor.Create(
                "Textures/XBoxButtons", 
                this.settings.ShowGamePadButtons, 
                Buttons.B, 
                new Vector2(resourcePool.ScreenBounds.Width * 0.145f, resourcePool.ScreenBounds.Height * 0.875f), 
                new Vector2(0.5f), 
                "Fonts/MenuFontDark", 
                "Quit");
        }

        #endregion

        #region Methods
        
        #region FrameworkMethods

        /// <summary>
        /// Draws the menu.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch.</param>
        protected override void Draw(SpriteBatch spriteBatch)
        {
            // BackToFront sorting in a single batch lets the layer depths set in the constructor
            // decide overlap between sprites and text alike.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            this.graphics.Draw(spriteBatch);
            this.text.Draw(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Gets the keyboard and gamepad states to modify the menu.
        /// </summary>
        protected override void HandleInput()
        {
            // If more than one row reports a visible text box, the last one in list order is the
            // one that receives keys.
            LeaderboardMenuItem activeItem = null;
            bool noneActive = true;

            foreach (LeaderboardMenuItem item in this.leaderBoardItems)
            {
                if (item.TextBoxVisible)
                {
                    activeItem = item;
                    noneActive = false;
                }
            }

            // Navigation and screen changes are only read when no row is taking text entry, so
            // these inputs are ignored while a row's text box is shown.
            if (noneActive)
            {
                if (this.settings.ControllingPlayer.ButtonPressed(Buttons.A, Buttons.Start))
                {
                    this.sound.Play(this.advanceSound);
                    // The music is stopped before either transition, so the next screen does not
                    // inherit it.
                    this.settings.GameSoundComponent.StopMusic();
                    this.playAgain.Transition();
                }

                if (this.settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
                {
                    this.sound.Play(this.retreatSound);
                    this.settings.GameSoundComponent.StopMusic();
                    this.quit.Transition();
                }

                // topItem moves even past its limits. The tick sound only plays when the move
                // starts inside the range, and Update clamps the value back to 0..14 before it is
                // used.
                if (this.settings.ControllingPlayer.Up)
                {
                    if (topItem > 0)
                    {
                        this.sound.Play(this.menuTickSound);
                    }

                    topItem--;
                }

                if (this.settings.ControllingPlayer.Down)
                {
                    // This 14 has to stay equal to the upper clamp in Update, or the tick would
                    // play for moves that the clamp undoes.
                    if (topItem < 14)
                    {
                        this.sound.Play(this.menuTickSound);
                    }

                    topItem++;
                }
            }
            else
            {
                // The active row receives this frame's pressed keys together with the state stored
                // the last time this branch ran (or at Initialise). The stored state is then
                // replaced with the current one.
                KeyboardState newKeyboardState = Keyboard.GetState();

                activeItem.KeyPress(newKeyboardState.GetPressedKeys(), this.lastKeyboardState);
                this.lastKeyboardState = newKeyboardState;
            }
        }

        /// <summary>
        /// Initializes the menu.
        /// </summary>
        protected override void Initialise()
        {
            // Stores the previous keyboard state for keyboard entry
            this.lastKeyboardState = Keyboard.GetState();

            // Player one's score is submitted first, because the visibility choice below reads
            // NewScoreIndex, which the leaderboard sets. An index of -1 shows the defeat sprite;
            // any other value shows the victory sprite.
            if (this.settings.NumberOfPlayers == 1)
            {
                this.settings.LeaderBoard.AddOnePlayerScore(this.settings.PointsData[0].Data.Score);

                this.text.SetVisible(this.bigScore, false);

                if (this.settings.LeaderBoard.NewScoreIndex == -1)
                {
                    this.graphics.SetVisible(this.singlePlayerGraphicsId, false);
                    this.graphics.SetVisible(this.singlePlayerDefeatGraphicsId, true);
                }
                else
                {
                    this.graphics.SetVisible(this.singlePlayerGraphicsId, true);
                    this.graphics.SetVisible(this.singlePlayerDefeatGraphicsId, false);
                }

                // Every sprite and shadow is set explicitly in both branches, so no visibility
                // left from an earlier call to Initialise carries over.
                this.graphics.SetVisible(this.playerOneGraphicsId, false);
                this.graphics.SetVisible(this.playerOneDefeatGraphicsId, false);
                this.graphics.SetVisible(this.playerTwoGraphicsId, false);
                this.graphics.SetVisible(this.playerTwoDefeatGraphicsId, false);

                this.graphics.SetVisible(this.singlePlayerShadow, true);
                this.graphics.SetVisible(this.playerOneShadow, false);
                this.graphics.SetVisible(this.playerTwoShadow, false);
            }
            else
            {
                // Two-player games are ranked on the combined score, so both players share one
                // leaderboard entry and the same victory or defeat outcome. The total is also
                // written into the big score text.
                int totalScore = this.settings.PointsData[0].Data.Score + this.settings.PointsData[1].Data.Score;
                this.settings.LeaderBoard.AddTwoPlayerScore(totalScore);

                this.text.SetVisible(this.bigScore, true);
                this.text.SetText(this.bigScore, totalScore);

                if (this.settings.LeaderBoard.NewScoreIndex == -1)
                {
                    this.graphics.SetVisible(this.playerOneGraphicsId, false);
                    this.graphics.SetVisible(this.playerOneDefeatGraphicsId, true);
                    this.graphics.SetVisible(this.playerTwoGraphicsId, false);
                    this.graphics.SetVisible(this.playerTwoDefeatGraphicsId, true);
                }
                else
                {
                    this.graphics.SetVisible(this.playerOneGraphicsId, true);
                    this.graphics.SetVisible(this.playerOneDefeatGraphicsId, false);
                    this.graphics.SetVisible(this.playerTwoGraphicsId, true);
                    this.graphics.SetVisible(this.playerTwoDefeatGraphicsId, false);
                }

                this.graphics.SetVisible(this.singlePlayerGraphicsId, false);
                this.graphics.SetVisible(this.singlePlayerDefeatGraphicsId, false);
                this.graphics.SetVisible(this.singlePlayerShadow, false);
                this.graphics.SetVisible(this.playerOneShadow, true);
                this.graphics.SetVisible(this.playerTwoShadow, true);
            }

            // Skip items so that the new score is visible
            topItem = settings.LeaderBoard.NewScoreIndex - 2;

            // topItem was set just above to NewScoreIndex - 2, putting the new entry third from
            // the top. Index 10 gives 8, while -1 gives -3 and index 19 gives 17; both of those
            // are pulled into range by Update's clamp. The rows are initialised after the score is
            // added, so they receive the updated leaderboard and whether one player played.
            foreach (LeaderboardMenuItem item in leaderBoardItems)
            {
                item.Initialise(settings.LeaderBoard, settings.NumberOfPlayers == 1);
            }
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        protected override void Update(float elapsedTime)
        {
            // Advances the frames of the victory and defeat animations added in the constructor.
            this.animation.Update(elapsedTime);

            // Clamp topItem between 0 and 14
            if (topItem < 0)
            {
                // Clamping here, rather than where topItem is changed, corrects out-of-range
                // values coming from both HandleInput and Initialise before any row or the
                // scrollbar reads them.
                topItem = 0;
            }
            else if (topItem > 14)
            {
                topItem = 14;
            }

            for (int i = 0; i < 20; i++)
            {
                // Each row gets the clamped scroll offset, 6 and the horizontal screen centre. The
                // 6 together with the upper clamp of 14 covers all 20 rows (14 + 6 = 20).
                this.leaderBoardItems[i].Update(
                    elapsedTime,
                    settings.NumberOfPlayers == 1,
                    topItem,
                    6,
                    resourcePool.ScreenBounds.Width * 0.5f);
            }

            // The scrollbar's x stays 432 pixels right of centre. Its y moves down by
            // scrollBarIncrement for each skipped row, so it sits at its resting height at topItem
            // 0 and at the bottom of the track at 14.
            this.graphics.SetPosition(
                this.scrollBar, 
                new Vector2(
                    this.resourcePool.ScreenBounds.Width * 0.5f + 432f, 
                    this.scrollBarHeight + (this.scrollBarIncrement * this.topItem)));
        }

        #endregion

        #endregion
    }
}
