/*
 * A stored teleport pickup. Add must run once per player, in player-id order after Initialise,
 * because the per-player lists are indexed by player id. When the pickup is used, ActivationData
 * chooses a destination from the shared pickup-point queue at least 150 units from the player.
 * Activate shows two effects, one at the destination and one following the player, and starts a
 * 0.5 timer. Halfway through that timer, ModifyDirection swaps the player with the destination
 * effect. Deactivate hides both effects again.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using LorlaZa.ChompyChompChomp.Levels;
    using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
    using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
    using LorlaZa.SandwichComponents.Graphics2D;
    using LorlaZa.SandwichComponents.Position2D;
    using LorlaZa.SandwichComponents.Sound;
    using LorlaZa.SandwichComponents.SpriteSheetAnimation;

    internal sealed class Teleport : PickUp
    {
        /// <summary>
        /// Stored squared, so it can be compared with Vector2.DistanceSquared without a square
        /// root; this equals 150 units.
        /// </summary>
        private const float MinimumTeleportDistanceSquared = 150.0f * 150.0f;

        private const float TeleportTime = 0.5f;

        private readonly SpriteSheetAnimationComponent animation;

        private readonly FloatyStuffComponent floatyStuff;

        private readonly Graphics2DComponent graphics;

        private readonly string icon;

        private readonly Queue<int> pickUpPoints;

        private readonly Position2DComponent position;

        private readonly ScoringComponent scoring;

        private readonly SoundComponent sound;

        /// <summary>
        /// Per player, whether the position swap has already happened during the current
        /// activation, so that it runs only once.
        /// </summary>
        private readonly List<bool> swapped;

        /// <summary>
        /// Graphic ids of the effect placed at the destination. It has its own position entry,
        /// which the swap later moves.
        /// </summary>
        private readonly List<int> teleportOne;

        private readonly List<int> teleportOneAnimation;

        /// <summary>
        /// Graphic ids of the effect attached to each player's own position.
        /// </summary>
        private readonly List<int> teleportTwo;

        private readonly List<int> teleportTwoAnimation;

        private int teleportSound;

        internal Teleport(Position2DComponent position, Graphics2DComponent graphics, SoundComponent sound, SpriteSheetAnimationComponent animation, ScoringComponent scoring, FloatyStuffComponent floatyStuff, Queue<int> pickUpPoints)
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
                return PickUpFlags.ModifyAcceleration | PickUpFlags.ModifyDirection | PickUpFlags.ModifyMovement;
            }
        }

        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId, Vector2 currentPosition, float randomNumber, uint activationData, short entityId)
        {
            this.graphics.SetVisible(this.teleportOne[playerId], true);
            this.graphics.SetVisible(this.teleportTwo[playerId], true);
            // Only the destination effect is placed here; the other effect already follows the
            // player's position.
            this.graphics.SetPosition(this.teleportOne[playerId], LevelData.LevelCoordinates[activationData]);
            this.animation.SetCurrentFrame(this.teleportOneAnimation[playerId], 0);
            this.animation.SetCurrentFrame(this.teleportTwoAnimation[playerId], 0);

            // Starts the countdown that ModifyDirection reads to decide when to swap.
            data[playerId].ActivePickupsTimeRemaining[pickUpId] = TeleportTime;

            this.swapped[playerId] = false;

            this.sound.Play(this.teleportSound);
        }

        public uint ActivationData(PickUpsData[] data, int playerId)
        {
            var currentPosition = this.position[data[playerId].PositionId].CurrentPosition;
            // Each point that is looked at goes to the back of the queue, so successive calls
            // rotate through the points instead of always starting from the same one.
            var positionData = this.pickUpPoints.Dequeue();
            this.pickUpPoints.Enqueue(positionData);

            // Skips points that are too close. For example, a point 100 units away gives 10000,
            // which is below 22500, so the next point is tried.
            while (Vector2.DistanceSquared(currentPosition, LevelData.LevelCoordinates[positionData]) < MinimumTeleportDistanceSquared)
            {
                positionData = this.pickUpPoints.Dequeue();
                this.pickUpPoints.Enqueue(positionData);
            }

            return (uint)positionData;
        }

        public void Add(PickUpsData[] data, int playerId)
        {
            int teleportOneId = this.graphics.Add("Textures/PickUps/TeleportEffect", Vector2.Zero, 0);
            // Unlike the first effect, this one is given the player's position id, so it moves
            // with the player.
            int teleportTwoId = this.graphics.Add("Textures/PickUps/TeleportEffect", data[playerId].PositionId, 0);
            int teleportOneAnimationId = this.animation.Add(teleportOneId, 1.0f / 30.0f, 192, 192);
            int teleportTwoAnimationId = this.animation.Add(teleportTwoId, 1.0f / 30.0f, 192, 192);

            this.graphics.SetOffset(teleportOneId, data[playerId].Offset);
            this.graphics.SetOffset(teleportTwoId, data[playerId].Offset);

            // Both effects stay hidden until Activate.
            this.graphics.SetVisible(teleportOneId, false);
            this.graphics.SetVisible(teleportTwoId, false);

            this.teleportOneAnimation.Add(teleportOneAnimationId);
            this.teleportTwoAnimation.Add(teleportTwoAnimationId);
            this.teleportOne.Add(teleportOneId);
            this.teleportTwo.Add(teleportTwoId);

            this.swapped.Add(false);

            // The sound is registered on every Add call, and the id from the last call is the one
            // that Activate plays.
            this.teleportSound = this.sound.Add("Audio/Effects/Teleport", 2);
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
            this.graphics.SetVisible(this.teleportOne[playerId], false);
            this.graphics.SetVisible(this.teleportTwo[playerId], false);
        }

        /// <summary>
        /// Clears the per-player lists so that the next round of Add calls starts again at index 0.
        /// </summary>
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
            // The swap happens once, the first time the remaining time drops below 0.25, which is
            // halfway through the 0.5 teleport.
            if (!this.swapped[playerId] && data[playerId].ActivePickupsTimeRemaining[pickUpId] < TeleportTime / 2.0f)
            {
                int teleportIndex = this.graphics[this.teleportOne[playerId]].PositionId;
                var teleportPosition = this.position[teleportIndex].CurrentPosition;
                var playerPosition = this.position[data[playerId].PositionId].CurrentPosition;

                // The player takes the destination effect's position. Setting both smoothing
                // positions to that point keeps smoothing from blending between the old and new
                // places.
                this.position.SetPosition(data[playerId].PositionId, teleportPosition);
                this.position.SetSmoothingOldPosition(data[playerId].PositionId, teleportPosition);
                this.position.SetSmoothingNewPosition(data[playerId].PositionId, teleportPosition);
                this.position.SetSmoothingFlag(data[playerId].PositionId, !this.position[data[playerId].PositionId].SmoothingFlag);
                // The destination effect moves to the player's former spot, so after the swap the
                // two effects mark both ends of the jump.
                this.position.SetPosition(teleportIndex, playerPosition);

                this.swapped[playerId] = true;
            }
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // The pickup is stored for later use rather than used at once; the destination is
            // chosen only when it is activated.
            data[playerId].StoredPickUp = pickUpId;
            this.floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, this.icon);
            this.scoring.PickedUpPickUp(data[playerId].ScoringId, this.icon);
        }

        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
        }
    }
}
