/*
 * Implements the teleport pickup. Collecting it stores it and shows its icon, and activating it
 * moves the player to a distant level coordinate behind a short effect. ActivationData picks the
 * destination by rotating the shared queue of pickup points. Activate shows two effect sprites and
 * starts a 0.5-second timer, and ModifyDirection swaps the player with the destination marker once
 * half that time has gone. The per-player lists are indexed by player id, so Add must run once per
 * player, in player order, after Initialise clears them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.ChompyChompChomp.Levels;

namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
    sealed class Teleport
        : PickUp
    {
        /// <summary>
        /// This is 150 squared, so destinations closer than 150 units to the player are skipped.
        /// </summary>
        const float MinimumTeleportDistanceSquared = 22500.0f;
        /// <summary>
        /// Seconds the pickup stays active; the swap happens once less than half of this remains.
        /// </summary>
        const float TeleportTime = 0.5f;

        readonly SpriteSheetAnimationComponent animation;
        readonly FloatyStuffComponent floatyStuff;
        readonly Graphics2DComponent graphics;
        readonly string icon;
        readonly Queue<int> pickUpPoints;
        readonly Position2DComponent position;
        readonly ScoringComponent scoring;
        readonly SoundComponent sound;
        /// <summary>
        /// Per-player flag that limits the swap in ModifyDirection to once per activation.
        /// </summary>
        readonly List<bool> swapped;
        /// <summary>
        /// teleportOne entries are free-standing effects placed at the destination; teleportTwo
        /// entries follow the player's position.
        /// </summary>
        readonly List<int> teleportOne;
        readonly List<int> teleportOneAnimation;
        readonly List<int> teleportTwo;
        readonly List<int> teleportTwoAnimation;

        int teleportSound;


        internal Teleport(Position2DComponent position, Graphics2DComponent graphics, SoundComponent sound,
                          SpriteSheetAnimationComponent animation, ScoringComponent scoring, FloatyStuffComponent floatyStuff,
                          Queue<int> pickUpPoints)
        {
            this.position = position;
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.scoring = scoring;
            this.floatyStuff = floatyStuff;
            this.pickUpPoints = pickUpPoints;

            this.teleportOne = new List<int>();
            this.teleportTwo = new List<int>();

            this.teleportOneAnimation = new List<int>();
            this.teleportTwoAnimation = new List<int>();

            this.DisplayTexture = "Textures/PickUps/Teleport";
            this.icon = "Textures/PickUps/Icons/TeleportIcon";

            this.swapped = new List<bool>();
        }

        public string DisplayTexture { get; private set; }
        public bool IsPoison { get { return false; } }
        /// <summary>
        /// Only ModifyDirection does any work; the acceleration and movement hooks are empty.
        /// </summary>
        public PickUpFlags PickUpFlags { get { return PickUpFlags.ModifyMovement | PickUpFlags.ModifyDirection | PickUpFlags.ModifyAcceleration; } }

        /// <summary>
        /// activationData is a level coordinate index, as returned by ActivationData.
        /// </summary>
        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, 
                             int activationData)
        {
            this.graphics.SetVisible(this.teleportOne[playerId], true);
            this.graphics.SetVisible(this.teleportTwo[playerId], true);

            // Only the destination effect is moved, because the other effect is already tied to
            // the player's position.
            this.graphics.SetPosition(this.teleportOne[playerId], LevelData.LevelCoordinates[activationData]);

            this.animation.SetCurrentFrame(this.teleportOneAnimation[playerId], 0);
            this.animation.SetCurrentFrame(this.teleportTwoAnimation[playerId], 0);

            // Starts the countdown that ModifyDirection compares against.
            data[playerId].ActivePickupsTimeRemaining[pickUpId] = TeleportTime;

            this.swapped[playerId] = false;

            this.sound.Play(this.teleportSound);
        }

        /// <summary>
        /// Each look moves the front of the queue to the back, so the queue keeps all its points
        /// and later calls continue from where this call stopped.
        /// </summary>
        public int ActivationData(PickUpsData[] data, int playerId)
        {
            var position = this.position[data[playerId].PositionId].CurrentPosition;

            var pickUp = this.pickUpPoints.Dequeue();
            this.pickUpPoints.Enqueue(pickUp);

            // Example: for a player at (0, 0), a point at (100, 100) has a squared distance of
            // 20000 and is skipped, but (150, 0), at exactly 22500, is accepted.
            while (Vector2.DistanceSquared(position, LevelData.LevelCoordinates[pickUp]) < MinimumTeleportDistanceSquared)
            {
                pickUp = this.pickUpPoints.Dequeue();
                this.pickUpPoints.Enqueue(pickUp);
            }

            return pickUp;
        }

        public void Add(PickUpsData[] data, int playerId)
        {
            // The names cross over: graphicsTwo, at a fixed position, goes into teleportOne, and
            // graphicsOne, attached to the player's position id, goes into teleportTwo. Each is
            // paired with the animation built on it.
            var graphicsTwo = this.graphics.Add("Textures/PickUps/TeleportEffect", Vector2.Zero, 0.0f);
            var graphicsOne = this.graphics.Add("Textures/PickUps/TeleportEffect", data[playerId].PositionId, 0.0f);

            var animationOne = this.animation.Add(graphicsTwo, 1.0f / 30.0f, 192, 192);
            var animationTwo = this.animation.Add(graphicsOne, 1.0f / 30.0f, 192, 192);

            this.graphics.SetOffset(graphicsTwo, data[playerId].Offset);
            this.graphics.SetOffset(graphicsOne, data[playerId].Offset);

            // Both effects stay hidden until Activate shows them.
            this.graphics.SetVisible(graphicsTwo, false);
            this.graphics.SetVisible(graphicsOne, false);

            this.teleportOneAnimation.Add(animationOne);
            this.teleportTwoAnimation.Add(animationTwo);

            this.teleportOne.Add(graphicsTwo);
            this.teleportTwo.Add(graphicsOne);

            this.swapped.Add(false);

            this.teleportSound = this.sound.Add("Audio/Effects/Teleport", 2);
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
            this.graphics.SetVisible(this.teleportOne[playerId], false);
            this.graphics.SetVisible(this.teleportTwo[playerId], false);
        }

        public void Initialise()
        {
            this.teleportOne.Clear();
            this.teleportTwo.Clear();
            this.teleportOneAnimation.Clear();
            this.teleportTwoAnimation.Clear();
            this.swapped.Clear();
        }

        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            
        }

        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            if (!this.swapped[playerId])
            {
                // With a TeleportTime of 0.5, the swap fires once less than 0.25 seconds remain.
                if (data[playerId].ActivePickupsTimeRemaining[pickUpId] < TeleportTime / 2)
                {
                    // The destination effect's own position entry is used as the swap partner.
                    var tempPositionId = this.graphics[this.teleportOne[playerId]].PositionId;

                    var tempPosition = this.position[tempPositionId].CurrentPosition;
                    var playerPosition = this.position[data[playerId].PositionId].CurrentPosition;

                    // Setting both smoothing endpoints to the destination leaves smoothing no gap
                    // to interpolate across, so the player lands there at once.
                    this.position.SetPosition(data[playerId].PositionId, tempPosition);
                    this.position.SetSmoothingOldPosition(data[playerId].PositionId, tempPosition);
                    this.position.SetSmoothingNewPosition(data[playerId].PositionId, tempPosition);
                    this.position.SetSmoothingFlag(data[playerId].PositionId, !this.position[data[playerId].PositionId].SmoothingFlag);
                    // The effect moves to where the player was, so the two effects swap places.
                    this.position.SetPosition(tempPositionId, playerPosition);

                    this.swapped[playerId] = true;
                }
            }
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            
        }

        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // Storing the id marks the pickup as held until the player activates it.
            data[playerId].StoredPickUp = pickUpId;

            this.floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, this.icon);
            this.scoring.PickedUpPickUp(data[playerId].ScoringId, this.icon);
        }

        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
            
        }
    }
}
