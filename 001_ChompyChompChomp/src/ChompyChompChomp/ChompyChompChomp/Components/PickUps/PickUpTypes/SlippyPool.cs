namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using SandwichComponents.SpriteSheetAnimation;
#if !WINDOWS_PHONE
    using SandwichComponents;
#else
    using SandwichFramework;
#endif
    using Collision;
    using SandwichComponents.Graphics2D;
    using FloatyStuff;
    using Movement;
    using Scoring;
    using SandwichComponents.Position2D;
    using Sound;

    internal sealed class SlippyPool : PickUp
    {
        private const int HalfHeight = 23;

        private const int HalfWidth = 64;

        private const int InstancesPerPlayer = 10;

        private const float SlippingTime = 1.0f;

        private const float SlippyPoolTime = 10.0f;

        private readonly List<Vector2> acceleration;

        private readonly SpriteSheetAnimationComponent animation;

        private readonly CollisionComponent collision;

        private readonly FloatyStuffComponent floatyStuff;

        private readonly Graphics2DComponent graphics;

        private readonly string icon;

        private readonly MovementComponent movement;

        private readonly List<float> playerAffected;

        private readonly Position2DComponent position;

        private readonly float positionOffset;

        private readonly ScoringComponent scoring;

        private readonly SoundComponent sound;

        private readonly List<float> time;

        private int slippyEffectSound;

        private int slippyPoolIndex;

        private PoolData[] slippyPools;

        private int slippySound;

        internal SlippyPool(
            float positionOffset,
            Position2DComponent position,
            Graphics2DComponent graphics,
            SoundComponent sound,
            SpriteSheetAnimationComponent animation,
            MovementComponent movement,
            ScoringComponent scoring,
            FloatyStuffComponent floatyStuff,
            CollisionComponent collision)
        {
            this.positionOffset = positionOffset;
            this.position = position;
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.movement = movement;
            this.scoring = scoring;
            this.floatyStuff = floatyStuff;
            this.collision = collision;
            this.slippyPools = new PoolData[0];
            this.playerAffected = new List<float>();
            this.acceleration = new List<Vector2>();
            this.time = new List<float>();

            this.DisplayTexture = "Textures/PickUps/Slippy";
            this.icon = "Textures/PickUps/Icons/SlippyIcon";
        }

        public string DisplayTexture { get; private set; }

        public bool IsPoison
        {
            get
            {
                return false;
            }
        }

        public PickUpFlags PickUpFlags
        {
            get
            {
                return PickUpFlags.Update | PickUpFlags.ModifyAcceleration | PickUpFlags.ModifyDirection;
            }
        }

        public void Activate(
            PickUpsData[] data,
            int totalPickUpsData,
            int playerId,
            int pickUpId,
            Vector2 currentPosition,
            float randomNumber,
            int activationData)
        {
            for (int i = 0; i < totalPickUpsData; i++)
            {
                data[i].ActivePickupsTimeRemaining[pickUpId] = SlippyPoolTime;
            }

            this.slippyPools[this.slippyPoolIndex].Bounds = new Rectangle(
                (int)currentPosition.X - HalfWidth, 
                (int)currentPosition.Y - HalfHeight, 
                2 * HalfWidth, 
                2 * HalfHeight);
            this.slippyPools[this.slippyPoolIndex].TimeLeft = SlippyPoolTime;
            this.slippyPools[this.slippyPoolIndex].CreatingPlayer = playerId;
            this.slippyPools[this.slippyPoolIndex].AnimationStarted = false;
            this.slippyPools[this.slippyPoolIndex].AnimationFinished = false;
            this.slippyPools[this.slippyPoolIndex].Active = true;
            this.slippyPools[this.slippyPoolIndex].RandomNumber = randomNumber;
            
            float yPlayerDepth = ((currentPosition.Y * this.positionOffset) + (this.slippyPoolIndex / 100000.0f));

            this.graphics.SetPosition(this.slippyPools[this.slippyPoolIndex].GraphicsId, currentPosition);
            this.graphics.SetVisible(this.slippyPools[this.slippyPoolIndex].GraphicsId, true);
            this.graphics.SetLayerDepth(this.slippyPools[this.slippyPoolIndex].GraphicsId, 0.8f - yPlayerDepth);
            this.animation.SetCurrentFrame(this.slippyPools[this.slippyPoolIndex].AnimationId, 0);
            this.slippyPoolIndex = (this.slippyPoolIndex + 1) % this.slippyPools.Length;
            this.sound.Play(this.slippySound);
        }

        public int ActivationData(PickUpsData[] data, int playerId)
        {
            return 0;
        }
        
        public void Add(PickUpsData[] data, int playerId)
        {
            this.playerAffected.Add(0.0f);
            this.acceleration.Add(Vector2.Zero);
            this.time.Add(0.0f);

            int oldLength = this.slippyPools.Length;
            PoolData[] newSlippyPools = new PoolData[oldLength + InstancesPerPlayer];
            System.Array.Copy(this.slippyPools, newSlippyPools, oldLength);
            this.slippyPools = newSlippyPools;

            for (int i = 0; i < InstancesPerPlayer; i++)
            {
                int graphicsId = this.graphics.Add(
                    "Textures/PickUps/SlippyEffect",
                    Vector2.Zero,
                    0.4f);
                int animationId = this.animation.Add(graphicsId, 1.0f / 30.0f, 128, 2 * HalfHeight);
                this.graphics.SetVisible(graphicsId, false);
                this.slippyPools[oldLength + i] = new PoolData(graphicsId, animationId);
            }

            this.slippySound = this.sound.Add(
                "Audio/Effects/Slippy",
                2);

            this.slippyEffectSound = this.sound.Add(
                "Audio/Effects/SlippyEffect",
                4);
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
        }

        public void Initialise()
        {
            this.slippyPools = new PoolData[0];
            this.playerAffected.Clear();
            this.acceleration.Clear();
            this.time.Clear();
            this.slippyPoolIndex = 0;
        }

        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            if (this.playerAffected[playerId] <= 0.0f)
            {
                for (int i = 0; i < this.slippyPools.Length; i++)
                {
                    if (this.slippyPools[i].Active)
                    {
                        // Need some time for creating player's chompy to get away from own pool, unless it's old
                        if ((this.slippyPools[i].TimeLeft < SlippyPoolTime - 1.0f) ||
                             (this.slippyPools[i].CreatingPlayer != playerId))
                        {
                            Vector2 currentPosition = this.position[data[playerId].PositionId].CurrentPosition;

                            Vector2 currentAcceleration = this.movement[data[playerId].MovementId].Acceleration;

                            if (currentAcceleration != Vector2.Zero &&
                                currentPosition.X > this.slippyPools[i].Bounds.Left &&
                                currentPosition.X < this.slippyPools[i].Bounds.Right &&
                                currentPosition.Y > this.slippyPools[i].Bounds.Top &&
                                currentPosition.Y < this.slippyPools[i].Bounds.Bottom)
                            {
                                if (this.playerAffected[playerId] <= 0.0f)
                                {
                                    this.sound.Play(this.slippyEffectSound);
                                }

                                this.time[playerId] = 0.0f;
                                this.playerAffected[playerId] = SlippingTime;

                                if (currentAcceleration.X == 0.0f)
                                {
                                    currentAcceleration.X = this.slippyPools[i].RandomNumber / 2; // only half on one axis!
                                }
                                else if (currentAcceleration.Y == 0.0f)
                                {
                                    currentAcceleration.Y = this.slippyPools[i].RandomNumber / 2;
                                }

                                this.acceleration[playerId] = currentAcceleration;
                            }
                        }
                    }
                }
            }

            if (this.playerAffected[playerId] > 0.0f)
            {
                Vector2 modifiedAcceleration = this.acceleration[playerId];
                if (this.collision[playerId].CollidedX)
                {
                    modifiedAcceleration.X = -modifiedAcceleration.X;
                }

                if (this.collision[playerId].CollidedY)
                {
                    modifiedAcceleration.Y = -modifiedAcceleration.Y;
                }

                this.acceleration[playerId] = modifiedAcceleration;

                this.movement.SetAcceleration(data[playerId].MovementId, modifiedAcceleration);
            }
        }

        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            if (this.playerAffected[playerId] > 0.0f)
            {
                Vector2 currentAcceleration = this.movement[data[playerId].MovementId].Acceleration;
                Matrix rotation = Matrix.CreateRotationZ(this.time[playerId]);
                Vector2 wigglyAcceleration;
                Vector2.Transform(ref currentAcceleration, ref rotation, out wigglyAcceleration);
                this.movement.SetDirection(data[playerId].MovementId, wigglyAcceleration);
            }
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void PickedUp(
            PickUpsData[] data,
            int totalPickUpsData,
            int playerId,
            int pickUpId)
        {
            data[playerId].StoredPickUp = pickUpId;
            this.floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, this.icon);
            this.scoring.PickedUpPickUp(data[playerId].ScoringId, this.icon);
        }
        
        public void Update(
            PickUpsData[] data, 
            int totalPickUpsData,
            int pickUpId,
            float elapsedTime,
            bool gameFinished)
        {
            bool anyActive = false;

            for (int i = 0; i < this.playerAffected.Count; i++)
            {
                if (data[i].ActivePickupsTimeRemaining[pickUpId] == 0.0f)
                {
                    this.playerAffected[i] = 0.0f;
                }

                if (this.playerAffected[i] > 0.0f)
                {
                    this.time[i] += SlippyPoolTime * elapsedTime;
                    this.playerAffected[i] -= elapsedTime;
                    if (this.playerAffected[i] < 0.0f)
                    {
                        this.playerAffected[i] = 0.0f;
                    }
                }
            }

            for (int i = 0; i < this.slippyPools.Length; i++)
            {
                if (this.slippyPools[i].Active)
                {
                    anyActive = true;
                    if (gameFinished)
                    {
                        this.slippyPools[i].TimeLeft = -1.0f;
                    }
                    else
                    {
                        this.slippyPools[i].TimeLeft -= elapsedTime;
                    }

                    if (this.slippyPools[i].TimeLeft < 0.0f)
                    {
                        this.slippyPools[i].Active = false;
                        this.graphics.SetVisible(this.slippyPools[i].GraphicsId, false);
                    }

                    if (this.slippyPools[i].AnimationFinished)
                    {
                        this.animation.SetCurrentFrame(
                            this.slippyPools[i].AnimationId,
                            this.animation[this.slippyPools[i].AnimationId].NumberOfFrames - 1);
                    }
                    else
                    {
                        SpriteSheetAnimationData animationData = this.animation[this.slippyPools[i].AnimationId];
                        if (animationData.CurrentFrame > this.animation[this.slippyPools[i].AnimationId].NumberOfFrames / 2)
                        {
                            this.slippyPools[i].AnimationStarted = true;
                        }
                        else if (this.slippyPools[i].AnimationStarted)
                        {
                            this.slippyPools[i].AnimationFinished = true;
                            this.animation.SetCurrentFrame(
                                this.slippyPools[i].AnimationId,
                                this.animation[this.slippyPools[i].AnimationId].NumberOfFrames - 1);
                        }
                    }
                }
            }

            for (int j = 0; j < totalPickUpsData; j++)
            {
                data[j].ActivePickupsTimeRemaining[pickUpId] = anyActive ? SlippyPoolTime : 0.0f;
            }
        }
    }
}
