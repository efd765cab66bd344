/*
 * Describes a sprite-sheet animation by cutting a texture area into equal frames laid out in a
 * grid, numbered in row-major order.
 */
namespace LorlaZa.ChompyChompChomp.Data.Animation {
    using Microsoft.Xna.Framework;

    internal sealed class AnimationResource {
        internal readonly int FrameHeight;
        internal readonly float FrameRate;
        internal readonly int FrameWidth;
        internal readonly Rectangle[] Frames;
        internal readonly int NumberOfFrames;
        internal readonly string TextureName;

        internal AnimationResource(string textureName, int frameWidth, int frameHeight, float frameRate, Rectangle textureArea) {
            this.TextureName = textureName;
            this.FrameWidth = frameWidth;
            this.FrameHeight = frameHeight;
            this.FrameRate = frameRate;

            // Integer division drops partial frames. A 100 by 64 area with 32 by 32 frames gives 3
            // columns, 2 rows and 6 frames, leaving 4 pixels of width unused.
            int columns = textureArea.Width/frameWidth;
            int rows = textureArea.Height/frameHeight;

            this.NumberOfFrames = columns * rows;
            this.Frames = new Rectangle[this.NumberOfFrames];

            for (int row = 0; row < rows; row++) {
                for (int column = 0; column < columns; column++) {
                    // In that example, row 1 column 2 is index 5, placed at area.X + 64, area.Y +
                    // 32.
                    this.Frames[row * columns + column] = new Rectangle(
                        textureArea.X + column * frameWidth,
                        textureArea.Y + row * frameHeight,
                        frameWidth,
                        frameHeight);
                }
            }
        }
    }
}
