/*
 * Keeps a fixed pool of 100 chomp splats that Initialise builds once. Each splat has a hidden
 * position, a core graphic, a bits graphic and one sprite-sheet animation per graphic. Add
 * registers a per-player offset. SpawnSplat takes the next pool slot in ring order, places it at a
 * tracked position plus that offset, selects the player's band of the sprite sheets and makes it
 * visible. Update then moves each slot through its life: it plays until the animation loops, holds
 * the last frame, fades over the final half second and is hidden after ten seconds.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.OldComponents.Splats
{
    internal sealed class SplatsComponent : Component<SplatsData>
    {
        private const float FadingFactor = 0.95f;
        private const float MaxFadingTime = 10.0f;
        private readonly SpriteSheetAnimationComponent animation;
        private readonly Graphics2DComponent graphics;
        private readonly Position2DComponent position;
        /// <summary>
        /// Scales a screen Y into 0..1/8; a Y equal to the screen height gives 0.125, which is used
        /// to order the bits graphic by height.
        /// </summary>
        private readonly float positionOffset;
        private readonly Random random;
        private readonly SplatInstance[] splats;
        /// <summary>
        /// Index of the most recently used pool slot; SpawnSplat advances it before use.
        /// </summary>
        private int splatInstanceId;         // 98% of the time, I know where the next free instance is

        internal SplatsComponent(ScreenBounds screenBounds,
                                 Position2DComponent position,
                                 Graphics2DComponent graphics,
                                 SpriteSheetAnimationComponent animation,
                                 int randomSeed)
        {
            this.position = position;
            this.graphics = graphics;
            this.animation = animation;
            positionOffset = 1.0f / (8.0f * screenBounds.Height);
            splats = new SplatInstance[100];
            random = new Random(randomSeed);
        }

        /// <summary>
        /// When a player gets chomped, we get a splat so "pre-load" our data
        /// </summary>
        internal override void Initialise()
        {
            base.Initialise();
            for (int i = 0; i < splats.Length; ++i)
            {
                // Each slot gets its own position, so setting one position moves both of its
                // graphics together.
                int instancePositionId = position.Add(Vector2.Zero);
                int instanceSplatGraphicsId = graphics.Add("Textures/Players/Chomped", instancePositionId, 0.9f);
                int instanceBitsGraphicsId = graphics.Add("Textures/Players/ChompedBits01", instancePositionId, 0.4f);
                // Slots start hidden and become visible only in SpawnSplat.
                graphics.SetVisible(instanceSplatGraphicsId, false);
                graphics.SetVisible(instanceBitsGraphicsId, false);
                int instanceSplatAnimationId = animation.Add(instanceSplatGraphicsId, 1.0f / 15.0f, 192, 160, new Rectangle(0, 0, 1536, 320)); // 15 fps
                int instanceBitsAnimationId = animation.Add(instanceBitsGraphicsId, 1.0f / 15.0f, 112, 256, new Rectangle(0, 0, 1792, 256));   //  15 fps
                splats[i] = new SplatInstance(instancePositionId, instanceSplatGraphicsId, instanceBitsGraphicsId, instanceSplatAnimationId, instanceBitsAnimationId);
            }
        }

        /// <summary>
        /// When a player gets chomped, we get a splat. We get anough components for all players and splatsId == playerId
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        internal int Add(int playerId, Vector2 offset)
        {
            // Returns the id the base component assigns to the new data, which SpawnSplat later
            // receives as splatsId.
            return AddComponentData(new SplatsData(playerId, offset));
        }

        /// <summary>
        /// For a given splat id, spawn a splat at an offset in the player "click".
        /// </summary>
        /// <param name="splatsId"></param>
        /// <param name="positionId"></param>
        internal void SpawnSplat(int splatsId, int positionId)
        {
            SplatsData[] data = Data;
            // Ring order: starting from 0, the first spawn uses slot 1 and slot 99 wraps to 0, so
            // the 101st splat reuses the oldest slot whatever state it is in.
            splatInstanceId = (splatInstanceId + 1) % splats.Length;
            // Resetting these flags restarts the life cycle that Update drives, even for a slot
            // that is still showing an earlier splat.
            splats[splatInstanceId].Active = true;
            splats[splatInstanceId].Fading = false;
            splats[splatInstanceId].FadingTime = 0.0f;
            splats[splatInstanceId].PlayedOnce = false;
            // Set starting properties
            graphics.SetColour(splats[splatInstanceId].SplatGraphicsId, Color.White);
            // Restores full colour in case the slot is being reused partway through its fade.
            graphics.SetColour(splats[splatInstanceId].BitsGraphicsId, Color.White);
            Vector2 spawnPosition = position[positionId].CurrentPosition;
            // The offset registered by Add for this splat id shifts the splat away from the
            // tracked position.
            Vector2 coreSplatPosition = spawnPosition + data[splatsId].PositionOffset;
            position.SetPosition(splats[splatInstanceId].PositionId, coreSplatPosition); // settign the (hidden) linked position component related to the splat
            // Set textures
            graphics.SetTexture(splats[splatInstanceId].SplatGraphicsId, "Textures/Players/Chomped");
            // Because the Random is seeded, the choice between the two bits textures repeats for
            // the same seed.
            graphics.SetTexture(splats[splatInstanceId].BitsGraphicsId, random.Next(2) == 0 ? "Textures/Players/ChompedBits01" : "Textures/Players/ChompedBits02");
            // Make splats visible
            graphics.SetVisible(splats[splatInstanceId].SplatGraphicsId, true);
            graphics.SetVisible(splats[splatInstanceId].BitsGraphicsId, true);
            // Work out the layer depth
            float layerOffset = splatInstanceId / (1000.0f * 1000.0f);
            float spawnHeight = spawnPosition.Y * positionOffset + layerOffset;     // y = 1 is the bottom
            // the core graphics displays before the platform, the bits displays after.
            graphics.SetLayerDepth(splats[splatInstanceId].SplatGraphicsId, 0.9f - layerOffset);
            // The bits depth falls as the spawn Y grows: slot 0 spawned at half the screen height
            // gives 0.4 - 0.0625 = 0.3375.
            graphics.SetLayerDepth(splats[splatInstanceId].BitsGraphicsId, 0.4f - spawnHeight);
            // Set animations
            animation.SetTextureArea(splats[splatInstanceId].SplatAnimationId, new Rectangle(0, 320 * data[splatsId].PlayerId, 1536, 320));
            animation.SetTextureArea(splats[splatInstanceId].BitsAnimationId, new Rectangle(0, 256 * data[splatsId].PlayerId, 1792, 256));
            animation.SetCurrentFrame(splats[splatInstanceId].SplatAnimationId, 0);
            animation.SetCurrentFrame(splats[splatInstanceId].BitsAnimationId, 0);
        }

        /// <summary>
        /// Progress splats and deal with fading.
        /// </summary>
        /// <param name="elapsedTime"></param>
        internal void Update(float elapsedTime)
        {
            for (int i = 0; i < splats.Length; ++i)
            {
                // A slot is either playing (Active) or fading, never both, because SpawnSplat and
                // the loop check below switch the two flags together; a slot with neither set is
                // idle and skipped.
                if (splats[i].Fading)
                {
                    splats[i].FadingTime += elapsedTime;
                    if (splats[i].FadingTime > MaxFadingTime)
                    {
                        splats[i].Fading = false;
                        graphics.SetVisible(splats[i].SplatGraphicsId, false);
                        graphics.SetVisible(splats[i].BitsGraphicsId, false);
                    }
                    else if (splats[i].FadingTime > MaxFadingTime - 0.5f)
                    {
                        // Linear fade over the last half second: at 9.75 s alpha is 1 - 0.25 /
                        // 0.5000001, about 0.5, and at exactly 10 s it is still just above zero
                        // until the next Update hides the slot.
                        float alpha = 1.0f - ((splats[i].FadingTime - (MaxFadingTime - 0.5f)) / 0.5000001f);
                        Color colour = new Color(alpha, alpha, alpha, alpha);
                        graphics.SetColour(splats[i].SplatGraphicsId, colour);
                        graphics.SetColour(splats[i].BitsGraphicsId, colour);
                    }
                    // Always display the final frame of the animation
                    animation.SetCurrentFrame(splats[i].SplatAnimationId, animation[splats[i].SplatAnimationId].NumberOfFrames - 1);
                    animation.SetCurrentFrame(splats[i].BitsAnimationId, animation[splats[i].BitsAnimationId].NumberOfFrames - 1);
                }
                else if (splats[i].Active)
                {
                    SpriteSheetAnimationData animationData = animation[splats[i].SplatAnimationId];
                    // NumberOfFrames / 2 is integer division; with 16 frames, any frame above 8
                    // marks the splat as having reached its second half.
                    if (animationData.CurrentFrame > animation[splats[i].SplatAnimationId].NumberOfFrames / 2)   // outro is half way through the animation
                    {
                        splats[i].PlayedOnce = true;
                    }
                    else if (splats[i].PlayedOnce)
                    {
                        splats[i].Active = false;
                        splats[i].Fading = true;
                        // Display the final frame of the animation
                        animation.SetCurrentFrame(splats[i].SplatAnimationId, animation[splats[i].SplatAnimationId].NumberOfFrames - 1);
                        animation.SetCurrentFrame(splats[i].BitsAnimationId, animation[splats[i].BitsAnimationId].NumberOfFrames - 1);
                    }
                }
            }
        }
    }
}
