/*
 * Shows two leaderboards, single-player and co-op, laid out one screen width apart and slid
 * horizontally so one is centred at a time. HandleInput turns Left/Right into displayedLeaderboard
 * and Up/Down into a per-board top-item index, and plays sounds. Update clamps those indices to
 * 0..13, slides both panels toward the chosen layout, then moves the titles, backgrounds, scroll
 * bars, arrows and every LeaderboardMenuItem to match. Initialise resets positions, timers and
 * indices and re-initialises the items from settings.LeaderBoard. Draw renders the graphics and
 * text components in one sprite batch.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LorlaZa.ChompyChompChomp.MenuItems;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Entities;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Screens
{
    /// <summary>
    /// This is the leaderboard menu screen
    /// </summary>
    internal sealed class MenuLeaderboardScreen : Screen
    {
        /// <summary>
        /// Seconds an arrow shows its pressed frame after Left or Right is pressed, counted by
        /// arrowLeftSelectTime and arrowRightSelectTime in Update.
        /// </summary>
        private const float ArrowSelectDisplayTime = 0.2f;

        /// <summary>
        /// Pixels per second that both panels slide together; on a 1280-wide screen a full switch
        /// of 1280 px takes about 0.26 s, roughly 83 px per frame at 60 frames per second.
        /// </summary>
        private const float MoveSpeed = 5000f;

        /// <summary>
        /// The left arrow sprite id
        /// </summary>
        private readonly int arrowLeftId;

        /// <summary>
        /// The right arrow sprite id
        /// </summary>
        private readonly int arrowRightId;

        /// <summary>
        /// The back screen transition
        /// </summary>
        private readonly ScreenTransition back;

        /// <summary>
        /// The graphics component
        /// </summary>
        private readonly Graphics2DComponent graphics;

        /// <summary>
        /// The multi-player leaderboard background sprite id
        /// </summary>
        private readonly int multiPlayerLeaderboardBackground;

        /// <summary>
        /// The multi-player text id
        /// </summary>
        private readonly int multiPlayerTitle;

        /// <summary>
        /// The multi-player leaderboard items
        /// </summary>
        private readonly List<LeaderboardMenuItem> multiPlayerleaderBoardItems;

        /// <summary>
        /// The resource pool
        /// </summary>
        private readonly ResourcePool resourcePool;

        /// <summary>
        /// The settings
        /// </summary>
        private readonly ChompyChompChompSettings settings;

        /// <summary>
        /// The single-player leaderboard background sprite id
        /// </summary>
        private readonly int singlePlayerLeaderboardBackground;

        /// <summary>
        /// The single-player text id
        /// </summary>
        private readonly int singlePlayerTitle;

        /// <summary>
        /// The single-player leaderboard items
        /// </summary>
        private readonly List<LeaderboardMenuItem> singlePlayerleaderBoardItems;

        /// <summary>
        /// The slide into view sound
        /// </summary>
        private readonly int slideSound;

        /// <summary>
        /// The sound component
        /// </summary>
        private readonly SoundComponent sound;

        /// <summary>
        /// The text component
        /// </summary>
        private readonly TextComponent text;

        /// <summary>
        /// The timer until the left arrowPos should return to its normal location
        /// </summary>
        private float arrowLeftSelectTime;

        /// <summary>
        /// The timer until the right arrow pos should return to its normal location
        /// </summary>
        private float arrowRightSelectTime;

        /// <summary>
        /// The leaderboard currently displayed
        /// </summary>
        private int displayedLeaderboard;

        /// <summary>
        /// The current x co-ord of the multi-player leaderboard
        /// </summary>
        private float multiPlayerLeaderBoardPosition;

        /// <summary>
        /// The current x co-ord of the single player leaderboard
        /// </summary>
        private float singlePlayerLeaderBoardPosition;

        /// <summary>
        /// The highlight top leaderboard item
        /// </summary>
        private int topItemMultiPlayer;

        /// <summary>
        /// The highlight top leaderboard item
        /// </summary>
        private int topItemSinglePlayer;

        /// <summary>
        /// The scroll bar graphic
        /// </summary>
        private int singlePlayerScrollBar;
        /// <summary>
        /// Scroll bar thumb for the co-op board; the single-player thumb is in the field above.
        /// </summary>
        private int multiPlayerScrollBar;
        /// <summary>
        /// Y of the single-player thumb when topItemSinglePlayer is 0; Update adds
        /// scrollBarIncrement per item.
        /// </summary>
        private float singlePlayerScrollBarHeight;
        /// <summary>
        /// Y of the co-op thumb when topItemMultiPlayer is 0, computed the same way as the
        /// single-player one.
        /// </summary>
        private float multiPlayerScrollBarHeight;
        /// <summary>
        /// Vertical distance the thumb moves per step of the top-item index.
        /// </summary>
        private float scrollBarIncrement;
        /// <summary>
        /// Tick played on Up/Down, but only when the index can still move.
        /// </summary>
        private int menuTickSound;

        /// <summary>
        /// Initialises a new instance of the MenuLeaderboardScreen class.
        /// </summary>
        /// <param name="resourcePool">The resource pool</param>
        /// <param name="settings">The settings</param>
        /// <param name="back">The back screen transition</param>
        internal MenuLeaderboardScreen(
            ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition back)
        {
            this.resourcePool = resourcePool;
            this.settings = settings;
            this.back = back;

            // The screen creates its own graphics, text and sound components, so every sprite and
            // text below belongs to this screen; sound uses the volume from settings.
            this.graphics = new Graphics2DComponent(resourcePool);
            this.text = new TextComponent(resourcePool);
            this.sound = new SoundComponent(this.settings.SoundVolume, resourcePool);

            this.slideSound = this.sound.Add("Audio/Slide", SoundLimit.High);
            this.menuTickSound = this.sound.Add("Audio/Tick", 4);

            // Add the title text
            this.singlePlayerTitle = this.text.Add(
                "Fonts/MenuFontDark", 
                "Single Player", 
                new Vector2(this.resourcePool.ScreenBounds.Width * 0.5f, this.resourcePool.ScreenBounds.Height * 0.15f));

            // The co-op title starts 1.5 screen widths across, off screen to the right, until
            // Update slides it in.
            this.multiPlayerTitle = this.text.Add(
                "Fonts/MenuFontDark",
                "Co-op", 
                new Vector2(
                    this.resourcePool.ScreenBounds.Width * 1.5f, this.resourcePool.ScreenBounds.Height * 0.15f));

            // Add the background
            this.graphics.Add("Textures/Background", this.resourcePool.ScreenBounds.Centre, Layers.Background);

            // Both backgrounds use the same vertical placement; only their x differs, and Update
            // overwrites it each frame.
            this.singlePlayerLeaderboardBackground = this.graphics.Add("Textures/LeaderboardLong", new Vector2(this.resourcePool.ScreenBounds.Width * 0.5f, this.resourcePool.ScreenBounds.Height * 0.525f), 0.8f);
            this.multiPlayerLeaderboardBackground = this.graphics.Add("Textures/LeaderboardLong", new Vector2(this.resourcePool.ScreenBounds.Width * 1.5f, this.resourcePool.ScreenBounds.Height * 0.525f), 0.8f);
            // The SelectionArrows sheet is read as four 115-wide frames: x 0 and 115 for the left
            // arrow (normal, pressed) and x 230 and 345 for the right arrow (normal, pressed),
            // matching the rectangles Update switches between.
            this.arrowLeftId = this.graphics.Add("Textures/SelectionArrows", new Vector2(this.resourcePool.ScreenBounds.Width * 0.1f, this.resourcePool.ScreenBounds.Height * 0.5f), 0f);
            this.graphics.SetSourceRectangle(this.arrowLeftId, new Rectangle(0, 0, 115, 100));
            this.arrowRightId = this.graphics.Add("Textures/SelectionArrows", new Vector2(this.resourcePool.ScreenBounds.Width * 0.9f, this.resourcePool.ScreenBounds.Height * 0.5f), 0f);
            this.graphics.SetSourceRectangle(this.arrowRightId, new Rectangle(230, 0, 115, 100));
            
            // Both lists hold LeaderBoard.NumberOfItems entries; Update and Initialise index them
            // from 0 to that count, so the lists must stay that size.
            this.singlePlayerleaderBoardItems = new List<LeaderboardMenuItem>(LeaderBoard.NumberOfItems);
            this.multiPlayerleaderBoardItems = new List<LeaderboardMenuItem>(LeaderBoard.NumberOfItems);

            // Start position for the items: the background's top edge (its centre at 0.525 of
            // screen height minus half the texture height) plus 7 + 25 px.
            Vector2 menuItemPos = new Vector2(
                resourcePool.ScreenBounds.Width * 0.5f,
                resourcePool.ScreenBounds.Height * 0.525f - resourcePool.Get<TextureData>("Textures/LeaderboardLong").Height / 2f + 7f + 25f);

            for (int i = 0; i < LeaderBoard.NumberOfItems; i++)
            {
                // Items get ranks from 1 upward, and the flag is true for the first, third, fifth
                // item and so on (i even).
                singlePlayerleaderBoardItems.Add(new LeaderboardMenuItem(this.settings, this.graphics, this.text, "Fonts/MenuFontDark", "Fonts/WhiteUnderlay", menuItemPos, i + 1, i % 2 == 0));
                multiPlayerleaderBoardItems.Add(new LeaderboardMenuItem(this.settings, this.graphics, this.text, "Fonts/MenuFontDark", "Fonts/WhiteUnderlay", menuItemPos, i + 1, i % 2 == 0));
            }

            // Thumb base Y: 200 px above the background centre plus half the thumb height, so the
            // thumb's top edge starts 200 px above the centre.
            singlePlayerScrollBarHeight = resourcePool.ScreenBounds.Height * 0.525f - 200 + resourcePool.Get<TextureData>("Textures/WinScreenArcade/LeaderboardScrollbarFront").Height / 2f;
            multiPlayerScrollBarHeight = resourcePool.ScreenBounds.Height * 0.525f - 200 + resourcePool.Get<TextureData>("Textures/WinScreenArcade/LeaderboardScrollbarFront").Height / 2f;

            singlePlayerScrollBar = this.graphics.Add("Textures/WinScreenArcade/LeaderboardScrollbarFront", new Vector2(this.resourcePool.ScreenBounds.Width * 0.5f + 432f, singlePlayerScrollBarHeight), 0.7f);
            multiPlayerScrollBar = this.graphics.Add("Textures/WinScreenArcade/LeaderboardScrollbarFront", new Vector2(this.resourcePool.ScreenBounds.Width * 0.5f + 432f, multiPlayerScrollBarHeight), 0.7f);

            // The track length of 391 px minus the thumb height is split into 13 steps, so index
            // 13 puts the thumb at the bottom; for a 91 px thumb each step is (391 - 91) / 13 ≈
            // 23.1 px. The 13 matches the clamp limit in Update and HandleInput.
            scrollBarIncrement = (391f - resourcePool.Get<TextureData>("Textures/WinScreenArcade/LeaderboardScrollbarFront").Height) / 13f;

            // The Back prompt's ids are not kept, so it stays fixed while the panels slide.
            XBoxButtonFactory xBoxButtonFactory = new XBoxButtonFactory(graphics, text);
            xBoxButtonFactory.Create("Textures/XBoxButtons", this.settings.ShowGamePadButtons, Buttons.B, new Vector2(this.resourcePool.ScreenBounds.Width * 0.145f, this.resourcePool.ScreenBounds.Height * 0.875f), new Vector2(0.5f, 0.5f), "Fonts/MenuFontDark", "Back");
        }

        #region Protected Methods (4)

        /// <summary>
        /// This is called when the screen should draw itself
        /// </summary>
        /// <param name="spriteBatch">The sprite batch to draw with</param>
        protected override void Draw(SpriteBatch spriteBatch)
        {
            // BackToFront sorting orders sprites by layer depth, drawing the 0.8 backgrounds
            // behind the 0.7 scroll bars, with the 0 arrows on top; text shares the same batch.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            graphics.Draw(spriteBatch);
            text.Draw(spriteBatch);

            spriteBatch.End();
        }

        /// <summary>
        /// This is called when the screen should update itself
        /// </summary>
        /// <param name="elapsedTime">The amount of elapsed time in seconds</param>
        protected override void Update(float elapsedTime)
        {
            #region Move scroll bars

            #region Clamp values

            // HandleInput changes the indices without bounds, so a press can leave -1 or 14; they
            // are pulled back to 0..13 here before the scroll bars and items use them.
            if (topItemSinglePlayer < 0)
            {
                topItemSinglePlayer = 0;
            }
            else if (topItemSinglePlayer > 13)
            {
                topItemSinglePlayer = 13;
            }

            if(topItemMultiPlayer < 0)
            {
                topItemMultiPlayer = 0;
            }
            else if(topItemMultiPlayer > 13)
            {
                topItemMultiPlayer = 13;
            }

            #endregion

            // Board 0: while the single-player panel is left of centre, both panels move right by
            // MoveSpeed * elapsedTime; once it reaches or passes centre both snap to 0.5 and 1.5
            // widths, removing any overshoot from a large step.
            if(displayedLeaderboard == 0)
            {
                if (singlePlayerLeaderBoardPosition < 0.5f * resourcePool.ScreenBounds.Width)
                {
                    singlePlayerLeaderBoardPosition += MoveSpeed * elapsedTime;
                    multiPlayerLeaderBoardPosition += MoveSpeed * elapsedTime;
                }
                if(singlePlayerLeaderBoardPosition >= 0.5f * resourcePool.ScreenBounds.Width)
                {
                    singlePlayerLeaderBoardPosition = 0.5f * resourcePool.ScreenBounds.Width;
                    multiPlayerLeaderBoardPosition = 1.5f * resourcePool.ScreenBounds.Width;
                }
            }
            else if(displayedLeaderboard == 1)
            {
                // Board 1 mirrors this: both panels move left until co-op reaches centre, then
                // they snap to -0.5 and 0.5 widths.
                if (multiPlayerLeaderBoardPosition > 0.5f * resourcePool.ScreenBounds.Width)
                {
                    singlePlayerLeaderBoardPosition -= MoveSpeed * elapsedTime;
                    multiPlayerLeaderBoardPosition -= MoveSpeed * elapsedTime;
                }
                if (multiPlayerLeaderBoardPosition <= 0.5f * resourcePool.ScreenBounds.Width)
                {
                    singlePlayerLeaderBoardPosition = -0.5f * resourcePool.ScreenBounds.Width;
                    multiPlayerLeaderBoardPosition = 0.5f * resourcePool.ScreenBounds.Width;
                }
            }

            // The left arrow shows its pressed frame for ArrowSelectDisplayTime after Left, then
            // returns to normal and is shown only while the co-op board is selected, since Left is
            // the way back from it.
            arrowLeftSelectTime += elapsedTime;
            if (arrowLeftSelectTime < ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(arrowLeftId, new Rectangle(115, 0, 115, 100));
            }
            else if (arrowLeftSelectTime >= ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(arrowLeftId, new Rectangle(0, 0, 115, 100));
                this.graphics.SetVisible(this.arrowLeftId, displayedLeaderboard == 1);
            }

            // Same for the right arrow, shown only while the single-player board is selected.
            arrowRightSelectTime += elapsedTime;
            if (arrowRightSelectTime < ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(this.arrowRightId, new Rectangle(345, 0, 115, 100));
            }
            else if (arrowRightSelectTime >= ArrowSelectDisplayTime)
            {
                graphics.SetSourceRectangle(this.arrowRightId, new Rectangle(230, 0, 115, 100));
                this.graphics.SetVisible(this.arrowRightId, displayedLeaderboard == 0);
            }

            // Titles, backgrounds and thumbs all follow their panel's x; each thumb sits 432 px
            // right of the centre, and its Y is the base plus scrollBarIncrement times the
            // top-item index.
            text.SetPosition(singlePlayerTitle, new Vector2(singlePlayerLeaderBoardPosition, resourcePool.ScreenBounds.Height * 0.15f));
            text.SetPosition(multiPlayerTitle, new Vector2(multiPlayerLeaderBoardPosition, resourcePool.ScreenBounds.Height * 0.15f));

            graphics.SetPosition(singlePlayerLeaderboardBackground, new Vector2(singlePlayerLeaderBoardPosition, resourcePool.ScreenBounds.Height * 0.525f));
            graphics.SetPosition(multiPlayerLeaderboardBackground, new Vector2(multiPlayerLeaderBoardPosition, resourcePool.ScreenBounds.Height * 0.525f));

            graphics.SetPosition(singlePlayerScrollBar, new Vector2(singlePlayerLeaderBoardPosition + 432f, singlePlayerScrollBarHeight + scrollBarIncrement * topItemSinglePlayer));
            graphics.SetPosition(multiPlayerScrollBar, new Vector2(multiPlayerLeaderBoardPosition + 432f, multiPlayerScrollBarHeight + scrollBarIncrement * topItemMultiPlayer));
            #endregion

            // Each item gets the clamped top index, the constant 7, its panel's x, and true for
            // single-player or false for co-op.
            for (int i = 0; i < LeaderBoard.NumberOfItems; i++)
            {
                singlePlayerleaderBoardItems[i].Update(elapsedTime, true, topItemSinglePlayer, 7, singlePlayerLeaderBoardPosition);
                multiPlayerleaderBoardItems[i].Update(elapsedTime, false, topItemMultiPlayer, 7, multiPlayerLeaderBoardPosition);
            }
        }

        /// <summary>
        /// This is called when the screen should process its input
        /// </summary>
        protected override void HandleInput()
        {
            // Back does not return early, so the rest of the input for this frame is still handled
            // after the transition is requested.
            if (settings.ControllingPlayer.ButtonPressed(Buttons.B, Buttons.Back))
            {
                back.Transition();
            }

            // Up takes precedence over Down through the else-if; the tick plays only above 0, so
            // pressing at the top is silent even though the index still drops to -1 until the next
            // clamp.
            if (settings.ControllingPlayer.Up)
            {
                if(displayedLeaderboard == 0)
                {
                    if (topItemSinglePlayer > 0)
                    {
                        this.sound.Play(menuTickSound);
                    }
                    topItemSinglePlayer--;
                }
                else
                {
                    if (topItemMultiPlayer > 0)
                    {
                        this.sound.Play(menuTickSound);
                    }
                    topItemMultiPlayer--;
                }
                
            }
            else if (settings.ControllingPlayer.Down)
            {
                // Down mirrors Up with the upper bound of 13.
                if (displayedLeaderboard == 0)
                {
                    if (topItemSinglePlayer < 13)
                    {
                        this.sound.Play(menuTickSound);
                    }
                    topItemSinglePlayer++;
                }
                else
                {
                    if (topItemMultiPlayer < 13)
                    {
                        this.sound.Play(menuTickSound);
                    }
                    topItemMultiPlayer++;
                }
            }

            // Left selects the single-player board, restarts the left arrow's pressed frame and
            // plays the slide sound even if that board is already shown; the return makes Left win
            // over Right in the same frame.
            if (this.settings.ControllingPlayer.Left)
            {
                displayedLeaderboard = 0;
                graphics.SetVisible(this.arrowRightId, true);
                arrowLeftSelectTime = 0f;

                sound.Play(slideSound);

                return;
            }
            // Right selects the co-op board and shows the left arrow so the user can slide back.
            if (this.settings.ControllingPlayer.Right)
            {
                displayedLeaderboard = 1;
                graphics.SetVisible(this.arrowLeftId, true);
                arrowRightSelectTime = 0f;

                sound.Play(slideSound);
            }
        }

        /// <summary>
        /// This is called when the screen should initialise itself
        /// </summary>
        protected override void Initialise()
        {
            // The single-player board starts centred and co-op off screen to the right, matching
            // the snapped layout Update keeps for board 0.
            this.displayedLeaderboard = 0;
            singlePlayerLeaderBoardPosition = 0.5f * resourcePool.ScreenBounds.Width;
            multiPlayerLeaderBoardPosition = 1.5f * resourcePool.ScreenBounds.Width;

            arrowLeftSelectTime = 0;
            // Setting the right timer to the full display time makes the right arrow start in its
            // normal frame; the left arrow is hidden while the single-player board is shown.
            arrowRightSelectTime = ArrowSelectDisplayTime;
            this.graphics.SetVisible(this.arrowRightId, true);
            this.graphics.SetVisible(this.arrowLeftId, false);

            this.topItemSinglePlayer = 0;
            this.topItemMultiPlayer = 0;

            // NewScoreIndex is set to -1 before the items initialise from the same LeaderBoard
            // object.
            settings.LeaderBoard.NewScoreIndex = -1;

            for (int i = 0; i < LeaderBoard.NumberOfItems; i++)
            {
                // Both lists are initialised from the shared LeaderBoard, flagged true for
                // single-player and false for co-op, in the same way Update flags them.
                singlePlayerleaderBoardItems[i].Initialise(settings.LeaderBoard, true);
                multiPlayerleaderBoardItems[i].Initialise(settings.LeaderBoard, false);
            }
        }

        #endregion
    }
}
