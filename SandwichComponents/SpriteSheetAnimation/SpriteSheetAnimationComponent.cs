/*
 * Plays sprite-sheet animations by setting the source rectangle of a graphic in a
 * Graphics2DComponent to its current frame. Each Add overload registers a SpriteSheetAnimationData
 * for one graphics id, playing forward and cutting frames from the whole texture unless told
 * otherwise. Update adds the elapsed time to every entry, steps through whole frames and writes
 * the resulting rectangle back, and SetCurrentFrame jumps straight to a frame.
 */
using LorlaZa.SandwichComponents.Graphics2D;
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichComponents.SpriteSheetAnimation
{
    internal sealed class SpriteSheetAnimationComponent : Component<SpriteSheetAnimationData>
    {
        private readonly Graphics2DComponent graphics;

        internal SpriteSheetAnimationComponent(Graphics2DComponent graphics)
        {
            this.graphics = graphics;
        }

        internal int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight)
        {
            return Add(graphics2DDataId, frameTime, frameWidth, frameHeight, false);
        }

        internal int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight, bool reverse)
        {
            // The default texture area is the whole texture, taken from the graphic's texture size
            // at the time of adding.
            var textureData = graphics[graphics2DDataId].TextureData;

            return AddComponentData(new SpriteSheetAnimationData(graphics, graphics2DDataId, frameTime, frameWidth,
                frameHeight, reverse, new Rectangle(0, 0, textureData.Width, textureData.Height)));
        }

        internal int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight, Rectangle textureArea)
        {
            return Add(graphics2DDataId, frameTime, frameWidth, frameHeight, false, textureArea);
        }

        internal int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight, bool reverse, Rectangle textureArea)
        {
            return AddComponentData(new SpriteSheetAnimationData(graphics, graphics2DDataId, frameTime, frameWidth, frameHeight, reverse, textureArea));
        }

        internal void SetCurrentFrame(int id, int value)
        {
            Data[id].InternalCurrentFrame = value;
            // Resetting the elapsed time gives the chosen frame a full frame time before Update
            // moves past it.
            Data[id].InternalElapsedTime = 0;
            graphics.SetSourceRectangle(Data[id].InternalGraphicsId, Data[id].InternalFrames[value]);
        }

        internal void SetFrameTime(int id, float value)
        {
            Data[id].InternalFrameTime = value;
        }

        internal void SetTextureArea(int id, Rectangle value)
        {
            Data[id].SetTextureArea(value);
        }

        internal void Update(float elapsedTime)
        {
            var dataArray = Data;
            for (int i = 0; i < NumberOfItems; i++)
            {
                dataArray[i].InternalElapsedTime += elapsedTime;
                // A loop rather than an if, so a long update skips several frames; with a frame
                // time of 0.1 and 0.25 elapsed, it steps twice and keeps 0.05. The test is strict,
                // so an elapsed time exactly equal to the frame time waits one more update.
                while (dataArray[i].InternalElapsedTime > dataArray[i].InternalFrameTime)
                {
                    dataArray[i].InternalElapsedTime -= dataArray[i].InternalFrameTime;
                    // Adding the frame count before the step keeps the sum non-negative for a
                    // negative step; with 4 frames at frame 0 and a step of -1, this gives 3, and
                    // the modulo leaves 3.
                    dataArray[i].InternalCurrentFrame += dataArray[i].InternalFrames.Count + dataArray[i].InternalFrameStep;
                    dataArray[i].InternalCurrentFrame %= dataArray[i].InternalFrames.Count;
                }

                // The source rectangle is written on every update, even when no frame changed.
                graphics.SetSourceRectangle(dataArray[i].InternalGraphicsId, dataArray[i].InternalFrames[dataArray[i].InternalCurrentFrame]);
            }
        }
    }
}
