/*
 * Cuts a rectangular area of a sprite sheet into a grid of equal frames, ordered row by row, and
 * holds the playback position for one graphic. The constructor builds the frame list and starts at
 * the first frame, or at the last frame with a step of -1 when reversed. It then sets the
 * graphic's source rectangle to that frame straight away. SetTextureArea rebuilds the frames for a
 * new area with the same frame size, keeping the current frame unless it is now out of range. The
 * Internal fields are mutable within the assembly, while the properties only read them.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;

#endregion

namespace LorlaZa.SandwichComponents.SpriteSheetAnimation
{
    #region Using Directives

    

    #endregion

    internal struct SpriteSheetAnimationData
    {
        #region Fields

        /// <summary>
        /// A read-only wrapper over frames; SetTextureArea replaces it rather than changing it.
        /// </summary>
        internal ReadOnlyCollection<Rectangle> InternalFrames;

        internal readonly Int32 InternalGraphicsId;

        internal Int32 InternalCurrentFrame;

        internal Single InternalElapsedTime;

        internal Int32 InternalFrameStep;

        internal Single InternalFrameTime;

        private readonly Int32 frameHeight;

        private readonly Int32 frameWidth;

        private Rectangle[] frames;

        #endregion

        #region Constructors

        internal SpriteSheetAnimationData(Graphics2DComponent graphics, Int32 graphicsId, Single frameTime,
                                          Int32 frameWidth, Int32 frameHeight, Boolean reverse, Rectangle textureArea)
        {
            this.InternalGraphicsId = graphicsId;
            this.InternalCurrentFrame = 0;
            this.InternalElapsedTime = 0.0f;
            this.InternalFrameTime = frameTime;
            this.frameWidth = frameWidth;
            this.frameHeight = frameHeight;

            // Integer division drops partial frames: a 300-wide area with 128-wide frames gives 2
            // columns, leaving 44 pixels unused. A frame larger than the area gives zero frames,
            // and the lookup at the end then throws. A frame size of zero throws
            // DivideByZeroException.
            Int32 horizontalFrames = textureArea.Width/frameWidth;
            Int32 verticalFrames = textureArea.Height/frameHeight;

            this.frames = new Rectangle[horizontalFrames*verticalFrames];
            SpriteSheetAnimationData.CalculateFrames(this.frames, frameWidth, frameHeight, horizontalFrames,
                                                     verticalFrames, textureArea.X, textureArea.Y);
            this.InternalFrames = new ReadOnlyCollection<Rectangle>(this.frames);

            // In reverse the animation starts at the last frame with a step of -1; for a 2 by 2
            // grid that is index 3.
            if (reverse)
            {
                this.InternalCurrentFrame = this.InternalFrames.Count - 1;
                this.InternalFrameStep = -1;
            }
            else
            {
                this.InternalCurrentFrame = 0;
                this.InternalFrameStep = 1;
            }

            graphics.SetSourceRectangle(this.InternalGraphicsId, this.InternalFrames[this.InternalCurrentFrame]);
        }

        #endregion

        #region Properties

        internal Int32 CurrentFrame
        {
            get
            {
                return this.InternalCurrentFrame;
            }
        }

        internal Single FrameTime
        {
            get
            {
                return this.InternalFrameTime;
            }
        }

        internal Int32 GraphicsId
        {
            get
            {
                return this.InternalGraphicsId;
            }
        }

        internal Int32 NumberOfFrames
        {
            get
            {
                return this.InternalFrames.Count;
            }
        }

        #endregion

        #region Methods

        internal void SetTextureArea(Rectangle value)
        {
            Int32 horizontalFrames = value.Width/this.frameWidth;
            Int32 verticalFrames = value.Height/this.frameHeight;

            // A new array is allocated, so collections taken from the old InternalFrames keep the
            // old rectangles.
            this.frames = new Rectangle[horizontalFrames*verticalFrames];
            SpriteSheetAnimationData.CalculateFrames(this.frames, this.frameWidth, this.frameHeight, horizontalFrames,
                                                     verticalFrames, value.X, value.Y);
            this.InternalFrames = new ReadOnlyCollection<Rectangle>(this.frames);
            // Only an index past the end is reset to 0. The step and elapsed time are kept, and
            // the graphic's source rectangle is not updated here.
            if (this.InternalCurrentFrame >= this.frames.Length)
            {
                this.InternalCurrentFrame = 0;
            }
        }

        private static void CalculateFrames(Rectangle[] frames, Int32 frameWidth, Int32 frameHeight,
                                            Int32 horizontalFrames, Int32 verticalFrames, Int32 textureX,
                                            Int32 textureY)
        {
            for (Int32 y = 0; y < verticalFrames; y++)
            {
                for (Int32 x = 0; x < horizontalFrames; x++)
                {
                    // Row-major index: with 4 columns, column 1 of row 2 is index 2*4+1 = 9,
                    // placed at (textureX + frameWidth, textureY + 2*frameHeight).
                    frames[y*horizontalFrames + x] = new Rectangle(textureX + x*frameWidth, textureY + y*frameHeight,
                                                                   frameWidth, frameHeight);
                }
            }
        }

        #endregion
    }
}
