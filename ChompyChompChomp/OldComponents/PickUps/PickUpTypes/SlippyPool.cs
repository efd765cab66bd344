/*
 * Implements the slippy pick-up, which drops a puddle that changes the movement of players who
 * move into it. Add grows a shared pool of puddle sprites by ten per player. Activate reuses these
 * sprites in ring order, so once every slot has been placed the oldest puddle is taken again. Each
 * frame ModifyAcceleration finds players inside an active puddle and locks their acceleration,
 * ModifyDirection rotates their direction, and Update counts down the puddles, their one-second
 * effect on players and their animation. Update also writes one shared remaining time to every
 * player's entry, and that value is what ends the effect once no puddle is left.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.Collision;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;

namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    internal sealed class SlippyPool : PickUp
    {
        /// <summary>
        /// A puddle's bounds are 128 by 46 pixels, centred on the point where it was dropped.
        /// </summary>
        private const int            HalfHeight          = 23;
        private const int            HalfWidth           = 64;
        private const int            InstancesPerPlayer  = 10;
        /// <summary>
        /// Seconds a player stays affected after a puddle catches them; also the grace period
        /// during which a puddle ignores the player who dropped it.
        /// </summary>
        private const float          SlippingTime        = 1;
        /// <summary>
        /// Puddle lifetime in seconds; the same value serves as the spin rate in radians per second
        /// and as the time written into every player's entry.
        /// </summary>
        private const float          SlippyPoolTime      = 10;
        /// <summary>
        /// acceleration, playerAffected and time are parallel lists indexed by player id, with one
        /// entry per Add call since the last Initialise: the locked acceleration, the seconds of
        /// effect left and the spin angle so far.
        /// </summary>
        private readonly List <Vector2> acceleration;
        private readonly SpriteSheetAnimationComponent  animation;
        private readonly CollisionComponent  collision;
        private readonly FloatyStuffComponent  floatyStuff;
        private readonly Graphics2DComponent   graphics;
        private readonly string icon;
        private readonly MovementComponent    movement;
        private readonly List <float> playerAffected;
        private readonly Position2DComponent   position;
        private readonly float               positionOffset;
        private readonly ScoringComponent  scoring;
        private readonly SoundComponent         sound;
        private readonly List <float> time;
        private int            slippyEffectSound;
        private int            slippyPoolIndex;
        private PoolData     [] slippyPools;
        private int            slippySound;

        internal SlippyPool(float positionOffset, Position2DComponent position, Graphics2DComponent graphics, SoundComponent sound, SpriteSheetAnimationComponent animation, MovementComponent movement, ScoringComponent scoring, FloatyStuffComponent floatyStuff, CollisionComponent collision)
        {
            this.positionOffset = positionOffset;
            this.position       = position;
            this.graphics       = graphics;
            this.sound          = sound;
            this.animation      = animation;
            this.movement       = movement;
            this.scoring        = scoring;
            this.floatyStuff    = floatyStuff;
            this.collision      = collision;
            this.slippyPools    = new PoolData[0];

            this.playerAffected = new List <float>();
            this.acceleration   = new List <Vector2>();
            this.time           = new List <float>();

            this.DisplayTexture = "Textures/PickUps/Slippy";
            this.icon           = "Textures/PickUps/Icons/SlippyIcon";
        }

        public string DisplayTexture { get; private set; }

        public bool IsPoison
        {
            get { return false; }
        }

        public PickUpFlags PickUpFlags
        {
            get { return PickUpFlags.ModifyAcceleration | PickUpFlags.ModifyDirection | PickUpFlags.Update; }
        }

        /// <summary>
        /// Needs at least one Add since Initialise, because the pool array is empty before that.
        /// </summary>
        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, uint activationData, short entityId)
        {
            int i;

            // Every player's remaining time for this pick-up is set, not only the dropper's, since
            // a puddle can catch anyone.
            for(i = 0;i < totalPickUpsData;i ++)
            {
                data[i].ActivePickupsTimeRemaining[pickUpId] = SlippyPoolTime;
            }

            // Example: a puddle dropped at (300, 200) gets bounds from (236, 177) to (364, 223).
            this.slippyPools[this.slippyPoolIndex].Bounds       = new Rectangle((int)currentPosition.X - HalfWidth, (int)currentPosition.Y - HalfHeight, HalfWidth * 2, HalfHeight * 2);
            this.slippyPools[this.slippyPoolIndex].TimeLeft     = SlippyPoolTime;
            this.slippyPools[this.slippyPoolIndex].CreatingPlayer     = playerId;
            this.slippyPools[this.slippyPoolIndex].AnimationStarted  = false;
            this.slippyPools[this.slippyPoolIndex].AnimationFinished = false;
            this.slippyPools[this.slippyPoolIndex].Active       = true;
            this.slippyPools[this.slippyPoolIndex].RandomNumber = randomNumber;

            // Lower puddles get a smaller layer depth, and the tiny slot term stops two puddles at
            // the same Y from sharing a depth.
            float offsetZ = currentPosition.Y * this.positionOffset + this.slippyPoolIndex / 100000f;

            this.graphics.SetPosition  (this.slippyPools[this.slippyPoolIndex].GraphicsId,  currentPosition);
            this.graphics.SetVisible   (this.slippyPools[this.slippyPoolIndex].GraphicsId,  true);
            this.graphics.SetLayerDepth(this.slippyPools[this.slippyPoolIndex].GraphicsId,     0.8f - offsetZ);
            this.animation.SetCurrentFrame(this.slippyPools[this.slippyPoolIndex].AnimationId, 0);

            // With two players there are 20 slots, so after slot 19 the next drop reuses slot 0
            // even if that puddle is still showing.
            this.slippyPoolIndex = (this.slippyPoolIndex + 1) % this.slippyPools.Length;

            this.sound.Play(this.slippySound);
        }

        public uint ActivationData(PickUpsData[] data, int playerId)
        {
            return 0;
        }

        /// <summary>
        /// Must run once per player after Initialise, in player id order, because the per-player
        /// lists are indexed by the order of these calls.
        /// </summary>
        public void Add(PickUpsData[] data, int playerId)
        {
            this.playerAffected.Add(0);
            this.acceleration.Add(Vector2.Zero);
            this.time.Add(0);

            int currentPoolSize = this.slippyPools.Length;
            // Existing slots are copied over, so puddles already placed keep their state while the
            // pool grows.
            PoolData[] newPool  = new PoolData[currentPoolSize + InstancesPerPlayer];

            System.Array.Copy(this.slippyPools, newPool, currentPoolSize);

            this.slippyPools = newPool;

            for(int i = 0;i < InstancesPerPlayer;i ++)
            {
                int graphicsId  = this.graphics .Add("Textures/PickUps/SlippyEffect", Vector2.Zero, 0.4f);
                int animationId = this.animation.Add(graphicsId, 1 / 30.0f, 128, 46);

                this.graphics.SetVisible(graphicsId, false);

                this.slippyPools[currentPoolSize + i] = new PoolData(graphicsId, animationId);
            }

            // These sounds are added on every call, so the stored ids are those from the most
            // recent Add.
            this.slippySound       = this.sound.Add("Audio/Effects/Slippy",       2);
            this.slippyEffectSound = this.sound.Add("Audio/Effects/SlippyEffect", 4);
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
        }

        public void Initialise()
        {
            // Emptying the pool and the lists means Add has to run again for every player before
            // the pick-up is used.
            this.slippyPools = new PoolData[0];

            this.playerAffected.Clear();
            this.acceleration.Clear();
            this.time.Clear();

            this.slippyPoolIndex = 0;
        }

        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            int i;

            // Puddles are only checked while the player is not already affected, so the
            // acceleration locked when the effect began holds for the full second before a puddle
            // can catch the player again.
            if(this.playerAffected[playerId] <= 0)
            {
                for(i = 0;i < this.slippyPools.Length;i ++)
                {
                    if(this.slippyPools[i].Active)
                    {
                        // A puddle catches its own creator only once it is more than one second
                        // old, that is once TimeLeft has dropped below 9; it catches any other
                        // player at once.
                        if((this.slippyPools[i].TimeLeft < SlippyPoolTime - SlippingTime) || (this.slippyPools[i].CreatingPlayer != playerId))
                        {
                            Vector2 playerPosition     = this.position[data[playerId].PositionId].CurrentPosition;
                            Vector2 playerAcceleration = this.movement[data[playerId].MovementId].Acceleration;

                            // A player with zero acceleration is not caught, so standing still
                            // inside a puddle has no effect.
                            if(playerAcceleration != Vector2.Zero)
                            {
                                // The position must lie strictly inside the bounds; a player
                                // exactly on an edge does not count.
                                if((playerPosition.X > this.slippyPools[i].Bounds.Left) && (playerPosition.X < this.slippyPools[i].Bounds.Right) && (playerPosition.Y > this.slippyPools[i].Bounds.Top) && (playerPosition.Y < this.slippyPools[i].Bounds.Bottom))
                                {
                                    // After the first matching puddle starts the effect, other
                                    // overlapping puddles in the same pass do not replay the sound
                                    // but still overwrite the stored acceleration.
                                    if(this.playerAffected[playerId] <= 0)
                                    {
                                        this.sound.Play(this.slippyEffectSound);
                                    }

                                    this.time[playerId]           = 0;
                                    this.playerAffected[playerId] = 1;

                                    // A purely vertical push gains a sideways part equal to half
                                    // the puddle's random number, and a purely horizontal push
                                    // gains a vertical part; diagonal movement is kept as it is.
                                    // Example: (0, 1) with random number 0.6 becomes (0.3, 1).
                                    if(playerAcceleration.X == 0)
                                    {
                                        playerAcceleration.X = this.slippyPools[i].RandomNumber / 2;
                                    }
                                    else
                                    {
                                        if(playerAcceleration.Y == 0)
                                        {
                                            playerAcceleration.Y = this.slippyPools[i].RandomNumber / 2;
                                        }
                                    }

                                    this.acceleration[playerId] = playerAcceleration;
                                }
                            }
                        }
                    }
                }
            }

            if(this.playerAffected[playerId] > 0)
            {
                Vector2 playerAcceleration = this.acceleration[playerId];
                CollisionData colData        = this.collision[data[playerId].CollisionId];

                // While the player is affected, the locked acceleration bounces off walls by
                // flipping each axis that collided. It is then written to the movement every
                // frame, replacing whatever acceleration the movement component held.
                if(colData.CollidedX)
                {
                    playerAcceleration.X = -playerAcceleration.X;
                }

                if(colData.CollidedY)
                {
                    playerAcceleration.Y = -playerAcceleration.Y;
                }

                this.acceleration[playerId] = playerAcceleration;

                this.movement.SetAcceleration(data[playerId].MovementId, playerAcceleration);
            }
        }

        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            if(this.playerAffected[playerId] > 0)
            {
                Vector2 playerDirection = this.movement[data[playerId].MovementId].Acceleration;
                // The angle grows by 10 radians per second of effect, so after 0.5 seconds the
                // direction is rotated 5 radians away from the acceleration.
                Matrix transform        = Matrix.CreateRotationZ(this.time[playerId]);

                Vector2.Transform(ref playerDirection, ref transform, out playerDirection);

                this.movement.SetDirection(data[playerId].MovementId, playerDirection);
            }
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // Only the pick-up id is stored here; the puddle itself is placed later, when Activate
            // runs.
            data[playerId].StoredPickUp = pickUpId;

            this.floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, this.icon);
            this.scoring.PickedUpPickUp(data[playerId].ScoringId, this.icon);
        }

        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
            bool pickUpActive = false;
            int  i, j, k;

            for(i = 0;i < this.playerAffected.Count;i ++)
            {
                // A remaining time of zero means the previous Update found no active puddle, which
                // ends every player's effect at once.
                if(data[i].ActivePickupsTimeRemaining[pickUpId] == 0)
                {
                    this.playerAffected[i] = 0;
                }

                if(this.playerAffected[i] > 0)
                {
                    // time advances at SlippyPoolTime radians per second for the spin, while
                    // playerAffected counts the one-second effect down and stops at zero.
                    this.time[i]           += SlippyPoolTime * elapsedTime;
                    this.playerAffected[i] -= elapsedTime;

                    if(this.playerAffected[i] < 0)
                    {
                        this.playerAffected[i] = 0;
                    }
                }
            }

            for(j = 0;j < this.slippyPools.Length;j ++)
            {
                if(this.slippyPools[j].Active)
                {
                    pickUpActive = true;

                    // When the game finishes, every active puddle expires at once.
                    if(gameFinished)
                    {
                        this.slippyPools[j].TimeLeft = -1;
                    }
                    else
                    {
                        this.slippyPools[j].TimeLeft -= elapsedTime;
                    }

                    // An expiring puddle is hidden and deactivated, but it still counts toward
                    // pickUpActive for this update.
                    if(this.slippyPools[j].TimeLeft < 0)
                    {
                        this.slippyPools[j].Active = false;

                        this.graphics.SetVisible(this.slippyPools[j].GraphicsId, false);
                    }

                    // The animation plays once. It is marked started when it passes the middle
                    // frame and finished when it wraps back into the first half, and from then on
                    // it is pinned to its last frame. Example: with 10 frames, reaching frame 6
                    // marks it started, and falling back to frame 0 pins it on frame 9.
                    if(this.slippyPools[j].AnimationFinished)
                    {
                        this.animation.SetCurrentFrame(this.slippyPools[j].AnimationId, this.animation[this.slippyPools[j].AnimationId].NumberOfFrames - 1);
                    }
                    else
                    {
                        SpriteSheetAnimationData anim = this.animation[this.slippyPools[j].AnimationId];

                        if(anim.CurrentFrame > this.animation[this.slippyPools[j].AnimationId].NumberOfFrames / 2)
                        {
                            this.slippyPools[j].AnimationStarted = true;
                        }
                        else
                        {
                            if(this.slippyPools[j].AnimationStarted)
                            {
                                this.slippyPools[j].AnimationFinished = true;

                                this.animation.SetCurrentFrame(this.slippyPools[j].AnimationId, this.animation[this.slippyPools[j].AnimationId].NumberOfFrames - 1);
                            }
                        }
                    }
                }
            }

            for(k = 0;k < totalPickUpsData;k ++)
            {
                // Every player gets the full lifetime if any puddle was active at the start of
                // this update, and zero otherwise; the next Update uses this value to clear the
                // effect.
                data[k].ActivePickupsTimeRemaining[pickUpId] = pickUpActive ? SlippyPoolTime : 0;
            }
        }
    }
}
