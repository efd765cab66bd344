/*
 * Spawns, collects and times power-up pickups for every player. A random timer, whose range comes
 * from the PickUpSpeed setting, drives spawning. Each spawn draws a type from the pickUps array,
 * takes the next point from a shuffled rotating queue that is at least 100 units from every
 * player, and reuses a slot from a pool of 280 pre-built sprites. Per player,
 * ActivePickupsTimeRemaining holds one timer per type, indexed like pickUps; Update counts these
 * down and deactivates expired types, while the Modify methods call only types whose flags ask for
 * that hook. During a network session, spawns and collections are also written to clients.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.Components.Collision;
using LorlaZa.ChompyChompChomp.Components.ChompyAnimation;
using LorlaZa.ChompyChompChomp.Components.ChompyTarget;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.ControllerVibration;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.ChompyChompChomp.Levels;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.Components.PickUps
{
    internal sealed class PickUpsComponent : Component<PickUpsData>
    {
        /// <summary>
        /// Number of pickup slots that Initialise builds; SpawnPickUps reuses them in round-robin
        /// order.
        /// </summary>
        private const int PickUpPoolSize = 280;
        private const float PickUpSpawnDistance = 100.0f;
        /// <summary>
        /// Compared with Vector2.DistanceSquared results so no square root is needed; 100 squared
        /// is 10000.
        /// </summary>
        private const float PickUpSpawnDistanceSquared = PickUpSpawnDistance * PickUpSpawnDistance;
        private readonly SpriteSheetAnimationComponent animation;
        private readonly ChompyAnimationComponent chompyAnimation;
        private readonly ChompyTargetComponent chompyTarget;
        private readonly Graphics2DComponent graphics;
        /// <summary>
        /// These lists hold indices into pickUps, filled once in the constructor from each type's
        /// flags, so the per-frame hooks skip types that do nothing there.
        /// </summary>
        private readonly List<int> modifyAccelerationPickUps;
        private readonly List<int> modifyDirectionPickUps;
        private readonly List<int> modifyMovementPickUps;
        private readonly PickUpInstance[] pickUpInstances;
        /// <summary>
        /// Level coordinate indices in shuffled order. SpawnPickUps rotates through them, and the
        /// constructor hands the same queue instance to the Teleport type.
        /// </summary>
        private readonly Queue<int> pickUpPoints;
        private readonly string[] pickUpSpotlights;
        private readonly PickUp[] pickUps;
        private readonly Position2DComponent position;
        /// <summary>
        /// Scales a Y coordinate into a layer-depth fraction; the constructor derives it from the
        /// screen height.
        /// </summary>
        private readonly float positionOffset;
        private readonly Random random;
        private readonly ScoringComponent scoring;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly string[] standardSpotlights;
        /// <summary>
        /// Pool slots that are visible and can still be collected; PickUpPickUps removes a slot
        /// when a player reaches it.
        /// </summary>
        private readonly List<int> unpickedUpPickUps;
        private readonly List<int> updatePickUps;
        private float maximumTimeBetweenPickUps;
        private float minimumTimeBetweenPickUps;
        /// <summary>
        /// Next pool slot to hand out; it wraps to 0 after the last slot.
        /// </summary>
        private int pickUpInstanceIndex;
        private int pickupSound;
        /// <summary>
        /// Randomly chosen gap before the next spawn, checked against timeSinceLastPickUp, which
        /// accumulates elapsed time.
        /// </summary>
        private float timeOfNextPickUp;
        private float timeSinceLastPickUp;

        internal PickUpsComponent(ChompyChompChompSettings settings, ScreenBounds screenBounds, Position2DComponent position, Graphics2DComponent graphics,
            SoundComponent sound, SpriteSheetAnimationComponent animation, MovementComponent movement, ChompyAnimationComponent chompyAnimation, ScoringComponent scoring,
            ChompyTargetComponent chompyTarget, FloatyStuffComponent floatyStuff, CollisionComponent collision, ControllerVibrationComponent controllerVibration)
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

            // Example: a screen height of 720 gives 1/5760, so a Y of 720 maps to 0.125, and
            // on-screen Y values stay within one eighth of the depth range.
            this.positionOffset = 1.0f / (8.0f * screenBounds.Height);

            this.modifyMovementPickUps = new List<int>(PickUpPoolSize);
            this.modifyAccelerationPickUps = new List<int>(PickUpPoolSize);
            this.modifyDirectionPickUps = new List<int>(PickUpPoolSize);
            this.updatePickUps = new List<int>(PickUpPoolSize);

            this.unpickedUpPickUps = new List<int>(PickUpPoolSize);
            this.standardSpotlights = new string[] { "Textures/Spotlight/Spotlight", "Textures/Spotlight/SpotlightChange", "Textures/Spotlight/SpotlightEnd" };
            this.pickUpSpotlights = new string[] { "Textures/Spotlight/PickupSpotlight", "Textures/Spotlight/PickupSpotlightChange", "Textures/Spotlight/PickupSpotlightEnd" };

            this.pickUpInstances = new PickUpInstance[PickUpPoolSize];
            // The position of each type in this array is its id. That id indexes
            // ActivePickupsTimeRemaining, is stored in PickUpInstance.PickUpId and is sent as a
            // byte in spawn messages, so reordering the array changes what every id means.
            this.pickUps = new PickUp[] { new Invincibility(sound, chompyAnimation, scoring, floatyStuff),
                new SlippyPool(this.positionOffset, position, graphics, sound, animation, movement, scoring, floatyStuff, collision),
                new SpeedBoost(position, graphics, sound, movement, scoring, floatyStuff, chompyAnimation), new Teleport(position, graphics, sound, animation, scoring, floatyStuff, this.pickUpPoints),
                new StickyPool(this.positionOffset, position, graphics, sound, animation, movement, scoring, floatyStuff), new SlowDown(sound, movement, floatyStuff, chompyAnimation),
                new ScoreMultiplier(scoring), new Dizzy(graphics, sound, animation, movement, floatyStuff, chompyAnimation),
                new GasBomb(this.positionOffset, position, graphics, sound, animation, floatyStuff, scoring, controllerVibration) };

            // Tests each flag bit on its own, so a type with several flags is added to several
            // lists.
            for (int i = 0; i < this.pickUps.Length; i++)
            {
                PickUpFlags pickUpFlags = this.pickUps[i].PickUpFlags;

                if ((pickUpFlags & PickUpFlags.ModifyAcceleration) == PickUpFlags.ModifyAcceleration)
                {
                    this.modifyAccelerationPickUps.Add(i);
                }

                if ((pickUpFlags & PickUpFlags.ModifyDirection) == PickUpFlags.ModifyDirection)
                {
                    this.modifyDirectionPickUps.Add(i);
                }

                if ((pickUpFlags & PickUpFlags.ModifyMovement) == PickUpFlags.ModifyMovement)
                {
                    this.modifyMovementPickUps.Add(i);
                }

                if ((pickUpFlags & PickUpFlags.Update) == PickUpFlags.Update)
                {
                    this.updatePickUps.Add(i);
                }
            }

            // Seeded from the clock's tick count cast to int.
            this.random = new Random((int)DateTime.Now.Ticks);
        }

        public int ActivationData(int playerId)
        {
            // StoredPickUp is used directly as an index, so the player must hold a stored pickup;
            // a value of -1 falls outside the array.
            return this.pickUps[this.Data[playerId].StoredPickUp].ActivationData(this.Data, playerId);
        }

        public override void Initialise()
        {
            base.Initialise();

            foreach (PickUp pickup in this.pickUps)
            {
                pickup.Initialise();
            }

            // None still sets a range so ResetTimer has values to use, but SpawnPickUps never
            // spawns under that setting.
            if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.None)
            {
                this.minimumTimeBetweenPickUps = 1000.0f;
                this.maximumTimeBetweenPickUps = 1500.0f;
            }
            else if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.NotFrantic)
            {
                this.minimumTimeBetweenPickUps = 5.0f;
                this.maximumTimeBetweenPickUps = 10.0f;
            }
            else if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.LessThanFrantic)
            {
                this.minimumTimeBetweenPickUps = 2.0f;
                this.maximumTimeBetweenPickUps = 7.0f;
            }
            else if (this.settings.GameConfiguration.PickUpSpeed == PickUpSpeedSetting.Frantic)
            {
                this.minimumTimeBetweenPickUps = 1.0f;
                this.maximumTimeBetweenPickUps = 2.0f;
            }

            // Resets the pool cursor, the collectible list and the spawn points, which drops any
            // points queued earlier, so AddPickUpPoints must run after Initialise.
            this.pickUpInstanceIndex = 0;
            this.unpickedUpPickUps.Clear();
            this.pickUpPoints.Clear();

            // Each call builds 280 new position, sprite, shadow and animation entries in the other
            // components; all stay hidden until SpawnPickUp shows them.
            for (int i = 0; i < PickUpPoolSize; i++)
            {
                int positionId = this.position.Add(Vector2.Zero);
                int graphicsId = this.graphics.Add("Textures/PickUps/Multipliers/Multiplier0", positionId, 0.4f);
                // Raises the sprite 26 units above its position; the shadow gets no offset.
                this.graphics.SetOffset(graphicsId, new Vector2(0.0f, -26.0f));
                this.graphics.SetVisible(graphicsId, false);
                int shadowGraphicsId = this.graphics.Add("Textures/PickUps/PickupShadow", positionId, 0.4f);
                this.graphics.SetVisible(shadowGraphicsId, false);
                int animationId = this.animation.Add(graphicsId, 0.06666667f, 64, 64);
                this.pickUpInstances[i] = new PickUpInstance(positionId, graphicsId, shadowGraphicsId, animationId);
            }

            // Must come after the speed settings above, because the timer is drawn from the
            // minimum and maximum they set.
            this.ResetTimer();
        }

        internal void ActivateStoredPickUp(int id)
        {
            int storedPickUp = this.Data[id].StoredPickUp;

            // A value of -1 means nothing is stored, and then nothing happens.
            if (storedPickUp >= 0)
            {
                Vector2 currentPosition = this.position[this.Data[id].PositionId].CurrentPosition;
                // The random number and ActivationData are taken while StoredPickUp is still set.
                // RemoveStoredPickUp runs only afterwards, because it clears the value this
                // indexing needs.
                this.pickUps[storedPickUp].Activate(this.Data, base.NumberOfItems, id, storedPickUp, currentPosition, (float)this.random.NextDouble(), this.ActivationData(id));
                this.RemoveStoredPickUp(id);
            }
        }

        /// <summary>
        /// Takes the type, position, random number and activation data from the caller instead of
        /// computing them, so the same activation can be reproduced with identical inputs. Unlike
        /// the other overload, it does not check storedPickUp against -1.
        /// </summary>
        internal void ActivateStoredPickUp(int id, int storedPickUp, Vector2 currentPosition, float randomNumber, int activationData)
        {
            this.pickUps[storedPickUp].Activate(this.Data, base.NumberOfItems, id, storedPickUp, currentPosition, randomNumber, activationData);
            this.RemoveStoredPickUp(id);
        }

        internal int Add(int positionId, int movementId, int chompyAnimationId, int chompyTargetId, int scoringId, int floatyStuffId, int controllerVibrationId, Color playerColour, Vector2 offset)
        {
            // The type count is passed in so the per-player data can hold one entry per type; each
            // type then sets up its own state for the new player.
            int playerId = this.AddComponentData(new PickUpsData(positionId, movementId, chompyAnimationId, chompyTargetId, scoringId, floatyStuffId, controllerVibrationId, playerColour, offset, this.pickUps.Length));

            foreach (PickUp pickup in this.pickUps)
            {
                pickup.Add(this.Data, playerId);
            }

            // This runs again on every Add, and the field keeps the id from the latest call.
            this.pickupSound = this.sound.Add("Audio/Effects/ChompPickup", 4);
            return playerId;
        }

        internal void AddPickUpPoints(int[] newPickUpPoints)
        {
            // Puts the points in random order by repeatedly picking a random remaining index and
            // removing it. The shuffled points are appended after any already queued; an empty
            // array adds nothing.
            List<int> pickUpPointsList = new List<int>(newPickUpPoints);

            while (pickUpPointsList.Count > 0)
            {
                int pickUpPointIndex = this.random.Next(pickUpPointsList.Count);
                this.pickUpPoints.Enqueue(pickUpPointsList[pickUpPointIndex]);
                pickUpPointsList.RemoveAt(pickUpPointIndex);
            }
        }

        /// <summary>
        /// Clears stored and active pickups for every player through RemoveAllPickUps.
        /// </summary>
        internal void GameOver()
        {
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                this.RemoveAllPickUps(i);
            }
        }

        /// <summary>
        /// Calls a type's hook for a player only while that player's timer for the type is above
        /// zero; ModifyDirection and ModifyMovement follow the same pattern.
        /// </summary>
        internal void ModifyAcceleration()
        {
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                foreach (int pickUp in this.modifyAccelerationPickUps)
                {
                    if (this.Data[i].ActivePickupsTimeRemaining[pickUp] > 0.0f)
                    {
                        this.pickUps[pickUp].ModifyAcceleration(this.Data, this.NumberOfItems, i, pickUp);
                    }
                }
            }
        }

        internal void ModifyDirection()
        {
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                foreach (int pickUp in this.modifyDirectionPickUps)
                {
                    if (this.Data[i].ActivePickupsTimeRemaining[pickUp] > 0.0f)
                    {
                        this.pickUps[pickUp].ModifyDirection(this.Data, this.NumberOfItems, i, pickUp);
                    }
                }
            }
        }

        internal void ModifyMovement()
        {
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                foreach (int pickUp in this.modifyMovementPickUps)
                {
                    if (this.Data[i].ActivePickupsTimeRemaining[pickUp] > 0.0f)
                    {
                        this.pickUps[pickUp].ModifyMovement(this.Data, this.NumberOfItems, i, pickUp);
                    }
                }
            }
        }

        internal void PickUpPickUp(int playerId, int pickUpInstanceId)
        {
            // The type recorded when this slot was spawned decides which PickedUp hook runs.
            int pickUpId = this.pickUpInstances[pickUpInstanceId].PickUpId;
            this.pickUps[pickUpId].PickedUp(this.Data, this.NumberOfItems, playerId, pickUpId);

            // Checked after PickedUp, so a type that stores itself during that call already gets
            // the pickup spotlight textures on the player's target.
            if (this.Data[playerId].StoredPickUp >= 0)
            {
                this.graphics.SetTexture(this.chompyTarget[this.Data[playerId].ChompyTargetId].StandardGraphicsId,
                    this.pickUpSpotlights[0]);
                this.graphics.SetTexture(this.chompyTarget[this.Data[playerId].ChompyTargetId].ChangeGraphicsId,
                    this.pickUpSpotlights[1]);
                this.graphics.SetTexture(this.chompyTarget[this.Data[playerId].ChompyTargetId].EndGraphicsId,
                    this.pickUpSpotlights[2]);
            }

            // Hides the sprite and shadow; the slot stays in the pool for a later spawn to reuse.
            this.graphics.SetVisible(this.pickUpInstances[pickUpInstanceId].GraphicsId, false);
            this.graphics.SetVisible(this.pickUpInstances[pickUpInstanceId].ShadowGraphicsId, false);
            this.chompyAnimation.BigChomp(this.Data[playerId].ChompyAnimationId);
            this.sound.Play(this.pickupSound);
        }

        internal void PickUpPickUps()
        {
            // The counter is a byte, so the player id is written into the packet as a single byte.
            for (byte i = 0; i < this.NumberOfItems; i++)
            {
                Vector2 playerPosition = this.position[this.Data[i].PositionId].CurrentPosition;

                for (int j = 0; j < this.unpickedUpPickUps.Count; j++)
                {
                    int pickUpInstance = this.unpickedUpPickUps[j];

                    // 2025 is 45 squared, so a pickup within 45 units of the player's current
                    // position is collected.
                    if (Vector2.DistanceSquared(playerPosition, this.position[this.pickUpInstances[pickUpInstance].PositionId].CurrentPosition) <= 2025.0f)
                    {
                        // Removed from the collectible list before PickUpPickUp runs, so no other
                        // player can collect the same slot.
                        this.unpickedUpPickUps.RemoveAt(j);
                        this.PickUpPickUp(i, pickUpInstance);

                        if (this.settings.NetworkManager.InSession)
                        {
                            // Message tagged 11, followed by the player id as a byte and the slot
                            // id as an int.
                            this.settings.NetworkManager.PacketWriter.Write((byte)11);
                            this.settings.NetworkManager.PacketWriter.Write(i);
                            this.settings.NetworkManager.PacketWriter.Write(pickUpInstance);
                            this.settings.NetworkManager.SendToClients(SendDataOptions.ReliableInOrder);
                        }
                    }
                }
            }
        }

        internal void RemoveAllPickUps(int playerId)
        {
            // Calls ScoringComponent.UsedPickUp through RemoveStoredPickUp even when the player
            // has nothing stored.
            this.RemoveStoredPickUp(playerId);
            PickUpsData[] localData = this.Data;

            for (int i = 0; i < this.Data[playerId].ActivePickupsTimeRemaining.Length; i++)
            {
                // Only types with time left are deactivated, then every timer is set to zero.
                if (localData[playerId].ActivePickupsTimeRemaining[i] > 0.0f)
                {
                    this.pickUps[i].Deactivate(localData, playerId);
                }

                localData[playerId].ActivePickupsTimeRemaining[i] = 0.0f;
            }
        }

        internal void RemoveStoredPickUp(int playerId)
        {
            // Clears the stored type, tells scoring it was used, and restores the standard
            // spotlight textures on the player's target.
            this.Data[playerId].StoredPickUp = -1;
            this.scoring.UsedPickUp(this.Data[playerId].ScoringId);

            // A struct copy, used here only to read the three graphics ids.
            ChompyTargetData chompyTargetData = this.chompyTarget[this.Data[playerId].ChompyTargetId];
            this.graphics.SetTexture(chompyTargetData.StandardGraphicsId, this.standardSpotlights[0]);
            this.graphics.SetTexture(chompyTargetData.ChangeGraphicsId, this.standardSpotlights[1]);
            this.graphics.SetTexture(chompyTargetData.EndGraphicsId, this.standardSpotlights[2]);
        }

        internal void SpawnPickUp(int pickUpType, int coordinateIndex, int pickUpInstanceId)
        {
            Vector2 position = LevelData.LevelCoordinates[coordinateIndex];
            this.position.SetPosition(this.pickUpInstances[pickUpInstanceId].PositionId, position);
            int graphicsId = this.pickUpInstances[pickUpInstanceId].GraphicsId;
            int shadowGraphicsId = this.pickUpInstances[pickUpInstanceId].ShadowGraphicsId;
            // Depth grows with Y, plus a tiny per-slot term so two pickups at the same Y still
            // differ. Example: slot 279 at Y 720 on a 720-high screen gives 0.125 + 0.00279 =
            // 0.12779, so the sprite gets 0.27221 and its shadow 0.37221, which are always 0.1
            // apart.
            float layerDepth = (position.Y * this.positionOffset) + (pickUpInstanceId / 100000.0f);
            // DisplayTexture is read once per spawn; for ScoreMultiplier, each read moves it on to
            // the next texture.
            this.graphics.SetTexture(graphicsId, this.pickUps[pickUpType].DisplayTexture);
            this.graphics.SetVisible(graphicsId, true);
            this.graphics.SetVisible(shadowGraphicsId, true);
            this.graphics.SetLayerDepth(graphicsId, 0.4f - layerDepth);
            this.graphics.SetLayerDepth(shadowGraphicsId, 0.5f - layerDepth);
            // Restarts the slot's animation from the first frame.
            this.animation.SetCurrentFrame(this.pickUpInstances[pickUpInstanceId].AnimationId, 0);
            this.pickUpInstances[pickUpInstanceId].PickUpId = pickUpType;
        }

        internal void SpawnPickUps(float elapsedTime)
        {
            if (this.settings.GameConfiguration.PickUpSpeed != PickUpSpeedSetting.None)
            {
                // Elapsed time carries over between frames, and the while loop can spawn several
                // pickups in one call when a long frame covers more than one gap.
                this.timeSinceLastPickUp += elapsedTime;

                while (this.timeSinceLastPickUp > this.timeOfNextPickUp)
                {
                    // Subtracting the gap instead of zeroing the total keeps the leftover time
                    // toward the next spawn.
                    this.timeSinceLastPickUp -= this.timeOfNextPickUp;
                    bool isPoison;
                    int pickUpType;

                    // Redraws the type until it is allowed; poison types are rejected while the
                    // poison setting is off.
                    do
                    {
                        isPoison = false;
                        pickUpType = this.random.Next(this.pickUps.Length);

                        if (!this.settings.GameConfiguration.PoisonSetting && this.pickUps[pickUpType].IsPoison)
                        {
                            isPoison = true;
                        }
                    }
                    while (isPoison);

                    bool validSpawnPoint;
                    int coordinateIndex;

                    // Moves each point tried to the back of the queue, and tries the next one
                    // while any player is closer than 100 units. The queue must not be empty,
                    // because Dequeue on an empty Queue throws InvalidOperationException.
                    do
                    {
                        validSpawnPoint = false;
                        coordinateIndex = this.pickUpPoints.Dequeue();
                        this.pickUpPoints.Enqueue(coordinateIndex);

                        for (int i = 0; i < this.NumberOfItems; i++)
                        {
                            if (Vector2.DistanceSquared(LevelData.LevelCoordinates[coordinateIndex],
                                this.position[this.Data[i].PositionId].CurrentPosition) < PickUpSpawnDistanceSquared)
                            {
                                validSpawnPoint = true;
                            }
                        }
                    }
                    while (validSpawnPoint);

                    // Takes the cursor slot and advances the cursor modulo 280, so slot 279 is
                    // followed by slot 0.
                    int pickUpInstanceId = this.pickUpInstanceIndex;
                    this.pickUpInstanceIndex = (this.pickUpInstanceIndex + 1) % this.pickUpInstances.Length;
                    this.unpickedUpPickUps.Add(pickUpInstanceId);
                    this.SpawnPickUp(pickUpType, coordinateIndex, pickUpInstanceId);

                    if (this.settings.NetworkManager.InSession)
                    {
                        // Message tagged 13, then the type as a byte, and the coordinate index and
                        // slot id as shorts; slot ids below 280 fit in a short.
                        this.settings.NetworkManager.PacketWriter.Write((byte)13);
                        this.settings.NetworkManager.PacketWriter.Write((byte)pickUpType);
                        this.settings.NetworkManager.PacketWriter.Write((short)coordinateIndex);
                        this.settings.NetworkManager.PacketWriter.Write((short)pickUpInstanceId);
                        this.settings.NetworkManager.SendToClients(SendDataOptions.ReliableInOrder);
                    }

                    // Draws a fresh gap for the next spawn.
                    this.ResetTimer();
                }
            }
        }

        internal void Update(float elapsedTime, bool gameFinished)
        {
            PickUpsData[] localData = this.Data;
            int numberOfItems = this.NumberOfItems;

            for (int i = 0; i < numberOfItems; i++)
            {
                // Entry j is player i's remaining time for the type at pickUps[j]; only running
                // timers count down.
                for (int j = 0; j < localData[i].ActivePickupsTimeRemaining.Length; j++)
                {
                    if (localData[i].ActivePickupsTimeRemaining[j] > 0.0f)
                    {
                        localData[i].ActivePickupsTimeRemaining[j] -= elapsedTime;

                        // A value that drops below zero is set to 0, and the type's Deactivate
                        // hook runs once for that player.
                        if (localData[i].ActivePickupsTimeRemaining[j] < 0.0f)
                        {
                            localData[i].ActivePickupsTimeRemaining[j] = 0.0f;
                            this.pickUps[j].Deactivate(localData, i);
                        }
                    }
                }
            }

            // Each type with the Update flag gets one call per frame with all players' data, after
            // the timers have been advanced.
            foreach (int pickup in this.updatePickUps)
            {
                this.pickUps[pickup].Update(localData, numberOfItems, pickup, elapsedTime, gameFinished);
            }
        }

        private void ResetTimer()
        {
            // Uniform in the range from minimum up to, but not including, maximum. Example: with
            // Frantic (1 to 2) and NextDouble returning 0.25, the gap is 0.25 * 1 + 1 = 1.25.
            this.timeOfNextPickUp = ((float)this.random.NextDouble() * (this.maximumTimeBetweenPickUps - this.minimumTimeBetweenPickUps)) + this.minimumTimeBetweenPickUps;
        }
    }
}
