/*
 * Shows splat effects at player positions using a ring of 100 slots. Each slot is a position
 * shared by a splat graphic and a bits graphic, each with its own animation, all created hidden in
 * Initialise. Add registers a player's sprite row and offset. SpawnSplat takes the next slot,
 * places it at the player's position plus that offset, picks one of two bits textures at random,
 * selects the player's row and restarts both animations. Update lets an active slot play once,
 * then freezes it on its last frame and fades it out over the final half second of ten before
 * hiding it.
 */
namespace LorlaZa.ChompyChompChomp.Components.Splats
{
    using Microsoft.Xna.Framework;
    using SandwichComponents;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Position2D;
    using SandwichComponents.SpriteSheetAnimation;
    using SandwichFramework;
    using System;

    /// <summary>
    /// SplatsComponent
    /// </summary>
    internal sealed class SplatsComponent : Component<SplatsData>
    {
        /// <summary>
        /// FadingFactor
        /// </summary>
        private const float FadingFactor = 0.95f;

        /// <summary>
        /// MaxFadingTime
        /// </summary>
        private const float MaxFadingTime = 10.0f;

        /// <summary>
        /// The animation component.
        /// </summary>
        private readonly SpriteSheetAnimationComponent animation;

        /// <summary>
        /// The graphics component.
        /// </summary>
        private readonly Graphics2DComponent graphics;

        /// <summary>
        /// The position component.
        /// </summary>
        private readonly Position2DComponent position;

        /// <summary>
        /// positionOffset.
        /// </summary>
        private readonly float positionOffset;

        /// <summary>
        /// The random number generator.
        /// </summary>
        private readonly Random random;

        /// <summary>
        /// The splats.
        /// </summary>
        private readonly SplatInstance[] splats;

        /// <summary>
        /// The splat instance id.
        /// </summary>
        private int splatInstanceId;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplatsComponent" /> class.
        /// </summary>
        internal SplatsComponent(ScreenBounds screenBounds, Position2DComponent position, Graphics2DComponent graphics, SpriteSheetAnimationComponent animation, int randomSeed)
        {
            this.position = position;
            this.graphics = graphics;
            this.animation = animation;
            // Y times this is at most 1/8 at the bottom of the screen; e.g. height 720 gives
            // 1/5760, so Y 360 adds 0.0625.
            positionOffset = 1.0f / (8.0f * screenBounds.Height);
            // A spawn beyond 100 live splats reuses the oldest slot.
            splats = new SplatInstance[100];
            // Seeded by the caller, so the same seed gives the same sequence of bits textures.
            random = new Random(randomSeed);
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();

            for (int i = 0; i < splats.Length; i++)
            {
                int newPositionId = position.Add(Vector2.Zero);
                // Both graphics share one position entry, so moving it moves both.
                int splatGraphicsId = graphics.Add("Textures/Players/Chomped", newPositionId, 0.9f);
                int bitsGraphicsId = graphics.Add("Textures/Players/ChompedBits01", newPositionId, 0.4f);

                graphics.SetVisible(splatGraphicsId, false);
                graphics.SetVisible(bitsGraphicsId, false);

                // 3072 / 192 gives 16 splat frames and 1792 / 112 gives 16 bits frames, each shown
                // for 1/15 s; these rectangles cover the first row, and SpawnSplat switches to the
                // player's row.
                int splatAnimationId = animation.Add(splatGraphicsId, 0.066666667f, 192, 160, new Rectangle(0, 0, 3072, 160));
                int bitsAnimationId = animation.Add(bitsGraphicsId, 0.066666667f, 112, 256, new Rectangle(0, 0, 1792, 256));

                splats[i] = new SplatInstance(newPositionId, splatGraphicsId, bitsGraphicsId, splatAnimationId, bitsAnimationId);
            }
        }

        /// <summary>
        /// Adds a player as a splats component.
        /// </summary>
        internal int Add(int playerId, Vector2 offset)
        {
            // PlayerId picks the sprite-sheet row; the offset is added to the player's position on
            // each spawn.
            return AddComponentData(new SplatsData(playerId, offset));
        }

