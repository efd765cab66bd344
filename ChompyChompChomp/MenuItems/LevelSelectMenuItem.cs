namespace LorlaZa.ChompyChompChomp.MenuItems
{
    using System;
    using Microsoft.Xna.Framework;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Menu;
    using SandwichComponents.Text;
    using SandwichFramework;

    /// <summary>
    /// A level select menu item.
    /// </summary>
    internal sealed class LevelSelectMenuItem : MenuData
    {
        /// <summary>
        /// Transition time in seconds.
        /// </summary>
        private const float TransitionTime = 0.3f;

        /// <summary>
        /// The factor to multiply by for the distance to transition.
        /// </summary>
        private const float TransitionDistanceFactor = 2.0f;
        
        /// <summary>
        /// The graphics component.
        /// </summary>
        private readonly Graphics2DComponent graphics;

        /// <summary>
        /// The text component.
        /// </summary>
        private readonly TextComponent text;

        /// <summary>
        /// The padlock id.
        /// </summary>
        private readonly int padlockId;

        /// <summary>
        /// The position to render the texture at.
        /// </summary>
        private readonly float destinationPositionX;

        /// <summary>
        /// The distance that objects should be transitioned.
        /// </summary>
        private readonly float transitionDistance;

        /// <summary>
        /// Value indicating whether this item is available in trial mode.
        /// </summary>
        private readonly bool trial;

        /// <summary>
        /// The graphics id of the sprite.
        /// </summary>
        private readonly int spriteId;

        /// <summary>
        /// The id text component.
        /// </summary>
        private readonly int textId;

        /// <summary>
        /// The current transition state.
        /// </summary>
        private TransitionState transitionState;

        /// <summary>
        /// The progress through the transition from 0 to 1.
        /// </summary>
        private float transitionProgress;

        /// <summary>
        /// The colour conponent.
        /// </summary>
        private Color colour;
        
        /// <summary>
        /// The position of the texture on the screen.
        /// </summary>
        private Vector2 spritePosition;

        /// <summary>
        /// The position of the text on the screen.
        /// </summary>
        private Vector2 textPosition;

        /// <summary>
        /// The maximum alpha value for the sprite.
        /// </summary>
        private float maxColour;

        /// <summary>
        /// Initializes a new instance of the LevelSelectMenuItem class.
        /// </summary>
        /// <param name="graphics">The graphics component.</param>
        /// <param name="text">The text component.</param>
        /// <param name="name">The name of the menu item.</param>
        /// <param name="previewTexture">The preview texture.</param>
        /// <param name="trial">Value indicating whether this item is available in trial.</param>
        /// <param name="screenBounds">The screen bounds.</param>
        internal LevelSelectMenuItem(
            Graphics2DComponent graphics,
            TextComponent text,
            string name,
            string previewTexture,
            bool trial,
            ScreenBounds screenBounds)
        {
            this.graphics = graphics;
            this.text = text;
            this.trial = trial;
            // The item rests at 61.5% of the screen width. The sprite sits at half the height and
            // the name at 80%.
            this.destinationPositionX = screenBounds.Width * 0.615f;

            this.spritePosition = new Vector2(this.destinationPositionX, screenBounds.Height * 0.5f);
            this.textPosition = new Vector2(this.destinationPositionX, screenBounds.Height * 0.8f);

            this.spriteId = graphics.Add(previewTexture, this.spritePosition, 0.8f);
            this.graphics.SetScale(this.spriteId, new Vector2(2));
            this.padlockId = graphics.Add("Textures/Padlock", this.spritePosition, 0.75f);
            this.textId = text.Add("Fonts/MenuFontDark", name, this.textPosition, new Vector2(0.7f));
            this.text.SetLayerDepth(this.textId, 0.8f);

            // The slide distance is four texture widths, which is twice the drawn width at scale
            // 2. A 256 pixel wide texture slides 1024 pixels between the centre and either side.
            this.transitionDistance = this.graphics[this.spriteId].TextureData.Width * TransitionDistanceFactor * 2;
            this.maxColour = 255f;
        }

        /// <summary>
        /// Gets a value indicating whether the item is active.
        /// </summary>
        public bool Active
        {
            get { return true; }
        }

        /// <summary>
        /// Activates the item.
        /// This method is unused.
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// Deactivates the item.
        /// This method is unused.
        /// </summary>
        public void Deactivate()
        {
        }

        /// <summary>
        /// Called when the item is no longer selected.
        /// </summary>
        /// <param name="next">The offset into the list of the next item.</param>
        public void Deselect(int next)
        {
            // transitionProgress runs from -1 (left) through 0 (centre) to 1 (right). When the
            // next item comes after this one, this item slides off to the right; when it comes
            // before, to the left. An offset of 0 hides it at once with no slide.
            if (next < 0)
            {
                this.TransitionOffLeft();
            }
            else if (next > 0)
            {
                this.TransitionOffRight();
            }
            else
            {
                this.transitionState = TransitionState.Hidden;
                this.graphics.SetVisible(this.spriteId, false);
                this.graphics.SetVisible(this.padlockId, false);
                this.text.SetVisible(this.textId, false);
            }
        }

        /// <summary>
        /// Called when the item is selected.
        /// </summary>
        /// <param name="previous">The offset into the list of the previous item.</param>
        public void Select(int previous)
        {
            // An item coming from a later position slides in from the right, and one from an
            // earlier position from the left. An offset of 0 shows it at the centre at once.
            if (previous > 0)
            {
                this.TransitionOnFromRight();
            }
            else if (previous < 0)
            {
                this.TransitionOnFromLeft();
            }
            else
            {
                this.transitionProgress = 0f;
                this.transitionState = TransitionState.Visible;
            }

            this.graphics.SetVisible(this.spriteId, true);
            // The padlock shows only in trial mode on a level not available in trial.
            this.graphics.SetVisible(this.padlockId, SandwichGame.Platform.TrialMode && !this.trial);
            this.text.SetVisible(this.textId, true);
        }

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        public void Update(float elapsedTime)
        {
            // maxColour caps the lightness at 127 for locked levels and 255 for others. While
            // sliding off, the cap falls with the distance from the centre, e.g. 153 at progress
            // -0.4 for an open level.
            if (SandwichGame.Platform.TrialMode && !this.trial)
            {
                if (this.transitionState == TransitionState.TransitionOffLeft || this.transitionState == TransitionState.TransitionOffRight)
                {
                    this.maxColour = ((1f - Math.Abs(this.transitionProgress)) * 127);
                }
                else
                {
                    this.maxColour = 127f;
                }
            }
            else
            {
                if (this.transitionState == TransitionState.TransitionOffLeft ||
                    this.transitionState == TransitionState.TransitionOffRight)
                {
                    this.maxColour = ((1f - Math.Abs(this.transitionProgress)) * 255);
                }
                else
                {
                    this.maxColour = 255f;
                }
            }

            switch (this.transitionState)
            {
                case TransitionState.TransitionOnFromLeft:
                    
                    // Each update moves the progress by elapsedTime / 0.3, so a full slide takes
                    // 0.3 seconds at any frame rate. The end value is clamped so the item stops
                    // exactly at the centre or the side.
                    this.transitionProgress += elapsedTime / LevelSelectMenuItem.TransitionTime;

                    if (this.transitionProgress >= 0f)
                    {
                        this.transitionProgress = 0f;
                        this.transitionState = TransitionState.Visible;
                    }

                    break;

                case TransitionState.TransitionOnFromRight:

                    this.transitionProgress -= elapsedTime / LevelSelectMenuItem.TransitionTime;

                    if (this.transitionProgress <= 0f)
                    {
                        this.transitionProgress = 0f;
                        this.transitionState = TransitionState.Visible;
                    }

                    break;

                case TransitionState.TransitionOffLeft:

                    this.transitionProgress -= elapsedTime / LevelSelectMenuItem.TransitionTime;

                    // Past the side the item is hidden and the progress is held at -1 until the
                    // next Select.
                    if (this.transitionProgress <= -1f)
                    {
                        this.transitionProgress = -1f;
                        this.transitionState = TransitionState.Hidden;
                        this.graphics.SetVisible(this.spriteId, false);
                        this.graphics.SetVisible(this.padlockId, SandwichGame.Platform.TrialMode && !this.trial);
                        this.text.SetVisible(this.textId, false);
                    }

                    break;

                case TransitionState.TransitionOffRight:

                    this.transitionProgress += elapsedTime / LevelSelectMenuItem.TransitionTime;

                    if (this.transitionProgress >= 1f)
                    {
                        this.transitionProgress = 1f;
                        this.transitionState = TransitionState.Hidden;
                        this.graphics.SetVisible(this.spriteId, false);
                        this.graphics.SetVisible(this.padlockId, SandwichGame.Platform.TrialMode && !this.trial);
                        this.text.SetVisible(this.textId, false);
                    }

                    break;
            }

            // Hidden items keep their last position and colour.
            if (this.transitionState != TransitionState.Hidden)
            {
                // Sprite, padlock and name share one x, offset from the rest position by progress
                // × distance. At progress 0.5 the item sits half the slide distance to the right.
                this.spritePosition.X = this.textPosition.X = this.destinationPositionX + (this.transitionProgress * this.transitionDistance);
                this.graphics.SetPosition(this.spriteId, this.spritePosition);
                this.graphics.SetPosition(this.padlockId, this.spritePosition);
                this.text.SetPosition(this.textId, this.textPosition);

                uint lightness;

                if (SandwichGame.Platform.TrialMode && !this.trial)
                {
                    // Lightness falls linearly away from the centre and never goes above
                    // maxColour. At progress ±0.5 it is 128 for an open level and 64 for a locked
                    // one, since 127.5 and 63.5 round to even.
                    lightness = (uint)Math.Round(
                        MathHelper.Clamp((1f - Math.Abs(this.transitionProgress)) * 127f, 0f, this.maxColour));
                }
                else
                {
                    lightness = (uint)Math.Round(
                        MathHelper.Clamp((1f - Math.Abs(this.transitionProgress)) * 255f, 0f, this.maxColour));
                }

                // The same lightness goes into all four bytes of the packed colour, red, green,
                // blue and alpha alike; 128 packs to 0x80808080.
                this.colour.PackedValue =
                    lightness +
                    ((lightness << 8) & 0xffffff00) +
                    ((lightness << 16) & 0xffff0000) +
                    ((lightness << 24) & 0xff000000);

                this.graphics.SetColour(this.spriteId, this.colour);

                // The padlock follows the current trial state every frame.
                this.graphics.SetVisible(this.padlockId, SandwichGame.Platform.TrialMode && !this.trial);
                
                this.text.SetColour(this.textId, this.colour);
            }
        }

        /// <summary>
        /// Unused.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        public void SetItemId(int itemId)
        {
        }

        /// <summary>
        /// Transitions off to the left.
        /// </summary>
        private void TransitionOffLeft()
        {
            this.transitionState = TransitionState.TransitionOffLeft;
        }

        /// <summary>
        /// Transitions off to the right.
        /// </summary>
        private void TransitionOffRight()
        {
            this.transitionState = TransitionState.TransitionOffRight;
        }

        /// <summary>
        /// Transition on from the left.
        /// </summary>
        private void TransitionOnFromLeft()
        {
            // The item starts at the left side, and Update raises the progress to 0.
            this.transitionProgress = -1f;
            this.transitionState = TransitionState.TransitionOnFromLeft;
        }

        /// <summary>
        /// Transition on from the right.
        /// </summary>
        private void TransitionOnFromRight()
        {
            this.transitionProgress = 1f;
            this.transitionState = TransitionState.TransitionOnFromRight;
        }
    }
}
