using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Text;

namespace LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets
{
    /// <summary>
    /// A UserInterfaceWidget for drawing text.
    /// </summary>
    internal sealed class Text : UserInterfaceWidget
    {
        /// <summary>
        /// The per-letter arrays are sized once from the initial text. The text can never grow past
        /// that length, because its StringBuilder has the same maximum capacity.
        /// </summary>
        private readonly Vector2[] currentLetterPositions;
        private readonly float[] offsets;
        /// <summary>
        /// Storage for where we get digit strings from.
        /// </summary>
        internal static readonly char[] Digits = new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
        private readonly Vector2[] originalLetterPositions;
        /// <summary>
        /// Reused to measure and draw one letter at a time, so no string is allocated per letter.
        /// </summary>
        private readonly StringBuilder singleCharacterBuffer;
        private readonly SpriteFont spriteFont;
        private readonly StringBuilder text;
        private Vector2 measurements;
        private Vector2 origin;
        private Vector2 position;
        private float rotation;
        private Vector2 scale;
        private Matrix translationMatrix;
        /// <summary>
        /// Whether to animate the text or not.
        /// If set to true, each letter will bounce up and down at an offset to each other.
        /// </summary>
        internal bool Animate;
        /// <summary>
        /// The alpha transparency of the text.
        /// </summary>
        internal float Alpha;
        /// <summary>
        /// The colour of the text.
        /// </summary>
        internal Color Colour;
        /// <summary>
        /// Any effects to be applied to the text.
        /// </summary>
        internal SpriteEffects Effects;
        /// <summary>
        /// Whether the text is considered fixed or not. Fixed text
        /// keeps the origin calculated when it was created, whereas
        /// non-fixed text will have its origin recalculated as half
        /// of its measurements whenever they change.
        /// </summary>
        internal bool Fixed;
        /// <summary>
        /// The layer depth at which to draw the text.
        /// </summary>
        internal float LayerDepth;
        /// <summary>
        /// Whether the text is to be drawn or not.
        /// </summary>
        internal bool Visible;

        /// <summary>
        /// Initialises a new instance of the Text class.
        /// </summary>
        /// <param name="spriteFont">The SpriteFont of the text to draw.</param>
        /// <param name="text">The initial text to draw.</param>
        /// <param name="position">The position at which to draw the text.</param>
        internal Text(SpriteFont spriteFont, string text, Vector2 position)
            : this(spriteFont, text, position, false)
        {
        }

        /// <summary>
        /// Initialises a new instance of the Text class.
        /// </summary>
        /// <param name="spriteFont">The SpriteFont of the text to draw.</param>
        /// <param name="text">The initial text to draw.</param>
        /// <param name="position">The position at which to draw the text.</param>
        /// <param name="fixedPosition">Whether the text is to be a fixed position or not.</param>
        internal Text(SpriteFont spriteFont, string text, Vector2 position, bool fixedPosition)
            : base()
        {
            this.spriteFont = spriteFont;
            // Maximum capacity equals the initial length. Any Append or Length change past it
            // throws ArgumentOutOfRangeException, which keeps the text within the per-letter
            // arrays.
            this.text = new StringBuilder(text.Length, text.Length);
            this.text.Append(text);
            this.position = position;
            this.Colour = Color.White;
            this.rotation = 0.0f;
            this.scale = new Vector2(1.0f);
            this.Effects = SpriteEffects.None;
            this.LayerDepth = 0.05f;
            this.Animate = false;
            this.Visible = true;
            this.Alpha = 1.0f;
            this.originalLetterPositions = new Vector2[text.Length];
            this.currentLetterPositions = new Vector2[text.Length];
            this.singleCharacterBuffer = new StringBuilder(1, 1);
            // The buffer must hold exactly one character so that index 0 can be overwritten.
            this.singleCharacterBuffer.Append(" ");
            this.offsets = new float[text.Length];
            // Fixed is forced off while measuring so the origin is computed once. The caller's
            // value is applied only afterwards, so fixed text keeps this first origin.
            this.Fixed = false;
            this.CalculateMeasurements();
            this.CalculateLetterPositions();
            this.CalculateMatrices();
            this.Fixed = fixedPosition;
        }

