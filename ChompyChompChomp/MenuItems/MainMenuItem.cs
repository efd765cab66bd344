using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Menu;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.MenuItems
{
    /// <summary>
    /// This is an item on the main menu
    /// </summary>
    internal sealed class MainMenuItem : MenuData
    {
        /// <summary>
        /// The graphics component
        /// </summary>
        private readonly Graphics2DComponent graphics;

        /// <summary>
        /// The menu sprite
        /// </summary>
        private readonly int menu;

        /// <summary>
        /// The padlock sprite id
        /// </summary>
        private readonly int padlock;

        /// <summary>
        /// The padlock texture name
        /// </summary>
        private readonly string padlockTexture;

        /// <summary>
        /// The picture sprite
        /// </summary>
        private readonly int picture;

        /// <summary>
        /// The current transition
        /// </summary>
        private float transition;

        /// <summary>
        /// The current transition state
        /// </summary>
        private float transitionState;

        /// <summary>
        /// The transition speed
        /// </summary>
        private const float TransitionVelocity = 4f;

        /// <summary>
        /// The array of source rectangles for the padlock
        /// </summary>
        private static readonly Rectangle[] PadlockSourceRectangles =
        {
            new Rectangle(0, 0, 170, 100), new Rectangle(0, 100, 170, 100), new Rectangle(0, 200, 170, 100),
            new Rectangle(0, 300, 170, 100),
            new Rectangle(0, 400, 170, 100)
        };

        /// <summary>
        /// The array of source rectangles
        /// </summary>
        private static readonly Rectangle[] SourceRectangles =
            {
                new Rectangle(
                    0, 0, 580, 140), new Rectangle(
                        0, 140, 580, 140), new Rectangle(0, 280, 580, 140),
                new Rectangle(
                    0, 420, 580, 140), new Rectangle(
                        0, 560, 580, 140)
            };

        /// <summary>
        /// Initialises a new instance of the MainMenuItem class.
        /// </summary>
        /// <param name="graphics">The graphics component</param>
        /// <param name="menuTexture">The menu texture name</param>
        /// <param name="pictureTexture">The picture texture name</param>
        /// <param name="menuPosition">The position of the menu</param>
        /// <param name="picturePosition">The position of the picture</param>
        internal MainMenuItem(
            Graphics2DComponent graphics, 
            string menuTexture, 
            string pictureTexture, 
            Vector2 menuPosition, 
            Vector2 picturePosition) : this(graphics, menuTexture, pictureTexture, menuPosition, picturePosition, null)
        {
        }

        /// <summary>
        /// Initialises a new instance of the MainMenuItem class.
        /// </summary>
        /// <param name="graphics">The graphics component</param>
        /// <param name="menuTexture">The menu texture name</param>
        /// <param name="pictureTexture">The picture texture name</param>
        /// <param name="menuPosition">The position of the menu</param>
        /// <param name="picturePosition">The position of the picture</param>
        /// <param name="padlockTexture">The padlock texture</param>
        internal MainMenuItem(
            Graphics2DComponent graphics, 
            string menuTexture, 
            string pictureTexture, 
            Vector2 menuPosition, 
            Vector2 picturePosition, 
            string padlockTexture)
        {
            this.graphics = graphics;

            // All five menu frames are 580 by 140 strips stacked vertically in one texture. The
            // source rectangle picks the frame.
            this.menu = this.graphics.Add(menuTexture, menuPosition, 0.7f);
            this.graphics.SetSourceRectangle(this.menu, SourceRectangles[0]);

            this.picture = this.graphics.Add(pictureTexture, picturePosition, 0.8f);
            // The picture starts fully transparent and fades in as transitionState rises from 0 to
            // 1.
            this.graphics.SetAlpha(this.picture, 0f);

            this.padlockTexture = padlockTexture;
            // Without a padlock texture the padlock field keeps its default of 0. Every later use
            // is therefore guarded by the same null check.
            if (this.padlockTexture != null)
            {
                // The padlock sits 280 left of and 95 above the picture position.
                this.padlock = this.graphics.Add(this.padlockTexture, new Vector2(picturePosition.X - 280f, picturePosition.Y - 95f), 0.7f);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the menu item is active
        /// </summary>
        public bool Active
        {
            get
            {
                // Always true, so this item can never be skipped as inactive.
                return true;
            }
        }

        #region Public Methods (6)

        /// <summary>
        /// This is called when the menu item should be activated
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// This is called when the menu item should be deactivated
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// This is called when the menu item should be deselected
        /// </summary>
        /// <param name="next">The id of the menu item that is now selected</param>
        public void Deselect(int next)
        {
            // -1 starts a fade-out. next is not used.
            this.transition = -1;
        }

        /// <summary>
        /// This is called when the menu item should be selected
        /// </summary>
        /// <param name="previous">The id of the menu item that was selected</param>
        public void Select(int previous)
        {
            // 1 starts a fade-in. The picture is made visible now so the fade can be seen from its
            // first frame.
            this.transition = 1;

            this.graphics.SetVisible(this.picture, true);
        }

        /// <summary>
        /// This is called to set the item id of the menu item. This is called as the menu item is added
        /// </summary>
        /// <param name="itemId">The item id</param>
        public void SetItemId(int itemId)
        {
        }

        /// <summary>
        /// This is called when the menu item should update itself
        /// </summary>
        /// <param name="elapsedTime">The amount of elapsed time in seconds</param>
        public void Update(float elapsedTime)
        {
            // Checked every frame, so the padlock is hidden as soon as trial mode ends, even while
            // idle.
            if (this.padlockTexture != null && !SandwichGame.Platform.TrialMode)
            {
                this.graphics.SetVisible(this.padlock, false);
            }

            // A transition of 0 means idle. transitionState then keeps its last value, 0 or 1.
            if (this.transition != 0)
            {
                // At 4 per second a full fade takes 0.25 seconds. At 60 frames per second each
                // step is about 0.067.
                this.transitionState += MainMenuItem.TransitionVelocity * elapsedTime * this.transition;

                // Overshooting either end stops the transition and clamps the state. Only the
                // fade-out end hides the picture.
                if (this.transitionState < 0f)
                {
                    this.graphics.SetVisible(this.picture, false);

                    this.transition = 0f;
                    this.transitionState = 0;
                }
                else if (this.transitionState > 1)
                {
                    this.transition = 0f;
                    this.transitionState = 1;
                }

                // Used on the frame a transition stops. The cast truncates before the multiply, so
                // state 1 gives frame 4 and anything below 1 gives frame 0.
                int index = (int)((this.transitionState + 1f) / 2f) * (MainMenuItem.SourceRectangles.Length - 1);

                if (this.transition == 1)
                {
                    // When fading in, the frames advance over the first third of the fade. For
                    // example, state 0.2 gives 0.6 × 4 = 2.4, so frame 2; from 1/3 upward it is
                    // frame 4.
                    index = (int)(MathHelper.Clamp(this.transitionState * 3f, 0f, 1f) * (MainMenuItem.SourceRectangles.Length - 1));
                }
                else if (this.transition == -1)
                {
                    // When fading out, the frames change over the first third of the fall from 1.
                    // For example, state 0.9 gives 0.7 × 4 = 2.8, so frame 2; below 2/3 it is
                    // frame 0.
                    index = (int)(MathHelper.Clamp((this.transitionState * 3f) - 2f, 0f, 1f) * (MainMenuItem.SourceRectangles.Length - 1));
                }

                this.graphics.SetSourceRectangle(this.menu, MainMenuItem.SourceRectangles[index]);
                // Alpha follows the state linearly, so the picture fades over the whole transition
                // while the menu frames change over only a third of it.
                this.graphics.SetAlpha(this.picture, this.transitionState);

                if (this.padlockTexture != null && SandwichGame.Platform.TrialMode)
                {
                    this.graphics.SetVisible(this.padlock, true);
                    // Uses the same index as the menu frames, so PadlockSourceRectangles must have
                    // at least as many entries as SourceRectangles.
                    this.graphics.SetSourceRectangle(this.padlock, PadlockSourceRectangles[index]);
                }
            }
        }

        #endregion
    }
}
