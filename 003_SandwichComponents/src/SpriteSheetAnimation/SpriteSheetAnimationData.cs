/*
 * Stores one animation's frame rectangles and playback state for SpriteSheetAnimationComponent.
 * The texture area is cut into a grid of equal frames, stored row by row. The component reads and
 * writes the internal fields directly, while the public properties expose them read-only.
 */
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;

namespace LorlaZa.SandwichComponents.SpriteSheetAnimation
{
    public struct SpriteSheetAnimationData
    {
        private readonly int frameHeight;
        private readonly int frameWidth;
        private Rectangle[] frames;

        internal ReadOnlyCollection<Rectangle> InternalFrames;
        internal readonly int InternalGraphicsId;
        internal int InternalCurrentFrame;
        internal float InternalElapsedTime;
        /// <summary>
        /// Direction of travel through the frames: 1 for forward, -1 for reverse.
        /// </summary>
        internal int InternalFrameStep;
        internal float InternalFrameTime;

        internal SpriteSheetAnimationData(Graphics2DComponent graphics, int graphicsId, float frameTime, int frameWidth,
            int frameHeight, bool reverse, Rectangle textureArea)
        {
            InternalGraphicsId = graphicsId;
            InternalCurrentFrame = 0;
            InternalElapsedTime = 0;
            InternalFrameTime = frameTime;
            this.frameWidth = frameWidth;
            this.frameHeight = frameHeight;

            // Integer division drops partial frames: an area of 100 by 64 with 32 by 32 frames
            // gives 3 by 2, which is six frames. The area must hold at least one whole frame, or
            // the frame lookup below throws.
            int horizontalFrames = textureArea.Width / frameWidth;
            int verticalFrames = textureArea.Height / frameHeight;
            frames = new Rectangle[horizontalFrames * verticalFrames];
            CalculateFrames(frames, frameWidth, frameHeight, horizontalFrames, verticalFrames, textureArea.X, textureArea.Y);
            InternalFrames = new ReadOnlyCollection<Rectangle>(frames);
            if (reverse)
            {
                // Reverse playback starts from the last frame.
                InternalCurrentFrame = InternalFrames.Count - 1;
                InternalFrameStep = -1;
            }
            else
            {
                InternalCurrentFrame = 0;
                InternalFrameStep = 1;
            }

            // The sprite shows the starting frame immediately, before any update.
            graphics.SetSourceRectangle(InternalGraphicsId, InternalFrames[InternalCurrentFrame]);
        }

        public int CurrentFrame => InternalCurrentFrame;

        public float FrameTime => InternalFrameTime;

        public int GraphicsId => InternalGraphicsId;

        public int NumberOfFrames => InternalFrames.Count;

        internal void SetTextureArea(Rectangle value)
        {
            int horizontalFrames = value.Width / frameWidth;
            int verticalFrames = value.Height / frameHeight;
            frames = new Rectangle[horizontalFrames * verticalFrames];
            CalculateFrames(frames, frameWidth, frameHeight, horizontalFrames, verticalFrames, value.X,
                value.Y);
            InternalFrames = new ReadOnlyCollection<Rectangle>(frames);
            // The current frame is kept while still in range, otherwise playback restarts at frame
            // 0; elapsed time and step direction are left as they were.
            if (InternalCurrentFrame >= frames.Length)
            {
                InternalCurrentFrame = 0;
            }
        }

        private static void CalculateFrames(Rectangle[] frames, int frameWidth, int frameHeight, int horizontalFrames,
            int verticalFrames, int textureX, int textureY)
        {
            for (int y = 0; y < verticalFrames; y++)
            {
                for (int x = 0; x < horizontalFrames; x++)
                {
                    // Frames run left to right, then top to bottom; in the 3 by 2 example, frame 4
                    // has x 1 and y 1 and starts 32 units right and 32 units down from the area's
                    // corner.
                    frames[x + y * horizontalFrames] = new Rectangle(textureX + x * frameWidth, textureY + y * frameHeight,
                        frameWidth, frameHeight);
                }
            }
        }
    }
}