        /// <summary>
        /// The length of the text.
        /// </summary>
        internal int Length
        {
            get
            {
                return this.text.Length;
            }

            set
            {
                // Growing the length pads with '\0' characters. Shrinking keeps the capacity.
                this.text.Length = value;
                this.CalculateMeasurements();
                this.CalculateLetterPositions();
            }
        }

        /// <summary>
        /// The measurements of the text.
        /// </summary>
        internal Vector2 Measurements
        {
            get
            {
                return this.measurements;
            }
        }

        /// <summary>
        /// The position at which to draw the text.
        /// </summary>
        internal Vector2 Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
                // Only the matrix depends on the position, so measurements and letter positions
                // are left alone.
                this.CalculateMatrices();
            }
        }

        /// <summary>
        /// The rotation to apply to the text.
        /// </summary>
        internal float Rotation
        {
            get
            {
                return this.rotation;
            }

            set
            {
                this.rotation = value;
                this.CalculateMatrices();
            }
        }

        /// <summary>
        /// The scale to apply to the text.
        /// </summary>
        internal Vector2 Scale
        {
            get
            {
                return this.scale;
            }

            set
            {
                this.scale = value;
                // Scale is applied in the letter spacing and passed to DrawString, not built into
                // the matrix. That is why only measurements and letters are recalculated here.
                this.CalculateMeasurements();
                this.CalculateLetterPositions();
            }
        }

        /// <summary>
        /// Gets or sets the character at the specified index.
        /// </summary>
        /// <param name="index">The index of the character to get or set.</param>
        /// <returns>The character at the specified index.</returns>
        internal char this[int index]
        {
            get
            {
                return this.text[index];
            }

            set
            {
                this.text[index] = value;
                this.CalculateMeasurements();
                this.CalculateLetterPositions();
            }
        }

        /// <summary>
        /// Appends a string to the text instance.
        /// </summary>
        /// <param name="value">The string to append.</param>
        internal void Append(string value)
        {
            this.text.Append(value);
            this.CalculateMeasurements();
            this.CalculateLetterPositions();
        }

        /// <summary>
        /// Appends a character to the text instance.
        /// </summary>
        /// <param name="value">The character to append.</param>
        internal void Append(char value)
        {
            this.text.Append(value);
            this.CalculateMeasurements();
            this.CalculateLetterPositions();
        }

        /// <summary>
        /// Appends an integer to the text instance.
        /// </summary>
        /// <param name="value">The integer to append.</param>
        internal void Append(int value)
        {
            // Only non-negative values are handled, because each digit comes from value % 10. The
            // do-while counts 0 as one digit.
            var digitCount = 0;
            var intermediaryValue = value;
            do
            {
                intermediaryValue /= 10;
                digitCount++;
            }
            while (intermediaryValue > 0);

            var startingLength = this.text.Length;
            // Grows the text first, then fills it from the right without allocating a string. For
            // 407 the digit count is 3, and '7', '0' and '4' go to start+2, start+1 and start.
            this.text.Length += digitCount;
            while (digitCount > 0)
            {
                this.text[--digitCount + startingLength] = Digits[value % 10];
                value /= 10;
            }

            this.CalculateMeasurements();
            this.CalculateLetterPositions();
        }

        /// <summary>
        /// Draws the text instance.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch to draw into.</param>
        internal override void Draw(SpriteBatch spriteBatch)
        {
            if (this.Visible)
            {
                if (this.Animate)
                {
                    for (var z = 0; z < this.text.Length; z++)
                    {
                        // Animated text is drawn one letter at a time so each letter can bounce on
                        // its own.
                        this.singleCharacterBuffer[0] = this.text[z];

                        Vector2 currentLetterPosition;
                        // Letter offsets are relative to the start of the text. They are rotated,
                        // then moved to the text position.
                        Vector2.Transform(ref this.currentLetterPositions[z], ref this.translationMatrix, out currentLetterPosition);
                        spriteBatch.DrawString(
                            this.spriteFont,
                            this.singleCharacterBuffer,
                            currentLetterPosition,
                            this.Colour * this.Alpha,
                            this.rotation,
                            this.origin,
                            this.scale,
                            this.Effects,
                            this.LayerDepth);
                    }
                }
                else
                {
                    spriteBatch.DrawString(
                        this.spriteFont,
                        this.text,
                        this.position,
                        this.Colour * this.Alpha,
                        this.rotation,
                        this.origin,
                        this.scale,
                        this.Effects,
                        this.LayerDepth);
                }
            }
        }

        /// <summary>
        /// Sets the text contained within the instance by clearing its
        /// existing value and appending the new value.
        /// </summary>
        /// <param name="value">The text to set.</param>
        internal void SetText(string value)
        {
            // Clearing by length keeps the existing buffer. Append then re-measures.
            this.text.Length = 0;
            this.Append(value);
        }

        /// <summary>
        /// Sets the text contained within the instance by clearing its
        /// existing value and appending the new value.
        /// </summary>
        /// <param name="value">The text to set.</param>
        internal void SetText(int value)
        {
            this.text.Length = 0;
            this.Append(value);
        }

        /// <summary>
        /// Sets the text contained within the instance by clearing its
        /// existing value and appending the new value.
        /// </summary>
        /// <param name="value">The text to set.</param>
        internal void SetText(char value)
        {
            this.text.Length = 0;
            this.Append(value);
        }

        /// <summary>
        /// Updates the text instance.
        /// </summary>
        /// <param name="elapsedTime">The time that has elapsed since the last tick.</param>
        internal void Update(float elapsedTime)
        {
            if (this.Animate)
            {
                for (var z = 0; z < this.text.Length; z++)
                {
                    // Phase advances 10 radians per second. The bounce height is 5 units times
                    // scale.Y.
                    this.offsets[z] += elapsedTime * 10.0f;
                    this.currentLetterPositions[z].Y = this.originalLetterPositions[z].Y + (float)Math.Sin(this.offsets[z]) * 5.0f * this.scale.Y;
                }
            }
        }

        /// <summary>
        /// Calculates the letter positions for the text instance.
        /// </summary>
        private void CalculateLetterPositions()
        {
            var letterPosition = Vector2.Zero;
            for (var z = 0; z < this.text.Length; z++)
            {
                // Letters start z * 5 radians apart so they bounce out of step. Any text change
                // restarts the bounce.
                this.offsets[z] = z * 5.0f;
                this.singleCharacterBuffer[0] = this.text[z];

                var letterMeasurements = this.spriteFont.MeasureString(this.singleCharacterBuffer);
                this.originalLetterPositions[z] = this.currentLetterPositions[z] = letterPosition;
                // Advance per letter is (width + spacing) * scale.X. For example, width 20,
                // spacing 2 and scale 0.5 give 11.
                letterPosition.X += (letterMeasurements.X * this.scale.X) + (this.spriteFont.Spacing * this.scale.X);
            }
        }

        /// <summary>
        /// Calculates the matrices for the text instance.
        /// </summary>
        private void CalculateMatrices()
        {
            var rotationMatrix = Matrix.CreateRotationZ(this.rotation);
            this.translationMatrix = Matrix.CreateTranslation(this.position.X, this.position.Y, 0.0f);
            // With XNA row vectors this applies the rotation before the translation.
            Matrix.Multiply(ref rotationMatrix, ref this.translationMatrix, out this.translationMatrix);
        }

        /// <summary>
        /// Calculates the measurements and origin for the text instance.
        /// </summary>
        private void CalculateMeasurements()
        {
            // The origin stays unscaled because DrawString applies it before scaling. Measured
            // 40x20 gives origin (20, 10), and at scale 2 the measurements are 80x40.
            var measured = this.spriteFont.MeasureString(this.text);
            this.measurements.X = measured.X * this.scale.X;
            this.measurements.Y = measured.Y * this.scale.Y;

            if (!this.Fixed)
            {
                this.origin = measured / 2.0f;
            }
        }
    }
}
