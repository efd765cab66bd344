/*
 * Steps sprite sheet animations over time and writes each current frame's rectangle into the
 * Graphics2DComponent as that sprite's source rectangle. Each Add builds frame rectangles for one
 * graphics entry and returns an id. Update, given the elapsed time, advances every animation. The
 * setters change a single animation between updates.
 */
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;

namespace LorlaZa.SandwichComponents.SpriteSheetAnimation
{
    public sealed class SpriteSheetAnimationComponent : Component<SpriteSheetAnimationData>
    {
        private readonly Graphics2DComponent graphics;

        public SpriteSheetAnimationComponent(Graphics2DComponent graphics)
        {
            this.graphics = graphics;
        }

        public int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight)
        {
            return Add(graphics2DDataId, frameTime, frameWidth, frameHeight, false);
        }

        public int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight, bool reverse)
        {
            // Without an explicit area, the whole texture is divided into frames.
            var textureData = graphics[graphics2DDataId].TextureData;
            return AddComponentData(new SpriteSheetAnimationData(graphics, graphics2DDataId, frameTime, frameWidth, frameHeight, reverse, new Rectangle(0, 0, textureData.Width, textureData.Height)));
        }

        public int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight, Rectangle textureArea)
        {
            return Add(graphics2DDataId, frameTime, frameWidth, frameHeight, false, textureArea);
        }

        public int Add(int graphics2DDataId, float frameTime, int frameWidth, int frameHeight, bool reverse, Rectangle textureArea)
        {
            return AddComponentData(new SpriteSheetAnimationData(graphics, graphics2DDataId, frameTime, frameWidth, frameHeight, reverse, textureArea));
        }

        public void SetCurrentFrame(int id, int value)
        {
            Data[id].InternalCurrentFrame = value;
            // Elapsed time is reset so the new frame gets a full frame time, and the rectangle is
            // pushed at once rather than waiting for Update.
            Data[id].InternalElapsedTime = 0;
            graphics.SetSourceRectangle(Data[id].InternalGraphicsId, Data[id].InternalFrames[value]);
        }

        public void SetFrameTime(int id, float value)
        {
            Data[id].InternalFrameTime = value;
        }

        public void SetTextureArea(int id, Rectangle value)
        {
            // The new frames reach the graphics entry on the next Update or SetCurrentFrame.
            Data[id].SetTextureArea(value);
        }

        public void Update(float elapsedTime)
        {
            // The data are structs, so their fields are changed through the array element rather
            // than through a copy.
            SpriteSheetAnimationData[] dataArray = Data;
            for (int index = 0; index < NumberOfItems; index++)
            {
                dataArray[index].InternalElapsedTime += elapsedTime;
                // More than one frame can pass in one update: with a frame time of 0.1 and 0.25
                // accumulated, two steps are taken and 0.05 carries over. In reverse with 8
                // frames, frame 0 steps to (0 + 8 - 1) % 8 = 7. The frame time must be above zero
                // for this loop to end.
                while (dataArray[index].InternalElapsedTime > dataArray[index].InternalFrameTime)
                {
                    dataArray[index].InternalElapsedTime -= dataArray[index].InternalFrameTime;

                    // Circular addition. Adding InternalFrames.Count allows for the subtraction of values greater than InternalFrames.Count
                    // (this should never happen) without it potentially returning a negative result.
                    dataArray[index].InternalCurrentFrame =
                        (dataArray[index].InternalCurrentFrame + (dataArray[index].InternalFrames.Count + dataArray[index].InternalFrameStep)) %
                        dataArray[index].InternalFrames.Count;
                }
                // The rectangle is written on every update, even when no step was taken.
                graphics.SetSourceRectangle(dataArray[index].InternalGraphicsId, dataArray[index].InternalFrames[dataArray[index].InternalCurrentFrame]);
            }
        }
    }
}
