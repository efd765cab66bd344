/*
 * Runs the pick-up game flow. A pool of 280 map items is spawned on a timer at shuffled level
 * points away from every player and collected when a player comes within chomping range. A
 * collected pick-up is stored per player, later activated, then counted down and deactivated. Each
 * kind is a PickUp object in a fixed array whose index is also its type id in player data and
 * packets, and flag lists built once let the Modify and Update passes visit only the kinds that
 * need them. In a network session, spawns and collections are sent to clients as reliable ordered
 * packets.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps
{
    #region

    using System;
    using System.Collections.Generic;
    using Levels;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Net;
    using OldComponents.Chompy;
    using OldComponents.ChompyAnimation;
    using OldComponents.ChompyTarget;
    using OldComponents.Collision;
    using OldComponents.ControllerVibration;
    using OldComponents.FloatyStuff;
    using OldComponents.Movement;
    using OldComponents.PickUps.PickUpTypes;
    using OldComponents.Scoring;
    using Framework;
    using Settings;
    using Settings.Configuration;
    using LorlaZa.SandwichComponents;
    using LorlaZa.SandwichComponents.Graphics2D;
    using LorlaZa.SandwichComponents.Position2D;
    using LorlaZa.SandwichComponents.Sound;
    using LorlaZa.SandwichComponents.SpriteSheetAnimation;
    using LorlaZa.SandwichFramework;

    #endregion

    internal sealed class PickUpsComponent : Component<PickUpsData>
    {
        #region Fields

        /// <summary>
        /// Number of map pick-up instances; spawning uses them round-robin, so the 281st spawn
        /// reuses instance 0.
        /// </summary>
        private const int PickUpPoolSize = 280;
        private const float PickUpSpawnDistance = 100F;
        /// <summary>
        /// Square of PickUpSpawnDistance (100 × 100), compared with squared distances in
        /// SpawnPickUps.
        /// </summary>
        private const float PickUpSpawnDistanceSquared = 10000F;
        /// <summary>
        /// Kinds that may spawn, rebuilt from the configuration in Initialise.
        /// </summary>
        private readonly List<int> activePickUps;
        private readonly SpriteSheetAnimationComponent animation;
        private readonly ChompyAnimationComponent chompyAnimation;
        private readonly ChompyTargetComponent chompyTarget;
        private readonly Graphics2DComponent graphics;
        private readonly List<int> modifyAccelerationPickUps;
        private readonly List<int> modifyDirectionPickUps;
        private readonly List<int> modifyMovementPickUps;
        /// <summary>
        /// Pool of map pick-ups; each entry keeps its position, sprite, shadow and animation ids
        /// plus the kind it currently shows.
        /// </summary>
        private readonly PickUpInstance[] pickUpInstances;
        /// <summary>
        /// Indices into LevelData.LevelCoordinates, rotated by SpawnPickUps and shared with the
        /// Teleport pick-up.
        /// </summary>
        private readonly Queue<int> pickUpPoints;
        private readonly string[] pickUpSpotlights;
        private readonly PickUp[] pickUps;
        private readonly Position2DComponent position;
        /// <summary>
        /// Layer-depth step per pixel, 1 / (8 × screen height); a height of 720 gives 1/5760, so
        /// the full screen height spans 0.125 of depth.
        /// </summary>
        private readonly float positionOffset;
        private readonly Random random;
        private readonly ScoringComponent scoring;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly string[] standardSpotlights;
        /// <summary>
        /// Instance ids currently shown on the map and not yet collected.
        /// </summary>
        private readonly List<int> unpickedUpPickUps;
        private readonly List<int> updatePickUps;
        private float maximumTimeBetweenPickUps;
        private float minimumTimeBetweenPickUps;
        /// <summary>
        /// Counter handed out as entity ids on local activation; reset by Initialise.
        /// </summary>
        private short newEntityId;
        private int pickUpInstanceIndex;
        private int pickupSound;
        /// <summary>
        /// timeSinceLastPickUp accumulates frame time until it passes this value, the random gap
        /// drawn by ResetTimer.
        /// </summary>
        private float timeOfNextPickUp;
        private float timeSinceLastPickUp;

        #endregion

        #region Constructors and Destructors

        internal PickUpsComponent(
            ChompyChompChompSettings settings,
            ScreenBounds screenBounds,
            Position2DComponent position,
            Graphics2DComponent graphics,
            SoundComponent sound,
            SpriteSheetAnimationComponent animation,
            MovementComponent movement,
            ChompyAnimationComponent chompyAnimation,
            ScoringComponent scoring,
            ChompyTargetComponent chompyTarget,
            FloatyStuffComponent floatyStuff,
            CollisionComponent collision,
            ControllerVibrationComponent controllerVibration)
        {
            this.settings = settings;
            this.position = position;
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.chompyAnimation = chompyAnimation;
            this.scoring = scoring;
            this.chompyTarget = chompyTarget;

            this.pickUpPoints = new Queue<int>();
            this.positionOffset = 1F / (8F * screenBounds.Height);
            this.modifyMovementPickUps = new List<int>(PickUpPoolSize);
            this.modifyAccelerationPickUps = new List<int>(PickUpPoolSize);
            this.modifyDirectionPickUps = new List<int>(PickUpPoolSize);
            this.updatePickUps = new List<int>(PickUpPoolSize);
            this.unpickedUpPickUps = new List<int>(PickUpPoolSize);
            this.standardSpotlights = new[]
                {
                    "Textures/Spotlight/Spotlight", "Textures/Spotlight/SpotlightChange",
                    "Textures/Spotlight/SpotlightEnd"
                };
            this.pickUpSpotlights = new[]
                {
                    "Textures/Spotlight/PickupSpotlight", "Textures/Spotlight/PickupSpotlightChange",
                    "Textures/Spotlight/PickupSpotlightEnd"
                };

            this.pickUpInstances = new PickUpInstance[PickUpPoolSize];

            // Order matters here. Index 0 must stay Invincibility for PlayerSpawnInvincible, and
            // index 6 must stay Bubble for the casts in ActivateStoredPickUp and InBubble. The
            // index is also the type id stored in player data and sent over the network.
            this.pickUps = new PickUp[]
                {
                    new Invincibility(sound, chompyAnimation, scoring, floatyStuff),
                    new SpeedBoost(position, graphics, sound, movement, scoring, floatyStuff, chompyAnimation),
                    new Teleport(position, graphics, sound, animation, scoring, floatyStuff, this.pickUpPoints),
                    new StickyPool(
                        this.positionOffset, position, graphics, sound, animation, movement, scoring, floatyStuff),
                    new SlippyPool(
                        this.positionOffset, 
                        position, 
                        graphics, 
                        sound, 
                        animation, 
                        movement, 
                        scoring, 
                        floatyStuff, 
                        collision), 
                    new GasBomb(
                        this.positionOffset, 
                        position, 
                        graphics, 
                        sound, 
                        animation, 
                        floatyStuff, 
                        scoring, 
                        controllerVibration), 
                    new Bubble(
                        settings, 
                        this.positionOffset, 
                        position, 
                        graphics, 
                        sound, 
                        movement, 
                        collision, 
                        animation, 
                        floatyStuff, 
                        scoring, 
                        chompyAnimation), new ScoreMultiplier(scoring), new SlowDown(sound, movement, floatyStuff, chompyAnimation), 
                    new Dizzy(graphics, sound, animation, movement, floatyStuff, chompyAnimation)
                };
            this.activePickUps = new List<int>(this.pickUps.Length);
            // Sorts kinds into per-pass lists by their flags. A kind with several flags appears in
            // several lists, and one with none is only counted down and deactivated.
            for (int i = 0; i < this.pickUps.Length; i++)
            {
                PickUpFlags flags = this.pickUps[i].PickUpFlags;
                if ((flags & PickUpFlags.ModifyAcceleration) == PickUpFlags.ModifyAcceleration)
                {
                    this.modifyAccelerationPickUps.Add(i);
                }

                if ((flags & PickUpFlags.ModifyDirection) == PickUpFlags.ModifyDirection)
                {
                    this.modifyDirectionPickUps.Add(i);
                }

                if ((flags & PickUpFlags.ModifyMovement) == PickUpFlags.ModifyMovement)
                {
                    this.modifyMovementPickUps.Add(i);
                }

                if ((flags & PickUpFlags.Update) == PickUpFlags.Update)
                {
                    this.updatePickUps.Add(i);
                }
            }

            // Seeded from the clock, so spawn order differs between runs.
            this.random = new Random((int)DateTime.Now.Ticks);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Asks the player's stored kind for its activation value. This is only valid while a
        /// pick-up is stored, because StoredPickUp is -1 otherwise and would index outside the
        /// array.
        /// </summary>
        internal uint ActivationData(int playerId)
        {
            return this.pickUps[this.Data[playerId].StoredPickUp].ActivationData(this.Data, playerId);
        }

        internal override void Initialise()
        {
            base.Initialise();

            this.newEntityId = 0;

            foreach (PickUp pickUp in this.pickUps)
            {
                pickUp.Initialise();
            }

            // Sets the random gap between spawns, in the units of elapsedTime. Off gets 1500 for
            // both bounds, but SpawnPickUps skips spawning entirely when Off.
            if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.Off)
            {
                minimumTimeBetweenPickUps = 1500F;
                maximumTimeBetweenPickUps = 1500F;
            }
            else if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.NotFrantic)
            {
                minimumTimeBetweenPickUps = 5F;
                maximumTimeBetweenPickUps = 10F;
            }
            else if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.LessThanFrantic)
            {
                minimumTimeBetweenPickUps = 2F;
                maximumTimeBetweenPickUps = 5F;
            }
            else if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.Frantic)
            {
                minimumTimeBetweenPickUps = 1F;
                maximumTimeBetweenPickUps = 2F;
            }

            this.pickUpInstanceIndex = 0;
            this.unpickedUpPickUps.Clear();

            this.pickUpPoints.Clear();

            // Builds the whole instance pool up front in the position, graphics and animation
            // components: a hidden sprite raised 26 pixels above its position and a hidden shadow
            // at the same point.
            for (int i = 0; i < PickUpPoolSize; i++)
            {
                int positionId = this.position.Add(Vector2.Zero);
                int graphicsId = this.graphics.Add("Textures/PickUps/Multipliers/Multiplier0", positionId, 0.4F);
                this.graphics.SetOffset(graphicsId, new Vector2(0F, -26F));
                this.graphics.SetVisible(graphicsId, false);

                int shadowGraphicsId = this.graphics.Add("Textures/PickUps/PickupShadow", positionId, 0.4F);
                this.graphics.SetVisible(shadowGraphicsId, false);

                int animationId = this.animation.Add(graphicsId, 1F / 15F, 64, 64);

                this.pickUpInstances[i] = new PickUpInstance(positionId, graphicsId, shadowGraphicsId, animationId);
            }

            this.activePickUps.Clear();
            for (int i = 0; i < this.pickUps.Length; i++)
            {
                // A kind is enabled by its own configuration flag, or by the last flag if it lies
                // beyond the configured array; with 8 flags and 10 kinds, kinds 8 and 9 follow
                // flag 7.
                if ((i >= this.settings.GameConfiguration.PickUps.Length
                     && this.settings.GameConfiguration.PickUps[this.settings.GameConfiguration.PickUps.Length - 1])
                    || (i < this.settings.GameConfiguration.PickUps.Length
                        && this.settings.GameConfiguration.PickUps[i]))
                {
                    this.activePickUps.Add(i);
                }
            }

            // Draws the first spawn gap only after the bounds above are set.
            this.ResetTimer();
        }

        internal void PlayerSpawnInvincible(int playerId)
        {
            // Activates kind 0 for the player at no position, with activation data 1 and entity id
            // -1, and leaves the stored pick-up untouched.
            this.pickUps[0].Activate(this.Data, this.NumberOfItems, playerId, 0, Vector2.Zero, 0F, 1, -1);
        }

        #endregion

        #region Methods

        internal void ActivateStoredPickUp(int id)
        {
            int storedPickUp = this.Data[id].StoredPickUp;
            // Nothing happens when no pick-up is stored (-1) or the player is inside a bubble.
            if (storedPickUp >= 0 && !((Bubble)this.pickUps[6]).PlayerInBubble(id))
            {
                Vector2 position = this.position[this.Data[id].PositionId].CurrentPosition;
                // newEntityId++ passes the current value and then advances it, so successive
                // activations get 0, 1, 2 and so on until Initialise.
                this.pickUps[storedPickUp].Activate(
                    this.Data, 
                    this.NumberOfItems, 
                    id, 
                    storedPickUp, 
                    position, 
                    (float)this.random.NextDouble(), 
                    this.ActivationData(id), 
                    this.newEntityId++);

                // Clearing the slot also reports the use to scoring and restores the standard
                // spotlight textures.
                this.RemoveStoredPickUp(id);
            }
        }

        internal void ActivateStoredPickUp(
            int id, 
            short entityId, 
            int storedPickUp, 
            Vector2 currentPosition, 
            float randomNumber, 
            uint activationData)
        {
            // Unlike the first overload, this one has no bubble or empty-slot check and does not
            // advance newEntityId; the caller supplies the kind, position, random value and entity
            // id.
            this.pickUps[storedPickUp].Activate(
                this.Data, this.NumberOfItems, id, storedPickUp, currentPosition, randomNumber, activationData, entityId);

            this.RemoveStoredPickUp(id);
        }

        internal int Add(
            int positionId, 
            int movementId, 
            int chompyAnimationId, 
            int chompyTargetId, 
            int scoringId, 
            int floatyStuffId, 
            int collisionId, 
            int controllerVibrationId, 
            Color playerColour, 
            Vector2 offset)
        {
            int dataId = this.AddComponentData(
                new PickUpsData(
                    positionId, 
                    movementId, 
                    chompyAnimationId, 
                    chompyTargetId, 
                    scoringId, 
                    floatyStuffId, 
                    collisionId, 
                    controllerVibrationId, 
                    playerColour, 
                    offset, 
                    this.pickUps.Length));

            // Every kind gets a chance to set up its own per-player state for the new data id.
            foreach (PickUp pickUp in this.pickUps)
            {
                pickUp.Add(this.Data, dataId);
            }

            this.pickupSound = this.sound.Add("Audio/Effects/ChompPickup", 4);

            return dataId;
        }

        internal void AddPickUpPoints(int[] newPickUpPoints)
        {
            // Copies the points and moves them into the queue in random order, one random pick at
            // a time, after any points already queued; [3, 7, 9] might enqueue 7, 3, 9.
            List<int> tempPickUpPoints = new List<int>(newPickUpPoints);

            while (tempPickUpPoints.Count > 0)
            {
                int index = this.random.Next(tempPickUpPoints.Count);
                this.pickUpPoints.Enqueue(tempPickUpPoints[index]);
                tempPickUpPoints.RemoveAt(index);
            }
        }

        /// <summary>
        /// Strips stored and active pick-ups from every player.
        /// </summary>
        internal void GameOver()
        {
            for (int playerId = 0; playerId < this.NumberOfItems; playerId++)
            {
                this.RemoveAllPickUps(playerId);
            }
        }

        /// <summary>
        /// Forwards to the Bubble at index 6, passing that index as the kind id.
        /// </summary>
        internal void InBubble(int playerId, short entityId)
        {
            ((Bubble)this.pickUps[6]).PlayerAffectedByBubble(this.Data, this.NumberOfItems, playerId, 6, entityId);
        }

        /// <summary>
        /// ModifyAcceleration, ModifyDirection and ModifyMovement each visit every player. They
        /// call only the kinds in the matching flag list whose time remaining for that player is
        /// above zero.
        /// </summary>
        internal void ModifyAcceleration()
        {
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                foreach (int index in this.modifyAccelerationPickUps)
                {
                    if (this.Data[i].ActivePickupsTimeRemaining[index] > 0F)
                    {
                        this.pickUps[index].ModifyAcceleration(this.Data, this.NumberOfItems, i, index);
                    }
                }
            }
        }

        internal void ModifyDirection()
        {
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                foreach (int index in this.modifyDirectionPickUps)
                {
                    if (this.Data[i].ActivePickupsTimeRemaining[index] > 0F)
                    {
                        this.pickUps[index].ModifyDirection(this.Data, this.NumberOfItems, i, index);
                    }
                }
            }
        }

        internal void ModifyMovement()
        {
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                foreach (int index in this.modifyMovementPickUps)
                {
                    if (this.Data[i].ActivePickupsTimeRemaining[index] > 0F)
                    {
                        this.pickUps[index].ModifyMovement(this.Data, this.NumberOfItems, i, index);
                    }
                }
            }
        }

        internal void PickUpPickUp(int playerId, int pickUpInstanceId)
        {
            // PickedUp lets the kind update the player's data, including the stored slot. If a
            // pick-up is now stored, the player's three spotlight sprites switch to the pick-up
            // textures.
            int pickUpId = this.pickUpInstances[pickUpInstanceId].PickUpId;
            this.pickUps[pickUpId].PickedUp(this.Data, this.NumberOfItems, playerId, pickUpId);

            if (this.Data[playerId].StoredPickUp >= 0)
            {
                this.graphics.SetTexture(
                    this.chompyTarget[this.Data[playerId].ChompyTargetId].StandardGraphicsId, this.pickUpSpotlights[0]);
                this.graphics.SetTexture(
                    this.chompyTarget[this.Data[playerId].ChompyTargetId].ChangeGraphicsId, this.pickUpSpotlights[1]);
                this.graphics.SetTexture(
                    this.chompyTarget[this.Data[playerId].ChompyTargetId].EndGraphicsId, this.pickUpSpotlights[2]);
            }

            // Hides the instance but does not remove it from unpickedUpPickUps; PickUpPickUps does
            // that before calling here.
            this.graphics.SetVisible(this.pickUpInstances[pickUpInstanceId].GraphicsId, false);
            this.graphics.SetVisible(this.pickUpInstances[pickUpInstanceId].ShadowGraphicsId, false);

            this.chompyAnimation.BigChomp(this.Data[playerId].ChompyAnimationId);
            this.sound.Play(this.pickupSound);
        }

        internal void PickUpPickUps()
        {
            for (byte playerId = 0; playerId < this.NumberOfItems; playerId++)
            {
                Vector2 currentPosition = this.position[this.Data[playerId].PositionId].CurrentPosition;
                for (int i = 0; i < this.unpickedUpPickUps.Count; i++)
                {
                    int pickUpInstanceId = this.unpickedUpPickUps[i];
                    if (Vector2.DistanceSquared(
                        currentPosition, this.position[this.pickUpInstances[pickUpInstanceId].PositionId].CurrentPosition)
                        <= MultiplayerChompy.PickUpChompDistanceSquared)
                    {
                        // The instance is removed from the unpicked list before handling, so no
                        // later player in this pass can collect it.
                        this.unpickedUpPickUps.RemoveAt(i);
                        this.PickUpPickUp(playerId, pickUpInstanceId);

                        if (this.settings.NetworkManager.InSession)
                        {
                            // Packet layout: type, player id as a byte, instance id as an int.
                            this.settings.NetworkManager.PacketWriter.Write(PacketType.PickUpPickUp);
                            this.settings.NetworkManager.PacketWriter.Write(playerId);
                            this.settings.NetworkManager.PacketWriter.Write(pickUpInstanceId);
                            this.settings.NetworkManager.SendToClients(SendDataOptions.ReliableInOrder);
                        }
                    }
                }
            }
        }

        internal void RemoveAllPickUps(int playerId)
        {
            // Clears the stored pick-up first, then deactivates only the kinds still running and
            // zeroes every timer.
            this.RemoveStoredPickUp(playerId);

            PickUpsData[] data = this.Data;
            for (int i = 0; i < this.Data[playerId].ActivePickupsTimeRemaining.Length; i++)
            {
                if (data[playerId].ActivePickupsTimeRemaining[i] > 0F)
                {
                    this.pickUps[i].Deactivate(data, playerId);
                }

                data[playerId].ActivePickupsTimeRemaining[i] = 0F;
            }
        }

        internal void RemoveStoredPickUp(int playerId)
        {
            this.Data[playerId].StoredPickUp = -1;
            this.scoring.UsedPickUp(this.Data[playerId].ScoringId);

            // Restores the player's three spotlight sprites to the standard textures, undoing the
            // swap made in PickUpPickUp.
            ChompyTargetData targetData = this.chompyTarget[this.Data[playerId].ChompyTargetId];
            this.graphics.SetTexture(targetData.StandardGraphicsId, this.standardSpotlights[0]);
            this.graphics.SetTexture(targetData.ChangeGraphicsId, this.standardSpotlights[1]);
            this.graphics.SetTexture(targetData.EndGraphicsId, this.standardSpotlights[2]);
        }

        internal void SpawnPickUp(int pickUpType, int coordinateIndex, int pickUpInstanceId)
        {
            Vector2 positionData = LevelData.LevelCoordinates[coordinateIndex];
            this.position.SetPosition(this.pickUpInstances[pickUpInstanceId].PositionId, positionData);
            int graphicsId = this.pickUpInstances[pickUpInstanceId].GraphicsId;
            int shadowGraphicsId = this.pickUpInstances[pickUpInstanceId].ShadowGraphicsId;
            // Layer depth falls as Y grows, and a tiny per-instance term keeps overlapping
            // pick-ups apart. Height 720, Y 360 and instance 5 give 0.0625 + 0.00005, so the
            // sprite gets 0.33745 and its shadow, always 0.1 deeper, gets 0.43745.
            float layerDepth = (positionData.Y * this.positionOffset) + (pickUpInstanceId / 100000F);
            this.graphics.SetTexture(graphicsId, this.pickUps[pickUpType].DisplayTexture);
            this.graphics.SetVisible(graphicsId, true);
            this.graphics.SetVisible(shadowGraphicsId, true);
            this.graphics.SetLayerDepth(graphicsId, 0.4F - layerDepth);
            this.graphics.SetLayerDepth(shadowGraphicsId, 0.5F - layerDepth);
            // Restarts the animation at frame 0 and records the kind, which PickUpPickUp later
            // reads from the instance.
            this.animation.SetCurrentFrame(this.pickUpInstances[pickUpInstanceId].AnimationId, 0);
            this.pickUpInstances[pickUpInstanceId].PickUpId = pickUpType;
        }

        internal void SpawnPickUps(float elapsedTime)
        {
            if (this.settings.GameConfiguration.PickUpSpeed != PickUpSpeedSetting.Off)
            {
                this.timeSinceLastPickUp += elapsedTime;
                // A loop rather than an if, so a long frame that spans several gaps spawns several
                // pick-ups, each with a fresh gap from ResetTimer.
                while (this.timeSinceLastPickUp > this.timeOfNextPickUp)
                {
                    this.timeSinceLastPickUp -= this.timeOfNextPickUp;
                    // The kind is chosen uniformly from the enabled kinds.
                    int pickUpType = this.activePickUps[this.random.Next(this.activePickUps.Count)];

                    bool checking;
                    int pickUpPoint;
                    // Rotates the queue until the front point is at least PickUpSpawnDistance from
                    // every player. The chosen point goes to the back, so points cycle in their
                    // shuffled order.
                    do
                    {
                        checking = false;
                        pickUpPoint = this.pickUpPoints.Dequeue();
                        this.pickUpPoints.Enqueue(pickUpPoint);

                        for (int i = 0; i < this.NumberOfItems; i++)
                        {
                            if (Vector2.DistanceSquared(
                                LevelData.LevelCoordinates[pickUpPoint], 
                                this.position[this.Data[i].PositionId].CurrentPosition) < PickUpSpawnDistanceSquared)
                            {
                                checking = true;
                            }
                        }
                    }
                    while (checking);

                    // Takes the next pool slot and wraps after the last, so 279 is followed by 0.
                    int pickUpInstanceId = this.pickUpInstanceIndex;
                    this.pickUpInstanceIndex = (this.pickUpInstanceIndex + 1) % this.pickUpInstances.Length;
                    this.unpickedUpPickUps.Add(pickUpInstanceId);

                    this.SpawnPickUp(pickUpType, pickUpPoint, pickUpInstanceId);
                    if (this.settings.NetworkManager.InSession)
                    {
                        // Packet layout: type, kind as a byte, point index and instance id as
                        // shorts.
                        this.settings.NetworkManager.PacketWriter.Write(PacketType.SpawnPickUp);
                        this.settings.NetworkManager.PacketWriter.Write((byte)pickUpType);
                        this.settings.NetworkManager.PacketWriter.Write((short)pickUpPoint);
                        this.settings.NetworkManager.PacketWriter.Write((short)pickUpInstanceId);
                        this.settings.NetworkManager.SendToClients(SendDataOptions.ReliableInOrder);
                    }

                    this.ResetTimer();
                }
            }
        }

        internal void Update(float elapsedTime, bool gameFinished)
        {
            PickUpsData[] data = this.Data;
            int numberOfItems = this.NumberOfItems;
            for (int i = 0; i < numberOfItems; i++)
            {
                // Counts down each running timer. On the frame a timer drops below zero it is
                // clamped to 0 and that kind's Deactivate runs once.
                for (int j = 0; j < data[i].ActivePickupsTimeRemaining.Length; j++)
                {
                    if (data[i].ActivePickupsTimeRemaining[j] > 0F)
                    {
                        data[i].ActivePickupsTimeRemaining[j] -= elapsedTime;
                        if (data[i].ActivePickupsTimeRemaining[j] < 0F)
                        {
                            data[i].ActivePickupsTimeRemaining[j] = 0F;
                            this.pickUps[j].Deactivate(data, i);
                        }
                    }
                }
            }

            // Kinds flagged Update then run once per frame for all players together.
            foreach (int pickUpId in this.updatePickUps)
            {
                this.pickUps[pickUpId].Update(data, numberOfItems, pickUpId, elapsedTime, gameFinished);
            }
        }

        #endregion

        #region Helper Methods

        private void ResetTimer()
        {
            // Draws a gap uniformly between the bounds: NotFrantic (5 to 10) with NextDouble 0.4
            // gives 0.4 × 5 + 5 = 7.
            this.timeOfNextPickUp = ((float)this.random.NextDouble() * (this.maximumTimeBetweenPickUps - this.minimumTimeBetweenPickUps)) + this.minimumTimeBetweenPickUps;
        }

        #endregion
    }
}
