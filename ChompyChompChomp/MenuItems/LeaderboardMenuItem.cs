namespace LorlaZa.ChompyChompChomp.MenuItems
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Text;
    using Settings;

    /// <summary>
    /// A row of a leaderboard: the rank, the name or names and the score. The row of a new score takes the names typed on
    /// the keyboard.
    /// </summary>
    internal sealed class LeaderboardMenuItem
    {
        /// <summary>
        /// The distance between two rows.
        /// </summary>
        private const float RowHeight = 56f;

        /// <summary>
        /// The distances of the rank, the names and the score from the middle of the leaderboard.
        /// </summary>
        private const float RankOffset = -380f;
        private const float NameOffset = -60f;
        private const float ScoreOffset = 320f;

        /// <summary>
        /// The longest name that can be typed.
        /// </summary>
        private const int MaximumNameLength = 12;

        /// <summary>
        /// The time the cursor is shown, then hidden, in seconds.
        /// </summary>
        private const float CursorTime = 0.5f;

        /// <summary>
        /// The settings.
        /// </summary>
        private readonly ChompyChompChompSettings settings;

        /// <summary>
        /// The text component.
        /// </summary>
        private readonly TextComponent text;

        /// <summary>
        /// The font of the row.
        /// </summary>
        private readonly string font;

        /// <summary>
        /// The font of the row while its names are typed.
        /// </summary>
        private readonly string underlayFont;

        /// <summary>
        /// The position of the first row.
        /// </summary>
        private readonly Vector2 position;

        /// <summary>
        /// The rank, from 1.
        /// </summary>
        private readonly int rank;

        /// <summary>
        /// The text ids.
        /// </summary>
        private readonly int rankText;
        private readonly int nameText;
        private readonly int scoreText;

        /// <summary>
        /// The leaderboard shown.
        /// </summary>
        private LeaderBoard leaderBoard;

        /// <summary>
        /// Whether the names typed go to the one player scores.
        /// </summary>
        private bool onePlayer;

        /// <summary>
        /// Whether the second player's name is being typed.
        /// </summary>
        private bool secondName;

        /// <summary>
        /// The time since the names began to be typed.
        /// </summary>
        private float typingTime;

        /// <summary>
        /// Initializes a new instance of the LeaderboardMenuItem class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="graphics">The graphics 2d component.</param>
        /// <param name="text">The text component.</param>
        /// <param name="font">The font of the row.</param>
        /// <param name="underlayFont">The font of the row while its names are typed.</param>
        /// <param name="position">The position of the first row.</param>
        /// <param name="rank">The rank, from 1.</param>
        /// <param name="alternate">Whether this row is drawn fainter than the rows beside it.</param>
        internal LeaderboardMenuItem(
            ChompyChompChompSettings settings,
            Graphics2DComponent graphics,
            TextComponent text,
            string font,
            string underlayFont,
            Vector2 position,
            int rank,
            bool alternate)
        {
            this.settings = settings;
            this.text = text;
            this.font = font;
            this.underlayFont = underlayFont;
            this.position = position;
            this.rank = rank;

            // The blanks reserve room in each text. The rank gets 2 characters and the score 10.
            // The names get 28: two names of 12, the 3 characters of " & " and 1 for the cursor.
            this.rankText = this.text.Add(font, new string(' ', 2), position);
            this.nameText = this.text.Add(font, new string(' ', (MaximumNameLength * 2) + 4), position);
            this.scoreText = this.text.Add(font, new string(' ', 10), position);

            // The rank never changes, so its text is written once here.
            this.text.SetText(this.rankText, rank);

            if (alternate)
            {
                this.text.SetAlpha(this.rankText, 0.75f);
                this.text.SetAlpha(this.nameText, 0.75f);
                this.text.SetAlpha(this.scoreText, 0.75f);
            }
        }

        /// <summary>
        /// Gets a value indicating whether names are being typed in this row.
        /// </summary>
        internal bool TextBoxVisible { get; private set; }

        /// <summary>
        /// Shows a leaderboard; the row of its new score takes names.
        /// </summary>
        /// <param name="leaderBoard">The leaderboard.</param>
        /// <param name="onePlayer">Whether the one player scores are shown.</param>
        internal void Initialise(LeaderBoard leaderBoard, bool onePlayer)
        {
            this.leaderBoard = leaderBoard;
            this.onePlayer = onePlayer;
            this.secondName = false;
            this.typingTime = 0f;
            // NewScoreIndex counts from 0 while the rank counts from 1, so rank 1 takes index 0.
            this.TextBoxVisible = leaderBoard.NewScoreIndex == this.rank - 1;

            this.SetFont(this.TextBoxVisible ? this.underlayFont : this.font);
        }

        /// <summary>
        /// Places the row and writes its names and score.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <param name="onePlayer">Whether the one player scores are shown.</param>
        /// <param name="topItem">The number of rows scrolled off the top.</param>
        /// <param name="numberOfItems">The number of rows shown.</param>
        /// <param name="positionX">The middle of the leaderboard.</param>
        internal void Update(float elapsedTime, bool onePlayer, int topItem, int numberOfItems, float positionX)
        {
            // The row counts from the top of the scrolled list. Rank 7 with 3 rows scrolled off is
            // row 3, drawn 168 below the first row. Rows outside the shown range are hidden but
            // still placed.
            int row = this.rank - 1 - topItem;
            bool visible = row >= 0 && row < numberOfItems;
            float positionY = this.position.Y + (row * RowHeight);

            this.text.SetVisible(this.rankText, visible);
            this.text.SetVisible(this.nameText, visible);
            this.text.SetVisible(this.scoreText, visible);

            this.text.SetPosition(this.rankText, new Vector2(positionX + RankOffset, positionY));
            this.text.SetPosition(this.nameText, new Vector2(positionX + NameOffset, positionY));
            this.text.SetPosition(this.scoreText, new Vector2(positionX + ScoreOffset, positionY));

            int index = this.rank - 1;
            string names;
            // This uses the onePlayer argument, while KeyPress goes by the value given to
            // Initialise.
            if (onePlayer)
            {
                names = this.leaderBoard.OnePlayerNames[index];
                this.text.SetText(this.scoreText, this.leaderBoard.OnePlayerScores[index]);
            }
            else
            {
                names = this.leaderBoard.TwoPlayerFirstNames[index];
                // Once the second name is being typed, the separator shows even while that name is
                // still empty.
                if (this.secondName || this.leaderBoard.TwoPlayerSecondNames[index].Length > 0)
                {
                    names += " & " + this.leaderBoard.TwoPlayerSecondNames[index];
                }

                this.text.SetText(this.scoreText, this.leaderBoard.TwoPlayerScores[index]);
            }

            if (this.TextBoxVisible)
            {
                this.typingTime += elapsedTime;
                // The cursor blinks with a one second period, shown for the first half and hidden
                // for the second. At 1.2 s it shows; at 1.7 s it does not.
                if (this.typingTime % (CursorTime * 2f) < CursorTime)
                {
                    names += "_";
                }
            }

            this.text.SetText(this.nameText, names);
        }

        /// <summary>
        /// Types the keys pressed since the last keyboard state into the name; Enter ends the name.
        /// </summary>
        /// <param name="pressedKeys">The keys down now.</param>
        /// <param name="lastKeyboardState">The last keyboard state.</param>
        internal void KeyPress(Keys[] pressedKeys, KeyboardState lastKeyboardState)
        {
            int index = this.rank - 1;

            foreach (Keys key in pressedKeys)
            {
                // Only keys that were up in the last state count, so a held key types one
                // character.
                if (lastKeyboardState.IsKeyDown(key))
                {
                    continue;
                }

                // The name is read again for each key, so several keys in one frame build on each
                // other.
                string name = this.onePlayer
                                  ? this.leaderBoard.OnePlayerNames[index]
                                  : this.secondName
                                        ? this.leaderBoard.TwoPlayerSecondNames[index]
                                        : this.leaderBoard.TwoPlayerFirstNames[index];

                // For two player scores, the first Enter only moves on to the second name. The
                // Enter after that, or the single Enter of a one player score, hides the cursor,
                // restores the font and writes the leaderboard to file. Keys after Enter in the
                // same frame are dropped.
                if (key == Keys.Enter)
                {
                    if (this.onePlayer || this.secondName)
                    {
                        this.TextBoxVisible = false;
                        this.SetFont(this.font);
                        this.settings.WriteLeaderboardToFile();
                    }

                    this.secondName = !this.onePlayer;
                    return;
                }

                // Backspace on an empty name, and any key outside A to Z, 0 to 9 and Space, leave
                // the name as it is. The name is still stored below.
                if (key == Keys.Back && name.Length > 0)
                {
                    name = name.Substring(0, name.Length - 1);
                }
                else if (name.Length < MaximumNameLength &&
                         ((key >= Keys.A && key <= Keys.Z) || (key >= Keys.D0 && key <= Keys.D9) || key == Keys.Space))
                {
                    // The Keys values of A to Z, D0 to D9 and Space equal their character codes,
                    // so letters come out as capitals.
                    name += (char)key;
                }

                if (this.onePlayer)
                {
                    this.leaderBoard.AddOnePlayerName(index, name);
                }
                else if (this.secondName)
                {
                    this.leaderBoard.AddTwoPlayerSecondName(index, name);
                }
                else
                {
                    this.leaderBoard.AddTwoPlayerFirstName(index, name);
                }
            }
        }

        /// <summary>
        /// Sets the font of the row.
        /// </summary>
        /// <param name="value">The font.</param>
        private void SetFont(string value)
        {
            this.text.SetFont(this.rankText, value);
            this.text.SetFont(this.nameText, value);
            this.text.SetFont(this.scoreText, value);
            this.text.CalculateMeasurements(this.rankText);
        }
    }
}
