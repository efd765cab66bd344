/*
 * Builds one player entity by registering it with each game component in turn. Ids returned by
 * earlier registrations are fed into later ones: position first, then movement, then the
 * components that need those ids, ending with chomping and then network, which needs the chomping
 * id. How the player is controlled depends on which arguments are present. With neither a network
 * gamer nor a local player index, the player is AI. With a local player index, a local human
 * controls it. Otherwise, a remote network player is driven through the AI component using the
 * gamer's id.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.Components.ArtificialIntelligence;
using LorlaZa.ChompyChompChomp.Components.Chomping;
using LorlaZa.ChompyChompChomp.Components.ChompyAnimation;
using LorlaZa.ChompyChompChomp.Components.ChompySpawning;
using LorlaZa.ChompyChompChomp.Components.ChompyTarget;
using LorlaZa.ChompyChompChomp.Components.Collision;
using LorlaZa.ChompyChompChomp.Components.ControllerVibration;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.HumanController;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Components.Network;
using LorlaZa.ChompyChompChomp.Components.PickUps;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.ChompyChompChomp.Components.Splats;
using LorlaZa.SandwichComponents.Position2D;

namespace LorlaZa.ChompyChompChomp.EntityFactories
{
    internal sealed class ChompyFactory
    {
        internal const int AnimationBigChomp = 6;
        internal const int AnimationChompIdle = 2;
        internal const int AnimationChompRun = 3;
        internal const int AnimationFearIdle = 4;
        internal const int AnimationFearRun = 5;
        internal const int AnimationStandardIdle = 0;
        internal const int AnimationStandardRun = 1;
        /// <summary>
        /// Distance thresholds are stored squared so they can be compared with squared distances
        /// without a square root; for example, 55 * 55 = 3025.
        /// </summary>
        internal const float ChompDistanceSquared = 55.0f * 55.0f;
        internal const float CollisionRadius = 25.0f;
        /// <summary>
        /// Gives 25 * 25 = 625.
        /// </summary>
        internal const float CollisionRadiusSquared = CollisionRadius * CollisionRadius;
        internal const float FaceChangeDistanceSquared = 140.0f * 140.0f;
        internal const float PickUpChompDistanceSquared = 45.0f * 45.0f;

        private readonly LorlaZa.ChompyChompChomp.Components.ArtificialIntelligence.ArtificialIntelligenceComponent artificialIntelligence;
        private readonly ChompingComponent chomping;
        private readonly ChompyAnimationComponent chompyAnimationComponent;
        private readonly ChompySpawningComponent chompySpawning;
        private readonly ChompyTargetComponent chompyTarget;
        private readonly CollisionComponent collision;
        private readonly Color[] colours;
        private readonly ControllerVibrationComponent controllerVibration;
        private readonly FloatyStuffComponent floatyStuff;
        private readonly HumanControllerComponent humanController;
        private readonly MovementComponent movement;
        private readonly NetworkComponent network;
        private readonly Position2DComponent position;
        private readonly PickUpsComponent pickUpsComponent;
        private readonly ScoringComponent scoring;
        private readonly SplatsComponent splats;

        internal ChompyFactory (Position2DComponent position, MovementComponent movement, ChompySpawningComponent chompySpawning, CollisionComponent collision, ChompyAnimationComponent chompyAnimationComponent, ChompyTargetComponent chompyTarget, HumanControllerComponent humanController, ControllerVibrationComponent controllerVibration, ArtificialIntelligenceComponent artificialIntelligence, ScoringComponent scoring, ChompingComponent chomping, SplatsComponent splats, PickUpsComponent pickUpsComponent, FloatyStuffComponent floatyStuff, NetworkComponent network)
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

            // Player colours are indexed by playerId, so playerId must be between 0 and 3 or
            // Create throws IndexOutOfRangeException.
            colours = new[] {
                new Color(218, 3, 3),
                new Color(8, 154, 233),
                new Color(255, 140, 2),
                new Color(169, 55, 162)
            };
        }

        /// <summary>
        /// Registration order matters because each Add returns an id used by the components added
        /// after it. The network gamer and player index together choose the control path; see the
        /// branch below.
        /// </summary>
        internal void Create (int playerId, PlayerIndex? playerIndex, NetworkGamer networkGamer)
        {
            Boolean isAI = networkGamer == null && playerIndex == null;

            int positionId = position.AddPlayer(new Vector2(0.0f, 0.0f));
            int movementId = movement.Add(positionId, 450.0f);
            collision.Add(positionId, movementId);
            // The same offset is shared by animation, pick-ups, splats and spawning, while the
            // animation component also receives a separate -79 offset.
            Vector2 iconOffset = new Vector2(0.0f, -39.0f);
            int floatyStuffId = floatyStuff.Add(positionId);
            int scoringId = scoring.Add(floatyStuffId);
            int chompyTargetId = chompyTarget.Add(positionId, movementId, colours[playerId]);
            int chompyAnimationId = chompyAnimationComponent.Add(playerId, positionId, movementId, chompyTargetId, scoringId, iconOffset, new Vector2(0.0f, -79.0f), isAI);

            // -1 marks a player with no local controller to vibrate, which covers AI and remote
            // players.
            int controllerVibrationId = -1;
            if (playerIndex != null)
            {
                controllerVibrationId = controllerVibration.Add(playerIndex.Value);
            }

            int pickUpId = pickUpsComponent.Add(positionId, movementId, chompyAnimationId, chompyTargetId, scoringId, floatyStuffId, controllerVibrationId, colours[playerId], iconOffset);
            int splatsId = splats.Add(playerId, iconOffset);
            int chompySpawningId = chompySpawning.Add(playerId, positionId, movementId, chompyAnimationId, chompyTargetId, floatyStuffId, iconOffset);
            // Stays -1 unless a local human controller is registered below.
            int inputId = -1;

            if (isAI == true)
            {
                artificialIntelligence.Add(positionId, movementId, chompyTargetId, pickUpId);
            }
            else if (playerIndex != null)
            {
                inputId = humanController.Add(playerId, positionId, movementId, pickUpId, playerIndex.Value);
            }
            else
            {
                artificialIntelligence.Add(positionId, movementId, chompyTargetId, pickUpId, chompyAnimationId, networkGamer.Id);
            }

            int chompingId = chomping.Add(positionId, chompyTargetId, chompyAnimationId, scoringId, splatsId, pickUpId, chompySpawningId, inputId);
            // The as cast gives null for a remote gamer and for a null gamer, so only local gamers
            // reach the network component as non-null.
            network.Add(positionId, movementId, chompingId, scoringId, networkGamer as LocalNetworkGamer, isAI);
        }
    }
}
