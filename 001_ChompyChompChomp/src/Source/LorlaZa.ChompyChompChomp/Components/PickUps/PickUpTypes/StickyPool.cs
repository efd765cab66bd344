/*
 * A pick-up that lays sticky pools which slow players standing in them. Each Add call appends one
 * per-player flag and ten hidden pool slots, each with its own graphics and animation. Activate
 * shows the next slot of this ring at a position for ten seconds. ModifyMovement tests one player
 * against every active pool and scales that player's speed by 0.3 at most once between Update
 * calls, which reset the flags. Update counts pools down, hides expired ones, freezes each
 * animation on its last frame after one play, and keeps this pick-up's time at ten for every
 * player while any pool is active.
 */
namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
    using Components.FloatyStuff;
    using Components.Movement;
    using Components.Scoring;
    using Microsoft.Xna.Framework;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Position2D;
    using SandwichComponents.Sound;
    using SandwichComponents.SpriteSheetAnimation;
    using System;

    /// <summary>
    /// StickyPool
    /// </summary>
    internal sealed class StickyPool : PickUp
    {
        /// <summary>
        /// HalfHeight
        /// </summary>
        private const int HalfHeight = 23;

        /// <summary>
        /// HalfWidth
        /// </summary>
        private const int HalfWidth = 64;

        /// <summary>
        /// InstancesPerPlayer
        /// </summary>
        private const int InstancesPerPlayer = 10;

        /// <summary>
        /// StickyPoolTime
        /// </summary>
        private const float StickyPoolTime = 10.0f;

        /// <summary>
        /// The animation component.
        /// </summary>
        private readonly SpriteSheetAnimationComponent animation;

        /// <summary>
        /// The floaty stuff component.
        /// </summary>
        private readonly FloatyStuffComponent floatyStuff;

        /// <summary>
        /// The graphics component.
        /// </summary>
        private readonly Graphics2DComponent graphics;

        /// <summary>
        /// The icon.
        /// </summary>
        private readonly string icon;

        /// <summary>
        /// The movement component.
        /// </summary>
        private readonly MovementComponent movement;

        /// <summary>
        /// The position component.
        /// </summary>
        private readonly Position2DComponent position;

        /// <summary>
        /// positionOffset.
        /// </summary>
        private readonly float positionOffset;

        /// <summary>
        /// The scoring component.
        /// </summary>
        private readonly ScoringComponent scoring;

        /// <summary>
        /// The sound component.
        /// </summary>
        private readonly SoundComponent sound;

        /// <summary>
        /// The player not affected yet.
        /// </summary>
        private bool[] playerNotAffectedYet;

        /// <summary>
        /// The sticky pool index.
        /// </summary>
        private int stickyPoolIndex;

        /// <summary>
        /// The sticky pools.
        /// </summary>
        private PoolData[] stickyPools;

        /// <summary>
        /// The sticky sound.
        /// </summary>
        private int stickySound;

        /// <summary>
        /// Initializes a new instance of the <see cref="StickyPool" /> class.
        /// </summary>
        internal StickyPool(
            float positionOffset,
            Position2DComponent position,
            Graphics2DComponent graphics,
            SoundComponent sound,
            SpriteSheetAnimationComponent animation,
            MovementComponent movement,
            ScoringComponent scoring,
            FloatyStuffComponent floatyStuff)
        {
            // Scales a pool's Y into the layer-depth offset used in Activate.
            this.positionOffset = positionOffset;
            this.position = position;
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.movement = movement;
            this.scoring = scoring;
            this.floatyStuff = floatyStuff;

            // Starting empty lets Add grow both arrays from length zero.
            stickyPools = new PoolData[0];
            playerNotAffectedYet = new bool[0];
            DisplayTexture = "Textures/PickUps/Sticky";
            icon = "Textures/PickUps/Icons/StickyIcon";
        }

        /// <summary>
        /// Gets the display texture.
        /// </summary>
        public string DisplayTexture { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is poison.
        /// </summary>
        public bool IsPoison
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the pick up flags.
        /// </summary>
        public PickUpFlags PickUpFlags
        {
            get { return PickUpFlags.ModifyMovement | PickUpFlags.Update; }
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, int activationData)
        {
            for (int i = 0; i < totalPickUpsData; i++)
            {
                // Sets the timer on every player's entry, not just the activating player's.
                data[i].ActivePickupsTimeRemaining[pickUpId] = StickyPoolTime;
            }

            // A 128 × 46 rectangle centred on the position; e.g. (400, 300) gives x 336, y 277.
            stickyPools[stickyPoolIndex].Bounds = new Rectangle((int)currentPosition.X - HalfWidth, (int)currentPosition.Y - HalfHeight, HalfWidth * 2, HalfHeight * 2);
            // StickyPoolTime of 10 s is both the pool's lifetime and the time shown as remaining.
            stickyPools[stickyPoolIndex].TimeLeft = StickyPoolTime;
            // Recorded for the creator's grace check in ModifyMovement.
            stickyPools[stickyPoolIndex].CreatingPlayer = playerId;
            stickyPools[stickyPoolIndex].AnimationStarted = false;
            stickyPools[stickyPoolIndex].AnimationFinished = false;
            stickyPools[stickyPoolIndex].Active = true;

            // Pools higher on screen get a larger depth, and the slot index divided by 100000
            // keeps pools at the same Y apart; e.g. Y 300 with positionOffset 0.0001 in slot 3
            // gives 0.03003, so the depth is 0.76997.
            float positionValue = (currentPosition.Y * positionOffset) + (stickyPoolIndex / 100000.0f);
            graphics.SetPosition(stickyPools[stickyPoolIndex].GraphicsId, currentPosition);
            graphics.SetVisible(stickyPools[stickyPoolIndex].GraphicsId, true);
            graphics.SetLayerDepth(stickyPools[stickyPoolIndex].GraphicsId, 0.8f - positionValue);
            animation.SetCurrentFrame(stickyPools[stickyPoolIndex].AnimationId, 0);
            // Wraps over 10 slots per Add call, so with one player the eleventh activation reuses
            // slot 0 even if that pool is still showing.
            stickyPoolIndex = (stickyPoolIndex + 1) % stickyPools.Length;

            sound.Play(stickySound);
        }

        /// <summary>
        /// Gets the activation data to send to other players.
        /// </summary>
        public int ActivationData(PickUpsData[] data, int playerId)
        {
            // Activation needs no extra data, so zero is sent.
            return 0;
        }

        /// <summary>
        /// Adds the specified player.
        /// </summary>
        public void Add(PickUpsData[] data, int playerId)
        {
            // Grows the flag array by one and sets every flag to true, so after n calls playerIds
            // 0 to n - 1 are valid.
            playerNotAffectedYet = new bool[playerNotAffectedYet.Length + 1];

            for (int i = 0; i < playerNotAffectedYet.Length; i++)
            {
                playerNotAffectedYet[i] = true;
            }

            int currentLength = stickyPools.Length;

            // Copies the existing pools and appends InstancesPerPlayer new slots after them.
            PoolData[] newStickyPools = new PoolData[currentLength + InstancesPerPlayer];
            Array.Copy(stickyPools, newStickyPools, currentLength);
            stickyPools = newStickyPools;

            for (int i = 0; i < InstancesPerPlayer; i++)
            {
                // Each slot gets its own hidden effect graphic and an animation that steps every
                // 1/30 s over 128 × 46 frames.
                int graphicsId = graphics.Add("Textures/PickUps/StickyEffect", Vector2.Zero, 0.4f);
                int animationId = animation.Add(graphicsId, 0.033333335f, HalfWidth * 2, HalfHeight * 2);
                graphics.SetVisible(graphicsId, false);
                stickyPools[currentLength + i] = new PoolData(graphicsId, animationId);
            }

            // Overwrites the id returned by earlier calls.
            stickySound = sound.Add("Audio/Effects/Sticky", 2);
        }

        /// <summary>
        /// Deactivates this instance.
        /// </summary>
        public void Deactivate(PickUpsData[] data, int playerId)
        {
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public void Initialise()
        {
            // Clears the pools, the flags and the ring position, so Add calls after this build a
            // fresh set.
            stickyPools = new PoolData[0];
            playerNotAffectedYet = new bool[0];
            stickyPoolIndex = 0;
        }

        /// <summary>
        /// Modifies the acceleration.
        /// </summary>
        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        /// <summary>
        /// Modifies the direction.
        /// </summary>
        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        /// <summary>
        /// Modifies the movement.
        /// </summary>
        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            for (int i = 0; i < stickyPools.Length; i++)
            {
                if (stickyPools[i].Active)
                {
                    // The creator is skipped while TimeLeft is at least 9, the pool's first
                    // second; other players are tested at once.
                    if (stickyPools[i].TimeLeft < (StickyPoolTime - 1.0f) || stickyPools[i].CreatingPlayer != playerId)
                    {
                        Vector2 playerPosition = position[data[playerId].PositionId].CurrentPosition;

                        // Strict comparisons, so a player exactly on the edge counts as outside;
                        // the flag check limits the slowdown to once per player between Update
                        // calls, even where pools overlap.
                        if ((playerPosition.X > stickyPools[i].Bounds.Left) &&
                            (playerPosition.X < stickyPools[i].Bounds.Right) &&
                            (playerPosition.Y > stickyPools[i].Bounds.Top) &&
                            (playerPosition.Y < stickyPools[i].Bounds.Bottom) &&
                            playerNotAffectedYet[playerId])
                        {
                            // Multiplies the current speed, which MovementComponent.UpdateVelocity
                            // resets to the default on its next call.
                            movement.SetPixelsPerSecond(data[playerId].MovementId, movement[data[playerId].MovementId].PixelsPerSecond * 0.3f);
                            playerNotAffectedYet[playerId] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the up.
        /// </summary>
        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // Stores the pick-up on the player rather than activating it, and shows its icon as
            // floating graphics and in the score.
            data[playerId].StoredPickUp = pickUpId;
            floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
            scoring.PickedUpPickUp(data[playerId].ScoringId, icon);
        }

        /// <summary>
        /// Updates the specified elapsed time.
        /// </summary>
        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
            // Becomes true if any pool was active at the start of this update, including one that
            // expires during it.
            bool active = false;

            for (int i = 0; i < playerNotAffectedYet.Length; i++)
            {
                // Lets each player be slowed once more after this update.
                playerNotAffectedYet[i] = true;
            }

            for (int i = 0; i < stickyPools.Length; i++)
            {
                if (stickyPools[i].Active)
                {
                    active = true;

                    if (gameFinished)
                    {
                        // When the game ends, every active pool expires on this call.
                        stickyPools[i].TimeLeft = -1.0f;
                    }
                    else
                    {
                        stickyPools[i].TimeLeft -= elapsedTime;
                    }

                    if (stickyPools[i].TimeLeft < 0.0f)
                    {
                        // Hidden as soon as its time runs out; the animation handling below still
                        // runs for it on this call.
                        stickyPools[i].Active = false;
                        graphics.SetVisible(stickyPools[i].GraphicsId, false);
                    }

                    if (stickyPools[i].AnimationFinished)
                    {
                        // Once the animation has played, it is pinned to the last frame on every
                        // call.
                        animation.SetCurrentFrame(stickyPools[i].AnimationId, animation[stickyPools[i].AnimationId].NumberOfFrames - 1);
                    }
                    else
                    {
                        var spriteAnimationData = animation[stickyPools[i].AnimationId];

                        // One play is detected as passing the middle frame and later being back in
                        // the lower half; e.g. with 10 frames, frame 6 sets AnimationStarted, and
                        // a later frame of 5 or lower after wrapping sets AnimationFinished and
                        // pins frame 9.
                        if (spriteAnimationData.CurrentFrame > (animation[stickyPools[i].AnimationId].NumberOfFrames / 2))
                        {
                            stickyPools[i].AnimationStarted = true;
                        }
                        else if (stickyPools[i].AnimationStarted)
                        {
                            stickyPools[i].AnimationFinished = true;
                            animation.SetCurrentFrame(stickyPools[i].AnimationId, animation[stickyPools[i].AnimationId].NumberOfFrames - 1);
                        }
                    }
                }
            }

            for (int i = 0; i < totalPickUpsData; i++)
            {
                // While any pool is active, this pick-up stays at ten seconds for every player;
                // otherwise it drops to zero.
                data[i].ActivePickupsTimeRemaining[pickUpId] = active ? StickyPoolTime : 0.0f;
            }
        }
    }
}
