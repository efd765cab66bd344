/*
 * A gas bomb pick-up drops a bomb animation at a position, which then becomes a spinning, fading
 * gas cloud that costs nearby players points over time. Add grows a shared pool of cloud instances
 * and their hidden sprites for each player, and Activate claims pool slots in round-robin order.
 * Update then moves each cloud from its drop phase to its cloud phase and expiry, and checks every
 * player against the settled clouds. Initialise must run before any Add, and at least one Add must
 * run before Activate or Update. While any cloud is active, the pick-up's remaining time is held
 * at the full cloud duration for all players.
 */
using System;
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.ControllerVibration;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Components.PickUps.PickUpTypes
{
    internal sealed class GasBomb : PickUp
    {
        private const int EffectScore = 5;
        private const float EffectTime = 0.2f;
        private const float GasCloudSize = 110;
        /// <summary>
        /// The radius is squared so the distance test can compare squared distances and skip a
        /// square root: 110 becomes 12100.
        /// </summary>
        private const float GasCloudSizeSquared = GasCloudSize * GasCloudSize;
        private const float GasCloudTime = 5;
        private const int InstancesPerPlayer = 10;

        private readonly SpriteSheetAnimationComponent animation;
        private readonly ControllerVibrationComponent controllerVibration;
        private readonly FloatyStuffComponent floatyStuff;
        private readonly Graphics2DComponent graphics;
        private readonly string icon;
        private readonly Position2DComponent position;
        private readonly float positionOffset;
        private readonly ScoringComponent scoring;
        private readonly SoundComponent sound;
        /// <summary>
        /// This holds one accumulator per Add call, indexed by player entry, so Update needs at
        /// least as many Add calls as the player entries it is given.
        /// </summary>
        private readonly List<float> timeSinceEffect;
        private int explodeSound;
        /// <summary>
        /// This is the next pool slot Activate will use. It wraps around, so when every slot is
        /// busy the oldest cloud gets reused.
        /// </summary>
        private int gasCloudIndex;
        /// <summary>
        /// The pool holds InstancesPerPlayer slots for each Add call, so two players give 20 slots.
        /// </summary>
        private PoolData[] gasClouds;

        internal GasBomb(float positionOffset, Position2DComponent position, Graphics2DComponent graphics,
                         SoundComponent sound, SpriteSheetAnimationComponent animation,
                         FloatyStuffComponent floatyStuff, ScoringComponent scoring,
                         ControllerVibrationComponent controllerVibration)
        {
            this.positionOffset = positionOffset;
            this.position = position;
            this.graphics = graphics;
            this.sound = sound;
            this.animation = animation;
            this.floatyStuff = floatyStuff;
            this.scoring = scoring;
            this.controllerVibration = controllerVibration;

            timeSinceEffect = new List<float>();
            DisplayTexture = "Textures/PickUps/GasBomb";
            icon = "Textures/PickUps/Icons/GasBombIcon";
        }

        public string DisplayTexture { get; private set; }

        public bool IsPoison
        {
            get { return false; }
        }

        public PickUpFlags PickUpFlags
        {
            get { return PickUpFlags.Update; }
        }

        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId,
                             Vector2 currentPosition, float randomNumber, int activationData)
        {
            //First one affects all players
            for (var i = 0; i < totalPickUpsData; i++)
            {
                // Every player's timer is set for this pick-up, not only the activating player's,
                // so the effect counts as running for everyone.
                data[i].ActivePickupsTimeRemaining[pickUpId] = GasCloudTime;
            }

            // Only the position is stored, with zero width and height. Update reads Bounds.X and
            // Bounds.Y as the cloud centre.
            gasClouds[gasCloudIndex].Bounds = new Rectangle((int)currentPosition.X, (int)currentPosition.Y, 0, 0);
            gasClouds[gasCloudIndex].TimeLeft = GasCloudTime;
            // CheckAnimation marks the drop phase. The proximity check and the cloud visuals wait
            // until Update clears it.
            gasClouds[gasCloudIndex].CheckAnimation = true;
            gasClouds[gasCloudIndex].AnimationStarted = false;
            gasClouds[gasCloudIndex].AnimationFinished = false;
            gasClouds[gasCloudIndex].Active = true;

            // Depth grows with screen Y, so lower objects sort differently. The tiny term based on
            // the slot index separates clouds that share the same Y.
            var depth = (currentPosition.Y) * positionOffset + gasCloudIndex / 100000.0f;
            var animationGraphicsId = animation[gasClouds[gasCloudIndex].AnimationId].GraphicsId;
            graphics.SetPosition(animationGraphicsId, currentPosition);
            graphics.SetVisible(animationGraphicsId, true);
            graphics.SetLayerDepth(animationGraphicsId, 0.4f - depth);
            animation.SetCurrentFrame(gasClouds[gasCloudIndex].AnimationId, 0);

            graphics.SetPosition(gasClouds[gasCloudIndex].GraphicsId3, currentPosition);
            graphics.SetVisible(gasClouds[gasCloudIndex].GraphicsId3, true);
            graphics.SetLayerDepth(gasClouds[gasCloudIndex].GraphicsId3, 0.9f - depth);

            // The cloud sprites are sorted as if they sat GasCloudSize lower than the drop point,
            // which places them differently from the drop sprites at the same spot.
            depth = (currentPosition.Y + GasCloudSize) * positionOffset + gasCloudIndex / 100000.0f;
            graphics.SetPosition(gasClouds[gasCloudIndex].GraphicsId, currentPosition);
            graphics.SetLayerDepth(gasClouds[gasCloudIndex].GraphicsId, 0.4f - depth);
            graphics.SetAlpha(gasClouds[gasCloudIndex].GraphicsId, 1.0f);

            graphics.SetPosition(gasClouds[gasCloudIndex].GraphicsId2, currentPosition);
            // This second cloud layer is offset slightly in depth so the two overlapping sprites
            // never share one layer depth.
            graphics.SetLayerDepth(gasClouds[gasCloudIndex].GraphicsId2, 0.4f - depth - 0.0001f);
            graphics.SetAlpha(gasClouds[gasCloudIndex].GraphicsId2, 1.0f);

            // As an example, with 10 slots, index 9 wraps back to 0.
            gasCloudIndex = (gasCloudIndex + 1) % gasClouds.Length;
        }

        public int ActivationData(PickUpsData[] data, int playerId)
        {
            // No extra data is needed to activate a gas bomb, so this always returns 0.
            var activationData = 0;
            return activationData;
        }

        public void Add(PickUpsData[] data, int playerId)
        {
            timeSinceEffect.Add(0);

            // The pool is grown by copying into a larger array. Slots that already exist keep
            // their ids and state.
            var currentLength = gasClouds.Length;
            var temporaryList = new PoolData[currentLength + InstancesPerPlayer];
            Array.Copy(gasClouds, temporaryList, currentLength);
            gasClouds = temporaryList;

            for (var i = 0; i < InstancesPerPlayer; i++)
            {
                // Each slot gets two cloud sprites, an animated drop sprite and a shadow sprite.
                // All four start hidden until Activate shows the ones it needs.
                var graphicsId = graphics.Add("Textures/PickUps/GasBombEffect", Vector2.Zero, 0.3f);
                var graphicsId2 = graphics.Add("Textures/PickUps/GasBombEffect", Vector2.Zero, 0.3f);
                var graphicsId3 = graphics.Add("Textures/PickUps/GasBombDrop", Vector2.Zero, 0.8f);
                graphics.SetOffset(graphicsId3, new Vector2(0, -59));
                var animationId = animation.Add(graphicsId3, 0.5f, 128, 128);
                var graphicsId4 = graphics.Add("Textures/PickUps/PickupShadow", Vector2.Zero, 0.4f);
                graphics.SetVisible(graphicsId, false);
                graphics.SetVisible(graphicsId2, false);
                graphics.SetVisible(graphicsId3, false);
                graphics.SetVisible(graphicsId4, false);
                gasClouds[currentLength + i] = new PoolData(graphicsId, graphicsId2, graphicsId4, animationId);
            }

            // The explode sound is registered on every call, and only the id from the latest call
            // is kept.
            explodeSound = sound.Add("Audio/Effects/GasBombExplode");
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
            //Nothing
        }

        public void Initialise()
        {
            // The pool and the per-player timers are emptied here, so the Add calls that follow
            // rebuild them from scratch.
            gasClouds = new PoolData[0];
            timeSinceEffect.Clear();
            gasCloudIndex = 0;
        }

        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            //Nothing
        }

        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            //Nothing
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            //Nothing
        }

        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            // The pick-up is only stored here. Its effect waits until the player uses it, which
            // leads to Activate.
            data[playerId].StoredPickUp = pickUpId;
            floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
            scoring.PickedUpPickUp(data[playerId].ScoringId, icon);
        }

        /// <summary>
        /// Update runs in three passes: player damage from settled clouds, then each cloud's
        /// lifecycle, then the shared pick-up timer.
        /// </summary>
        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
            var gasCloudActive = false;

            for (var i = 0; i < totalPickUpsData; i++)
            {
                var gasCloudNear = false;
                for (var j = 0; j < gasClouds.Length; j++)
                {
                    // Only clouds past their drop phase can hurt players.
                    if (gasClouds[j].Active && !gasClouds[j].CheckAnimation)
                    {
                        var currentPosition = position[data[i].PositionId].CurrentPosition;
                        var distanceSquared =
                            Vector2.DistanceSquared(currentPosition,
                                                    new Vector2(gasClouds[j].Bounds.X, gasClouds[j].Bounds.Y));

                        // A player is affected only when slot 0 of their active pick-up timers has
                        // run out.
                        if (distanceSquared < GasCloudSizeSquared && data[i].ActivePickupsTimeRemaining[0] <= 0)
                        {
                            gasCloudNear = true;
                        }
                    }
                }

                if (gasCloudNear)
                {
                    timeSinceEffect[i] += elapsedTime;

                    // The interval is subtracted rather than reset, so the leftover time carries
                    // over. With frames of 0.15 s the totals go 0.15, 0.30 (a hit, leaving 0.10),
                    // 0.25 (a hit), and so on.
                    if (timeSinceEffect[i] > EffectTime)
                    {
                        timeSinceEffect[i] -= EffectTime;

                        // Once the game has finished, the timer still runs, but no vibration or
                        // score loss is applied.
                        if (!gameFinished)
                        {
                            if (data[i].ControllerVibrationId != -1)
                            {
                                controllerVibration.EnemyNear(data[i].ControllerVibrationId);
                            }

                            scoring.AddScore(data[i].ScoringId, -EffectScore);
                        }
                    }
                }
                else
                {
                    // Leaving every cloud resets the timer, so coming back into a cloud waits a
                    // full interval again.
                    timeSinceEffect[i] = 0;
                }
            }

            for (var i = 0; i < gasClouds.Length; i++)
            {
                if (gasClouds[i].Active)
                {
                    // This flag is set for any cloud that was active when the pass began, even if
                    // the cloud expires later in this same pass.
                    gasCloudActive = true;
                    if (gasClouds[i].CheckAnimation)
                    {
                        // One update after the drop ends, the cloud sprites appear at half scale
                        // and the slot switches to its cloud phase. AnimationFinished is cleared
                        // here so it can be reused as the growth-done flag.
                        if (gasClouds[i].AnimationFinished)
                        {
                            graphics.SetScale(gasClouds[i].GraphicsId, new Vector2(0.5f));
                            graphics.SetScale(gasClouds[i].GraphicsId2, new Vector2(0.5f));
                            graphics.SetVisible(gasClouds[i].GraphicsId, true);
                            graphics.SetVisible(gasClouds[i].GraphicsId2, true);
                            gasClouds[i].AnimationStarted = false;
                            gasClouds[i].AnimationFinished = false;
                            gasClouds[i].CheckAnimation = false;
                        }
                        else
                        {
                            var value = animation[gasClouds[i].AnimationId];
                            var frame = value.CurrentFrame;
                            // The drop counts as finished only after a frame below the last one
                            // has been seen. A frame counter that still sits on the last frame
                            // does not end the drop at once.
                            if (frame < animation[gasClouds[i].AnimationId].NumberOfFrames - 1)
                            {
                                gasClouds[i].AnimationStarted = true;
                            }
                            else if (gasClouds[i].AnimationStarted)
                            {
                                gasClouds[i].AnimationFinished = true;
                                sound.Play(explodeSound);
                                graphics.SetLayerDepth(animation[gasClouds[i].AnimationId].GraphicsId, 0);
                                // The animation is held on its last frame and its depth is set to
                                // 0 until the next update switches phases.
                                animation.SetCurrentFrame(gasClouds[i].AnimationId,
                                                          animation[gasClouds[i].AnimationId].NumberOfFrames - 1);
                            }
                        }
                    }
                    else
                    {
                        graphics.SetVisible(animation[gasClouds[i].AnimationId].GraphicsId, false);
                        graphics.SetVisible(gasClouds[i].GraphicsId3, false);

                        if (gameFinished)
                        {
                            // When the game finishes, the remaining time is forced below zero so
                            // the cloud expires in this pass.
                            gasClouds[i].TimeLeft = -1;
                        }
                        else
                        {
                            gasClouds[i].TimeLeft -= elapsedTime;
                        }
                        
                        if (!gasClouds[i].AnimationFinished)
                        {
                            // The cloud grows from half scale at one unit per second of cloud
                            // time, then snaps to full size after half a second. With TimeLeft at
                            // 4.7 the scale is 0.8.
                            var scale = new Vector2(0.5f + (GasCloudTime - gasClouds[i].TimeLeft));
                            if (gasClouds[i].TimeLeft < GasCloudTime - 0.5f)
                            {
                                gasClouds[i].AnimationFinished = true;
                                scale = Vector2.One;
                            }

                            graphics.SetScale(gasClouds[i].GraphicsId, scale);
                            graphics.SetScale(gasClouds[i].GraphicsId2, scale);
                        }

                        var fade = 1.0f;
                        if (gasClouds[i].TimeLeft < 0)
                        {
                            gasClouds[i].Active = false;
                            graphics.SetVisible(gasClouds[i].GraphicsId, false);
                            graphics.SetVisible(gasClouds[i].GraphicsId2, false);
                            graphics.SetVisible(gasClouds[i].GraphicsId3, false);
                            graphics.SetVisible(animation[gasClouds[i].AnimationId].GraphicsId, false);
                        }
                        else if (gasClouds[i].TimeLeft < 0.5)
                        {
                            // In the last half second the cloud fades out in a straight line. With
                            // 0.25 s left the fade is 0.5.
                            fade = gasClouds[i].TimeLeft * 2;
                        }

                        var rotation = graphics[gasClouds[i].GraphicsId].Rotation;
                        // The two cloud layers turn in opposite directions at different rates
                        // (+1.2 and -0.4 per second), which makes the cloud look like it is
                        // swirling.
                        graphics.SetRotation(gasClouds[i].GraphicsId, rotation + elapsedTime * 1.2f);
                        // The alpha swings around 0.4 by ±0.1 on this layer and by ±0.15 on the
                        // other, at different frequencies, and is then multiplied by the fade.
                        var alpha = (float)Math.Sin(gasClouds[i].TimeLeft * 1.7f) * 0.1f + 0.4f;
                        graphics.SetAlpha(gasClouds[i].GraphicsId, alpha * fade);

                        rotation = graphics[gasClouds[i].GraphicsId2].Rotation;
                        graphics.SetRotation(gasClouds[i].GraphicsId2, rotation - elapsedTime * 0.4f);
                        alpha = (float)Math.Sin(gasClouds[i].TimeLeft * 2.9f) * 0.15f + 0.4f;
                        graphics.SetAlpha(gasClouds[i].GraphicsId2, alpha * fade);
                    }
                }
            }

            for (var i = 0; i < totalPickUpsData; i++)
            {
                // Every player's timer for this pick-up is held full while any cloud exists and
                // drops to 0 once none are left.
                data[i].ActivePickupsTimeRemaining[pickUpId] = gasCloudActive ? GasCloudTime : 0;
            }
        }
    }
}