        /// <summary>
        /// Spawns a splat.
        /// </summary>
        internal void SpawnSplat(int splatsId, int positionId)
        {
            SplatsData[] splatsData = Data;

            // Increments before use, so the first spawn goes to slot 1 and slot 0 is first used
            // after the ring wraps.
            splatInstanceId = (splatInstanceId + 1) % splats.Length;
            splats[splatInstanceId].Active = true;
            splats[splatInstanceId].Fading = false;
            splats[splatInstanceId].FadingTime = 0.0f;
            splats[splatInstanceId].PlayedOnce = false;

            // Resets both graphics to full white, undoing any fade left on a reused slot.
            graphics.SetColour(splats[splatInstanceId].SplatGraphicsId, Color.White);
            graphics.SetColour(splats[splatInstanceId].BitsGraphicsId, Color.White);

            Vector2 playerPosition = position[positionId].CurrentPosition;
            Vector2 splatPosition = playerPosition + splatsData[splatsId].PositionOffset;

            position.SetPosition(splats[splatInstanceId].PositionId, splatPosition);
            graphics.SetTexture(splats[splatInstanceId].SplatGraphicsId, "Textures/Players/Chomped");
            // random.Next(2) returns 0 or 1, so each bits texture is picked about half the time.
            graphics.SetTexture(splats[splatInstanceId].BitsGraphicsId, random.Next(2) == 0 ? "Textures/Players/ChompedBits01" : "Textures/Players/ChompedBits02");
            graphics.SetVisible(splats[splatInstanceId].SplatGraphicsId, true);
            graphics.SetVisible(splats[splatInstanceId].BitsGraphicsId, true);

            // The slot index divided by a million gives each splat a fixed depth just under 0.9;
            // e.g. slot 5 gives 0.899995. Only the bits depth also depends on the player's Y.
            float offset = (splatInstanceId) / (1000.0f * 1000.0f);
            float bitsOffset = (playerPosition.Y * positionOffset) + offset;
            graphics.SetLayerDepth(splats[splatInstanceId].SplatGraphicsId, 0.9f - offset);
            graphics.SetLayerDepth(splats[splatInstanceId].BitsGraphicsId, 0.4f - bitsOffset);

            // Rows are 160 and 256 pixels high, so player 2 uses rows starting at Y 320 and 512.
            animation.SetTextureArea(splats[splatInstanceId].SplatAnimationId, new Rectangle(0, 160 * splatsData[splatsId].PlayerId, 3072, 160));
            animation.SetTextureArea(splats[splatInstanceId].BitsAnimationId, new Rectangle(0, 256 * splatsData[splatsId].PlayerId, 1792, 256));
            animation.SetCurrentFrame(splats[splatInstanceId].SplatAnimationId, 0);
            animation.SetCurrentFrame(splats[splatInstanceId].BitsAnimationId, 0);
        }

        /// <summary>
        /// Updates the specified elapsed time.
        /// </summary>
        internal void Update(float elapsedTime)
        {
            for (int i = 0; i < splats.Length; i++)
            {
                // Checked before Active, because Active is cleared when fading starts.
                if (splats[i].Fading)
                {
                    splats[i].FadingTime += elapsedTime;

                    // MaxFadingTime of 10 s counts from the end of the animation; past it, both
                    // graphics are hidden and the slot stays idle with Active and Fading both
                    // false until it is spawned again.
                    if (splats[i].FadingTime > MaxFadingTime)
                    {
                        splats[i].Fading = false;

                        graphics.SetVisible(splats[i].SplatGraphicsId, false);
                        graphics.SetVisible(splats[i].BitsGraphicsId, false);
                    }
                    else if (splats[i].FadingTime > (MaxFadingTime - 0.5f))
                    {
                        // Alpha falls linearly from 1 at 9.5 s to about 0 at 10 s; e.g. 9.75 s
                        // gives 0.5, applied to every channel.
                        float alpha = 1.0f - ((splats[i].FadingTime - (MaxFadingTime - 0.5f)) / (0.5f + 0.0000001f));
                        Color colour = new Color(alpha, alpha, alpha, alpha);
                        graphics.SetColour(splats[i].SplatGraphicsId, colour);
                        graphics.SetColour(splats[i].BitsGraphicsId, colour);
                    }

                    // Both animations are kept on their last frame while the splat lies on screen.
                    animation.SetCurrentFrame(splats[i].SplatAnimationId, animation[splats[i].SplatAnimationId].NumberOfFrames - 1);
                    animation.SetCurrentFrame(splats[i].BitsAnimationId, animation[splats[i].BitsAnimationId].NumberOfFrames - 1);
                }
                else if (splats[i].Active)
                {
                    var spriteAnimationData = animation[splats[i].SplatAnimationId];

                    // One play is detected as passing the middle frame and later being back at or
                    // below it after wrapping; with 16 frames, frame 9 sets PlayedOnce and a later
                    // frame of 8 or lower starts the fade.
                    if (spriteAnimationData.CurrentFrame > (animation[splats[i].SplatAnimationId].NumberOfFrames / 2))
                    {
                        splats[i].PlayedOnce = true;
                    }
                    else if (splats[i].PlayedOnce)
                    {
                        splats[i].Active = false;
                        splats[i].Fading = true;
                        // Both animations freeze on their last frame as the fade period begins.
                        animation.SetCurrentFrame(splats[i].SplatAnimationId, animation[splats[i].SplatAnimationId].NumberOfFrames - 1);
                        animation.SetCurrentFrame(splats[i].BitsAnimationId, animation[splats[i].BitsAnimationId].NumberOfFrames - 1);
                    }
                }
            }
        }
    }
}
