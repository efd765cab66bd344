namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    using FloatyStuff;
    using Microsoft.Xna.Framework;
    using Movement;
    using Scoring;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Position2D;
    using SandwichComponents.Sound;
    using SandwichComponents.SpriteSheetAnimation;

    /// <summary>
    /// A slow pool of stuff that locks one player in place.
    /// </summary>
    internal sealed class StickyPool : PickUp
    {
        /// <summary>
        /// The time that the sticky pool is active for.
        /// </summary>
        private const float StickyPoolTime = 10f;

        /// <summary>
        /// The half width of the pool.
        /// </summary>
        private const int HalfWidth = 64;

        /// <summary>
        /// The half height of the pool.
        /// </summary>
        private const int HalfHeight = 23;

        /// <summary>
        /// The number of pool instances that are created per player.
        /// </summary>
        private const int InstancesPerPlayer = 10;

        /// <summary>
        /// The position2d component.
        /// </summary>
        private readonly Position2DComponent position;

        /// <summary>
        /// The graphics component.
        /// </summary>
        private readonly Graphics2DComponent graphics;

        /// <summary>
        /// The sound component.
        /// </summary>
        private readonly SoundComponent sound;

        /// <summary>
        /// The animation component.
        /// </summary>
        private readonly SpriteSheetAnimationComponent animation;

        /// <summary>
        /// The movement component.
        /// </summary>
        private readonly MovementComponent movement;

        /// <summary>
        /// The scoring component.
        /// </summary>
        private readonly ScoringComponent scoring;

        /// <summary>
        /// The floating graphics component.
        /// </summary>
        private readonly FloatyStuffComponent floatyStuff;

        /// <summary>
        /// The icon to be displayed over the player's head.
        /// </summary>
        private readonly string icon;

        /// <summary>
        /// The position offset is used to compute the layer of the poyg.
        /// </summary>
        private readonly float positionOffset;

        /// <summary>
        /// The sound ID.
        /// </summary>
        private int stickySound;

        /// <summary>
        /// Array containing sticky pools.
        /// </summary>
        private PoolData[] stickyPools;

        /// <summary>
        /// The next pool index.
        /// </summary>
        private int stickyPoolIndex;

        /// <summary>
        /// True if the pool has not had any affect on the player yet.
        /// </summary>
        private bool[] playerNotAffectedYet;

        /// <summary>
        /// Initializes a new instance of the StickyPool class.
        /// </summary>
        /// <param name="positionOffset">The position offset.</param>
        /// <param name="position">The position component.</param>
        /// <param name="graphics">The graphics component.</param>
        /// <param name="sound">The sound component.</param>
        /// <param name="animation">The animation component.</param>
        /// <param name="movement">The movement component.</param>
        /// <param name="scoring">The scoring component.</param>
        /// <param name="floatyStuff">The floating graphics system.</param>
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
            this.positionOffset = positionOffset;

            this.position = position;
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.movement = movement;
            this.scoring = scoring;
            this.floatyStuff = floatyStuff;

            // Empty arrays make the loops in Update and ModifyMovement run zero times before any
            // player is added.
            this.stickyPools = new PoolData[0];
            this.playerNotAffectedYet = new bool[0];

            this.DisplayTexture = "Textures/PickUps/Sticky";
            this.icon = "Textures/PickUps/Icons/StickyIcon";
        }

        /// <summary>
        /// Gets the display texture for rendering this object as a pickup.
        /// </summary>
        public string DisplayTexture { get; private set; }

        /// <summary>
        /// Gets the flags corresponding to the methods that need to be called in this pickup.
        /// </summary>
        public PickUpFlags PickUpFlags
        {
            get { return PickUpFlags.ModifyMovement | PickUpFlags.Update; }
        }

        /// <summary>
        /// Gets a value indicating whether this pickup is poisonous.
        /// </summary>
        public bool IsPoison
        {
            get { return false; }
        }

        /// <summary>
        /// Called when a player activates this pickup.
        /// </summary>
        /// <param name="data">The player data array.</param>
        /// <param name="totalPickUpsData">The total amount of pick up data in the data array.</param>
        /// <param name="playerId">The id of the player that the pick up is for.</param>
        /// <param name="pickUpId">The id of the pick up.</param>
        /// <param name="currentPosition">The player's position.</param>
        /// <param name="randomNumber">Random number. Used for random effects.</param>
        /// <param name="activationData">Activation data from the ActivationData method.</param>
        /// <param name="entityId">The id of the entity for the player.</param>
        public void Activate(
            PickUpsData[] data, 
            int totalPickUpsData,
            int playerId, 
            int pickUpId,
            Vector2 currentPosition, 
            float randomNumber, 
            uint activationData,
            short entityId)
        {
            // Set the pick up on for all players
            for (int i = 0; i < totalPickUpsData; i++)
            {
                // Every player's timer is set, not just the activator's, because the pool slows
                // any player who walks into it.
                data[i].ActivePickupsTimeRemaining[pickUpId] = StickyPool.StickyPoolTime;
            }

            // The bounds are centred on the activating player and are 128 by 46 pixels. For
            // example, a position of (300, 200) gives a rectangle at (236, 177) with size 128x46.
            this.stickyPools[this.stickyPoolIndex].Bounds = new Rectangle(
                (int)currentPosition.X - StickyPool.HalfWidth, 
                (int)currentPosition.Y - StickyPool.HalfHeight, 
                StickyPool.HalfWidth * 2, 
                StickyPool.HalfHeight * 2);

            this.stickyPools[this.stickyPoolIndex].TimeLeft = StickyPool.StickyPoolTime;
            this.stickyPools[this.stickyPoolIndex].CreatingPlayer = playerId;

            // The slot may be reused from an earlier pool, so the animation flags must be cleared
            // or the new pool would show only its last frame.
            this.stickyPools[this.stickyPoolIndex].AnimationStarted = false;
            this.stickyPools[this.stickyPoolIndex].AnimationFinished = false;

            this.stickyPools[this.stickyPoolIndex].Active = true;

            // Sorting for the pools - pools should appear ordered based upon their y position.
            float positionOffsetValue = (currentPosition.Y * this.positionOffset) + (this.stickyPoolIndex / 100000f);

            this.graphics.SetPosition(this.stickyPools[this.stickyPoolIndex].GraphicsId, currentPosition);
            this.graphics.SetVisible(this.stickyPools[this.stickyPoolIndex].GraphicsId, true);
            this.graphics.SetLayerDepth(this.stickyPools[this.stickyPoolIndex].GraphicsId, 0.8f - positionOffsetValue);
            // The animation restarts from frame 0 so the reused slot plays its spread animation
            // again.
            this.animation.SetCurrentFrame(this.stickyPools[this.stickyPoolIndex].AnimationId, 0);

            // The pools form a ring, so once every slot is in use the oldest pool is overwritten.
            // This needs Add to have been called at least once, or the length is zero.
            this.stickyPoolIndex = (this.stickyPoolIndex + 1) % this.stickyPools.Length;

            this.sound.Play(this.stickySound);
        }

        /// <summary>
        /// Gets activation data for a player. This data is sent to the activate method of the 
        /// PickUp, and the data can be set to anything you want. It is normally a bit field used to 
        /// enable and disable aspects of the pickup's effect. 
        /// </summary>
        /// <param name="data">The pick up data.</param>
        /// <param name="playerId">The player id.</param>
        /// <returns>The activation data.</returns>
        public uint ActivationData(PickUpsData[] data, int playerId)
        {
            // Activate does not read the activation data, so zero is returned.
            return 0;
        }

        /// <summary>
        /// Adds data for a particular player.
        /// </summary>
        /// <param name="data">The data array to modify.</param>
        /// <param name="playerId">The player id for the new data.</param>
        public void Add(PickUpsData[] data, int playerId)
        {
            // The array grows by one per Add and is rebuilt with every entry set to true. Player
            // ids must therefore be below the number of Add calls.
            this.playerNotAffectedYet = new bool[this.playerNotAffectedYet.Length + 1];
            for (int i = 0; i < this.playerNotAffectedYet.Length; i++)
            {
                this.playerNotAffectedYet[i] = true;
            }

            // Add new sticky pools
            int oldLength = this.stickyPools.Length;
            // Each player contributes ten pool slots. Existing entries are copied so their
            // graphics and animation ids stay valid.
            PoolData[] newStickyPools = new PoolData[oldLength + StickyPool.InstancesPerPlayer];
            System.Array.Copy(this.stickyPools, newStickyPools, oldLength);
            this.stickyPools = newStickyPools;

            for (int j = 0; j < StickyPool.InstancesPerPlayer; j++)
            {
                int graphicsId = this.graphics.Add("Textures/PickUps/StickyEffect", Vector2.Zero, 0.4f);
                // The 128x46 frame size equals the pool bounds, HalfWidth * 2 by HalfHeight * 2.
                int animationId = this.animation.Add(graphicsId, 0.033333333f, 128, 46);
                // Pools stay hidden until Activate places one.
                this.graphics.SetVisible(graphicsId, false);
                this.stickyPools[oldLength + j] = new PoolData(graphicsId, animationId);
            }

            // The sound is added on every Add, and only the id from the latest call is kept.
            this.stickySound = this.sound.Add("Audio/Effects/Sticky", 2);
        }

        /// <summary>
        /// Deactivates the pick up for this player.
        /// This will only be called if the pick up has outlasted the player for some reason.
        /// </summary>
        /// <param name="data">The pick up data.</param>
        /// <param name="playerId">The id of the player.</param>
        public void Deactivate(PickUpsData[] data, int playerId)
        {
        }

        /// <summary>
        /// Initializes this pickup.
        /// </summary>
        public void Initialise()
        {
            // This resets to the state before any Add. The ring index returns to 0 so it stays
            // inside the new empty array once slots are added again.
            this.stickyPools = new PoolData[0];
            this.playerNotAffectedYet = new bool[0];
            this.stickyPoolIndex = 0;
        }

        /// <summary>
        /// Called when this pick-up needs to modify the acceleration of a player.
        /// </summary>
        /// <param name="data">The data array.</param>
        /// <param name="totalPickUpsData">The total pick up data.</param>
        /// <param name="playerId">The id of the player that the pick up is for.</param>
        /// <param name="pickUpId">The id of the pick up.</param>
        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        /// <summary>
        /// Called when this pick-up needs to modify the direction of a player.
        /// </summary>
        /// <param name="data">The data array.</param>
        /// <param name="totalPickUpsData">The total pick up data.</param>
        /// <param name="playerId">The id of the player that the pick up is for.</param>
        /// <param name="pickUpId">The id of the pick up.</param>
        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        /// <summary>
        /// Called when this pick-up needs to modify the movement of a player.
        /// </summary>
        /// <param name="data">The data array.</param>
        /// <param name="totalPickUpsData">The total pick up data.</param>
        /// <param name="playerId">The id of the player that the pick up is for.</param>
        /// <param name="pickUpId">The id of the pick up.</param>
        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            for (int i = 0; i < this.stickyPools.Length; i++)
            {
                if (this.stickyPools[i].Active)
                {
                    // The creator is immune for the first second of a pool's life, so dropping it
                    // does not trap them. Other players are affected at once.
                    if (this.stickyPools[i].TimeLeft < StickyPool.StickyPoolTime - 1f || this.stickyPools[i].CreatingPlayer != playerId)
                    {
                        float playerX = this.position[data[playerId].PositionId].CurrentPosition.X;
                        float playerY = this.position[data[playerId].PositionId].CurrentPosition.Y;

                        // Comparisons are strict, so a player exactly on an edge is not slowed.
                        if (playerX > this.stickyPools[i].Bounds.Left &&
                            playerX < this.stickyPools[i].Bounds.Right &&
                            playerY > this.stickyPools[i].Bounds.Top &&
                            playerY < this.stickyPools[i].Bounds.Bottom &&
                            this.playerNotAffectedYet[playerId])
                        {
                            // The player's current speed is cut to 30 percent, so 200 pixels per
                            // second becomes 60.
                            this.movement.SetPixelsPerSecond(
                                data[playerId].MovementId,
                                this.movement[data[playerId].MovementId].PixelsPerSecond * 0.3f);
                            this.playerNotAffectedYet[playerId] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when a pickup is activated to let the pickup know.
        /// </summary>
        /// <param name="data">The data array.</param>
        /// <param name="totalPickUpsData">The total pick up data.</param>
        /// <param name="playerId">The id of the player that the pick up is for.</param>
        /// <param name="pickUpId">The id of the pick up.</param>
        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // The pickup is stored for later activation rather than applied at once.
            data[playerId].StoredPickUp = pickUpId;
            this.floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, this.icon);
            this.scoring.PickedUpPickUp(data[playerId].ScoringId, this.icon);
        }

        /// <summary>
        /// Called every update to update any pick up behaviours.
        /// </summary>
        /// <param name="data">The data array.</param>
        /// <param name="totalPickUpsData">The total pick up data.</param>
        /// <param name="pickUpId">The id of the pickup that is being updated.</param>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <param name="gameFinished">True if the game is finished.</param>
        public void Update(
            PickUpsData[] data, 
            int totalPickUpsData, 
            int pickUpId,
            float elapsedTime, 
            bool gameFinished)
        {
            bool stickyActive = false;
            for (int i = 0; i < this.playerNotAffectedYet.Length; i++)
            {
                // The flags are reset every update so that ModifyMovement can slow each player
                // again this frame.
                this.playerNotAffectedYet[i] = true;
            }

            for (int i = 0; i < this.stickyPools.Length; i++)
            {
                if (this.stickyPools[i].Active)
                {
                    // This is set before the expiry check. A pool that expires in this update
                    // still keeps the timers on for one more update.
                    stickyActive = true;

                    if (gameFinished)
                    {
                        // When the game ends, a negative time forces every active pool to expire
                        // in this update.
                        this.stickyPools[i].TimeLeft = -1f;
                    }
                    else
                    {
                        this.stickyPools[i].TimeLeft -= elapsedTime;
                    }

                    // The check is strictly below zero, so a pool that reaches exactly zero lasts
                    // one more update.
                    if (this.stickyPools[i].TimeLeft < 0f)
                    {
                        this.stickyPools[i].Active = false;
                        this.graphics.SetVisible(this.stickyPools[i].GraphicsId, false);
                    }

                    // Once the animation has played through, it is pinned to its last frame and
                    // does not loop.
                    if (this.stickyPools[i].AnimationFinished)
                    {
                        this.animation.SetCurrentFrame(
                            this.stickyPools[i].AnimationId,
                            this.animation[this.stickyPools[i].AnimationId].NumberOfFrames - 1);
                    }
                    else
                    {
                        SpriteSheetAnimationData animationData = this.animation[this.stickyPools[i].AnimationId];

                        // A single play-through is detected by the frame passing the halfway point
                        // and later dropping back to half or below as it wraps. With 10 frames,
                        // reaching frame 6 marks it started, and returning to frame 0 marks it
                        // finished and sets frame 9.
                        if (animationData.CurrentFrame > this.animation[this.stickyPools[i].AnimationId].NumberOfFrames / 2)
                        {
                            this.stickyPools[i].AnimationStarted = true;
                        }
                        else if (this.stickyPools[i].AnimationStarted)
                        {
                            this.stickyPools[i].AnimationFinished = true;
                            this.animation.SetCurrentFrame(
                                this.stickyPools[i].AnimationId,
                                this.animation[this.stickyPools[i].AnimationId].NumberOfFrames - 1);
                        }
                    }
                }
            }

            // Keep it on for everyone while any pool is active, otherwise turn it off
            for (int i = 0; i < totalPickUpsData; i++)
            {
                // All players' timers are held at the full time while any pool is active and
                // cleared once none are. This keeps the ModifyMovement hook running for everyone.
                data[i].ActivePickupsTimeRemaining[pickUpId] = stickyActive ? StickyPool.StickyPoolTime : 0f;
            }
        }
    }
}
