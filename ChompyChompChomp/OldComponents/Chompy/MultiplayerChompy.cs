/*
 * Assembles one player chompy by registering an entry in each of its components and wiring them
 * together through the integer ids those registrations return. Create runs the registrations in
 * dependency order: position first, then movement and collision on top of it, then floaty text,
 * scoring, target, animation, vibration, pick ups, splats, spawning, a controller, chomping and
 * finally network, each call receiving ids of entries created before it. No gamer and no device
 * means computer control, a device means a human controller, and a gamer without a device gets an
 * AI entry tied to that gamer's id.
 */
using LorlaZa.ChompyChompChomp.OldComponents.ArtificialIntelligence;
using LorlaZa.ChompyChompChomp.OldComponents.Chomping;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.ChompySpawning;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget;
using LorlaZa.ChompyChompChomp.OldComponents.Collision;
using LorlaZa.ChompyChompChomp.OldComponents.ControllerVibration;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.HumanController;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.Network;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.OldComponents.Splats;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.XBox;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace LorlaZa.ChompyChompChomp.OldComponents.Chompy
{
    internal sealed class MultiplayerChompy
    {
        /// <summary>
        /// Animation type indices for the outer dimension of the per-type texture, graphics and
        /// size arrays in ChompyAnimationComponent, so each value must stay below seven, the length
        /// of its name list.
        /// </summary>
        internal const int AnimationBigChomp = 6;
        internal const int AnimationChompIdle = 2;
        internal const int AnimationChompRun = 3;
        internal const int AnimationFearIdle = 4;
        internal const int AnimationFearRun = 5;
        internal const int AnimationStandardIdle = 0;
        internal const int AnimationStandardRun = 1;
        /// <summary>
        /// Distances are kept squared so callers can compare them with squared distances and skip a
        /// square root, e.g. 55 * 55 = 3025; CollisionRadius is also kept unsquared because Create
        /// passes it to the collision component.
        /// </summary>
        internal const float ChompDistanceSquared = 55f * 55f;
        internal const float CollisionRadius = 25f;
        internal const float CollisionRadiusSquared = 25f * 25f;
        internal const float FaceChangeDistanceSquared = 140f * 140f;
        internal const float PickUpChompDistanceSquared = 45f * 45f;
        private readonly ArtificialIntelligenceComponent artificialIntelligence;
        private readonly ChompingComponent chomping;
        private readonly ChompyAnimationComponent chompyAnimationComponent;
        private readonly ChompySpawningComponent chompySpawning;
        private readonly ChompyTargetComponent chompyTarget;
        private readonly CollisionComponent collision;
        /// <summary>
        /// Four colours indexed by player id, so Create needs playerId in 0 to 3; the same colour
        /// goes to both the target and the pick-up entries.
        /// </summary>
        private readonly Color[] colours;
        private readonly ControllerVibrationComponent controllerVibration;
        private readonly FloatyStuffComponent floatyStuff;
        private readonly HumanControllerComponent humanController;
        private readonly MovementComponent movement;
        private readonly NetworkComponent network;
        private readonly PickUpsComponent pickUpsComponent;
        private readonly Position2DComponent position;
        private readonly ScoringComponent scoring;
        private readonly SplatsComponent splats;

        internal MultiplayerChompy(Position2DComponent position, MovementComponent movement,
            ChompySpawningComponent chompySpawning, CollisionComponent collision,
            ChompyAnimationComponent chompyAnimationComponent, ChompyTargetComponent chompyTarget,
            HumanControllerComponent humanController, ControllerVibrationComponent controllerVibration,
            ArtificialIntelligenceComponent artificialIntelligence, ScoringComponent scoring, ChompingComponent chomping,
            SplatsComponent splats, PickUpsComponent pickUpsComponent, FloatyStuffComponent floatyStuff,
            NetworkComponent network)
        {
            this.position = position;
            this.movement = movement;
            this.chompySpawning = chompySpawning;
            this.collision = collision;
            this.chompyAnimationComponent = chompyAnimationComponent;
            this.chompyTarget = chompyTarget;
            this.humanController = humanController;
            this.controllerVibration = controllerVibration;
            this.artificialIntelligence = artificialIntelligence;
            this.scoring = scoring;
            this.chomping = chomping;
            this.splats = splats;
            this.pickUpsComponent = pickUpsComponent;
            this.floatyStuff = floatyStuff;
            this.network = network;
            this.colours = new[]
                           {new Color(218, 3, 3), new Color(8, 154, 233), new Color(255, 140, 2), new Color(169, 55, 162)};
        }

        internal void Create(int playerId, InputDevice inputDevice, NetworkGamer networkGamer,
            DifficultySetting difficultySetting)
        {
            // A player with neither a network gamer nor an input device is driven locally by AI;
            // this flag also goes to the animation and network entries.
            bool computerControlled = networkGamer == null && inputDevice == null;

            // Position.
            int positionId = this.position.AddPlayer(Vector2.Zero);

            // Movement.
            float maximumSpeed = 450f;
            // Only computer players are slowed: Normal gives 450 * 0.9 = 405, Easy gives 450 * 0.8
            // = 360, and any other setting keeps 450.
            if (networkGamer == null && inputDevice == null)
            {
                if (difficultySetting == DifficultySetting.Normal)
                {
                    maximumSpeed *= 0.9f;
                }
                else if (difficultySetting == DifficultySetting.Easy)
                {
                    maximumSpeed *= 0.8f;
                }
            }

            int movementId = this.movement.Add(positionId, maximumSpeed);

            // Collision.
            int collisionId = this.collision.Add(positionId, movementId, CollisionRadius);

            // Floaty texts.
            Vector2 floatyTextOffset = new Vector2(0f, -39f);
            // The floaty text entry hangs off the position entry; scoring, pick ups and spawning
            // are all handed its id.
            int floatyStuffId = this.floatyStuff.Add(positionId);

            // Scoring.
            int scoringId = this.scoring.Add(floatyStuffId);

            // Chompy target.
            int chompyTargetId = this.chompyTarget.Add(positionId, movementId, this.colours[playerId]);

            // Animation.
            int animationId = this.chompyAnimationComponent.Add(playerId, positionId, movementId, chompyTargetId,
                scoringId, floatyTextOffset, new Vector2(0f, -79f), computerControlled);

            // Controller vibration.
            int controllerVibrationId = -1;
            // controllerVibrationId stays -1 unless the device is an XBoxGamePad, and that value
            // is passed on to pick ups and chomping as is.
            if (inputDevice != null)
            {
                XBoxGamePad xBoxGamePad = inputDevice as XBoxGamePad;
                if (xBoxGamePad != null)
                {
                    controllerVibrationId = this.controllerVibration.Add(xBoxGamePad.PlayerIndex);
                }
            }

            // Pick ups.
            int pickUpsId = this.pickUpsComponent.Add(positionId, movementId, animationId, chompyTargetId, scoringId,
                floatyStuffId, collisionId, controllerVibrationId, this.colours[playerId], floatyTextOffset);

            // Splats.
            int splatId = this.splats.Add(playerId, floatyTextOffset);

            // Chompy spawning.
            int chompySpawningId = this.chompySpawning.Add(playerId, positionId, movementId, animationId,
                chompyTargetId, floatyStuffId, floatyTextOffset);

            // Controller.
            if (computerControlled)
            {
                // Local AI player, using the shorter overload without an animation id or gamer id.
                this.artificialIntelligence.Add(positionId, movementId, chompyTargetId, pickUpsId, chompySpawningId);
            }
            else if (inputDevice != null)
            {
                // A device was given, so a human controller drives this player even when a network
                // gamer is also present, because this branch is checked before the gamer one.
                this.humanController.Add(playerId, positionId, movementId, pickUpsId, inputDevice);
            }
            else
            {
                // Reached only with a network gamer and no input device; networkGamer is non-null
                // here because the both-null case already took the computer-controlled branch.
                this.artificialIntelligence.Add(positionId, movementId, chompyTargetId, pickUpsId, chompySpawningId,
                    animationId, networkGamer.Id);
            }

            // Chomping.
            int chompingId = this.chomping.Add(positionId, chompyTargetId, animationId, scoringId, splatId, pickUpsId,
                chompySpawningId, controllerVibrationId);

            // Network.
            this.network.Add(positionId, movementId, chompingId, scoringId, networkGamer as LocalNetworkGamer,
                computerControlled);
        }
    }
}
