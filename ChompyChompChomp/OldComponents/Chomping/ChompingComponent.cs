/*
 * Resolves one chompy eating another. Each entity registers the ids of its related components, and
 * targetLookUp maps a chompy target id back to the chomping entry that owns it. Update checks
 * every entity against its current target every frame. It vibrates the controller when an enemy is
 * near, skips targets that can't be chomped, and triggers a chomp when the target is close enough.
 * A chomp first computes the target's spawn point, then sends it to network clients during a
 * session, then applies the chomp locally. Chomped then drives sound, respawn, scoring, splats,
 * pick-up removal, animation and vibration.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.OldComponents.Chompy;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.ChompySpawning;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget;
using LorlaZa.ChompyChompChomp.OldComponents.ControllerVibration;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.OldComponents.Splats;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Sound;

namespace LorlaZa.ChompyChompChomp.OldComponents.Chomping
{
    internal struct ChompingData
    {
        internal readonly int ChompyAnimationId;
        internal readonly int ChompyTargetId;
        internal readonly int ChompingSoundId;
        internal readonly int ChompySpawningId;
        internal readonly int ControllerVibrationId;
        internal readonly int PickUpId;
        internal readonly int PositionId;
        internal readonly int ScoringId;
        internal readonly int SplatsId;

        internal ChompingData (int positionId, int chompyTargetId, int chompyAnimationId, int scoringId, int splatsId, int pickUpId, int chompySpawningId, int controllerVibrationId, int chompingSoundId)
        {
            PositionId = positionId;
            ChompyAnimationId = chompyAnimationId;
            ChompingSoundId = chompingSoundId;
            ChompySpawningId = chompySpawningId;
            ChompyTargetId = chompyTargetId;
            ControllerVibrationId = controllerVibrationId;
            PickUpId = pickUpId;
            ScoringId = scoringId;
            SplatsId = splatsId;
        }
    }

    internal sealed class ChompingComponent : Component<ChompingData>
    {
        private const float WarningDistance = 200.0f;
        /// <summary>
        /// 200 squared is 40000; it is compared against squared distances.
        /// </summary>
        private const float WarningDistanceSquared = WarningDistance * WarningDistance;

        private readonly ChompyAnimationComponent chompyAnimation;
        private readonly ChompySpawningComponent chompySpawning;
        private readonly ChompyTargetComponent chompyTarget;
        private readonly ControllerVibrationComponent controllerVibration;
        private readonly PickUpsComponent pickUps;
        private readonly ScoringComponent scoring;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private readonly SplatsComponent splats;
        /// <summary>
        /// Maps a chompy target id to its chomping id. Duplicate ids make Dictionary.Add throw
        /// ArgumentException, and an unregistered target makes Update's lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, int> targetLookUp;

        internal ChompingComponent (ChompyChompChompSettings settings, SoundComponent sound, ChompyTargetComponent chompyTarget, ChompyAnimationComponent chompyAnimation, ChompySpawningComponent chompySpawning, ScoringComponent scoring, SplatsComponent splats, PickUpsComponent pickUps, ControllerVibrationComponent controllerVibration)
        {
            this.settings = settings;
            this.sound = sound;
            this.chompyTarget = chompyTarget;
            this.chompyAnimation = chompyAnimation;
            this.chompySpawning = chompySpawning;
            this.scoring = scoring;
            this.splats = splats;
            this.pickUps = pickUps;
            this.controllerVibration = controllerVibration;

            targetLookUp = new Dictionary<int, int>();
        }

        internal override void Initialise ()
        {
            base.Initialise();

            targetLookUp.Clear();
        }

        internal int Add (int positionId, int chompyTargetId, int chompyAnimationId, int scoringId, int splatsId, int pickUpId, int chompySpawningId, int controllerVibrationId)
        {
            ChompingData chompingData = new ChompingData(positionId, chompyTargetId, chompyAnimationId, scoringId, splatsId, pickUpId, chompySpawningId, controllerVibrationId, sound.Add("Audio/Effects/Chomp", 4));
            int id = AddComponentData(chompingData);

            // Registering here lets Update turn the target id stored in ChompyTarget into an index
            // into Data.
            targetLookUp.Add(chompyTargetId, id);

            return id;
        }

        /// <summary>
        /// chompingId is the eater and targetId is the eaten one; both are indexes into Data. Most
        /// effects apply to the target: it is queued to respawn at spawnPointIndex, gets a splat at
        /// its position, loses all pick-ups, plays its dead animation and vibrates if it has a
        /// controller. The eater plays the sound and the big-chomp animation, and scoring receives
        /// both ids.
        /// </summary>
        internal void Chomped (int chompingId, int targetId, int spawnPointIndex)
        {
            ChompingData[] chompingData = Data;

            sound.Play(chompingData[chompingId].ChompingSoundId);
            chompySpawning.QueueForSpawn(chompingData[targetId].ChompySpawningId, spawnPointIndex);
            scoring.AteTarget(chompingData[chompingId].ScoringId, chompingData[targetId].ScoringId);
            splats.SpawnSplat(chompingData[targetId].SplatsId, chompingData[targetId].PositionId);
            pickUps.RemoveAllPickUps(chompingData[targetId].PickUpId);

            chompyAnimation.BigChomp(chompingData[chompingId].ChompyAnimationId);
            chompyAnimation.Dead(chompingData[targetId].ChompyAnimationId);

            // -1 means the target has no local controller.
            if (chompingData[targetId].ControllerVibrationId != -1)
            {
                controllerVibration.GotEaten(chompingData[targetId].ControllerVibrationId);
            }
        }

        internal void Update ()
        {
            ChompingData[] chompingData = Data;

            for (int index = 0, length = NumberOfItems; index < length; ++index)
            {
                ChompyTargetData targetData = chompyTarget[chompingData[index].ChompyTargetId];
                // Chained lookup: the component's target id first becomes the target's chomping
                // index, and that index then reaches the target's pick-up data.
                int target = targetLookUp[chompyTarget[chompingData[index].ChompyTargetId].Target];

                // Sits before the chompable check so that the warning vibration fires even when
                // the target can't be eaten.
                if (chompingData[index].ControllerVibrationId != -1 && targetData.DistanceToEnemySquared < WarningDistanceSquared)
                {
                    controllerVibration.EnemyNear(chompingData[index].ControllerVibrationId);
                }

                // If they can't be chomped, don't even bother!
                if (pickUps[chompingData[target].PickUpId].Chompable == false)
                {
                    continue;
                }

                // Can it eat it?
                if (targetData.DistanceToTargetSquared < MultiplayerChompy.CollisionRadiusSquared || targetData.DistanceToTargetSquared < MultiplayerChompy.ChompDistanceSquared && targetData.ChompyIsFacingTarget == true)
                {
                    // The spawn point is computed once and used both in the packet and in the
                    // local Chomped call, so the value sent matches the one applied here.
                    int spawnPoint = chompySpawning.CalculateSpawnPoint(chompingData[target].ChompySpawningId);

                    if (settings.NetworkManager.InSession == true)
                    {
                        settings.NetworkManager.PacketWriter.Write((Byte)NetworkPacketType.Chomped);
                        // Both indexes are written as single bytes, so they fit only up to 255.
                        // The spawn point is written as an Int16.
                        settings.NetworkManager.PacketWriter.Write((Byte)index);
                        settings.NetworkManager.PacketWriter.Write((Byte)target);
                        settings.NetworkManager.PacketWriter.Write((Int16)spawnPoint);
                        settings.NetworkManager.SendToClients(SendDataOptions.Reliable);
                    }

                    Chomped(index, target, spawnPoint);
                }
            }
        }
    }
}
