/*
 * A pick-up that drops gas clouds which drain the score of players standing in them. Initialise
 * empties the pool. Each call to Add then adds one exposure timer and ten pooled clouds with
 * sprites, a drop animation and a shadow. Activate reuses pool slots in round-robin order and
 * starts the drop animation. Update first penalises players inside settled clouds, then moves each
 * cloud through its drop, growth, pulsing and fade-out stages. Finally, it writes whether any
 * cloud is active into every player's entry for this pick-up.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.OldComponents.ControllerVibration;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;

namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
   sealed class GasBomb : PickUp
   {
      /// <summary>
      /// Each 0.2 seconds of continuous exposure costs 5 points.
      /// </summary>
      const int EffectScore = 5;
      const float EffectTime = 0.2f;
      /// <summary>
      /// This is the cloud radius. Distances are compared squared against 12100 to avoid a square
      /// root.
      /// </summary>
      const float GasCloudSize = 110f;
      const float GasCloudSizeSquared = GasCloudSize * GasCloudSize;
      /// <summary>
      /// A cloud lasts this many seconds after its drop. The same value is written into
      /// ActivePickupsTimeRemaining while any cloud is active.
      /// </summary>
      const float GasCloudTime = 5f;
      const int InstancesPerPlayer = 10;
      readonly SpriteSheetAnimationComponent animation;
      readonly ControllerVibrationComponent controllerVibration;
      readonly FloatyStuffComponent floatyStuff;
      readonly Graphics2DComponent graphics;
      readonly string icon;
      readonly Position2DComponent position;
      readonly float positionOffset;
      readonly ScoringComponent scoring;
      readonly SoundComponent sound;
      /// <summary>
      /// One exposure timer per player, indexed like the data array; Add must have run for every
      /// data index that Update visits.
      /// </summary>
      readonly List<float> timeSinceEffect;
      int explodeSound;
      int gasCloudIndex;
      PoolData[] gasClouds;

      internal GasBomb(float positionOffset, Position2DComponent position,
                       Graphics2DComponent graphics, SoundComponent sound,
                       SpriteSheetAnimationComponent animation, FloatyStuffComponent floatyStuff,
                       ScoringComponent scoring, ControllerVibrationComponent controllerVibration)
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
         get
         { return false; }
      }

      public PickUpFlags PickUpFlags
      {
         get { return PickUpFlags.Update; }
      }

      public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId,
                           Vector2 currentPosition, float randomNumber, uint activationData, short entityId)
      {
         for (int index = 0; index < totalPickUpsData; index++)
            data[index].ActivePickupsTimeRemaining[pickUpId] = GasCloudTime;
         // Bounds keeps only the drop point. Update reads its X and Y as the cloud centre.
         gasClouds[gasCloudIndex].Bounds = new Rectangle((int) currentPosition.X, (int) currentPosition.Y, 0, 0);
         gasClouds[gasCloudIndex].TimeLeft = GasCloudTime;
         // Until Update clears CheckAnimation, the cloud cannot hurt anyone and its cloud sprites
         // stay hidden while the drop animation plays.
         gasClouds[gasCloudIndex].CheckAnimation = true;
         gasClouds[gasCloudIndex].AnimationStarted = false;
         gasClouds[gasCloudIndex].AnimationFinished = false;
         gasClouds[gasCloudIndex].Active = true;
         // Depth grows with Y, and the slot index adds a tiny offset so clouds at the same Y still
         // sort apart. For example, Y 300, positionOffset 0.001 and slot 2 give 0.30002, so the
         // drop sprite gets layer depth 0.09998.
         float depth = currentPosition.Y*positionOffset;
         float layerDepth = depth + (gasCloudIndex/100000f);
         int id = animation[gasClouds[gasCloudIndex].AnimationId].GraphicsId;
         graphics.SetPosition(id, currentPosition);
         graphics.SetVisible(id, true);
         graphics.SetLayerDepth(id, 0.4f - layerDepth);
         animation.SetCurrentFrame(gasClouds[gasCloudIndex].AnimationId, 0);
         graphics.SetPosition(gasClouds[gasCloudIndex].GraphicsId3, currentPosition);
         graphics.SetVisible(gasClouds[gasCloudIndex].GraphicsId3, true);
         graphics.SetLayerDepth(gasClouds[gasCloudIndex].GraphicsId3, 0.9f - layerDepth);
         // The cloud sprites sort by the cloud's lower edge, Y plus 110. The second sprite sits
         // 0.0001 further back so the pair always layers the same way.
         depth = (currentPosition.Y + GasCloudSize)*positionOffset;
         layerDepth = depth + (gasCloudIndex/100000f);
         graphics.SetPosition(gasClouds[gasCloudIndex].GraphicsId, currentPosition);
         graphics.SetLayerDepth(gasClouds[gasCloudIndex].GraphicsId, 0.4f - layerDepth);
         graphics.SetAlpha(gasClouds[gasCloudIndex].GraphicsId, 1f);
         graphics.SetPosition(gasClouds[gasCloudIndex].GraphicsId2, currentPosition);
         graphics.SetLayerDepth(gasClouds[gasCloudIndex].GraphicsId2, 0.4f - layerDepth - 0.0001f);
         graphics.SetAlpha(gasClouds[gasCloudIndex].GraphicsId2, 1f);
         // With 20 pooled clouds, slot 19 is followed by slot 0, overwriting that cloud even if it
         // is still active.
         gasCloudIndex = (gasCloudIndex + 1)%gasClouds.Length;
      }

      public uint ActivationData(PickUpsData[] data, int playerId)
      {
         return 0;
      }

      public void Add(PickUpsData[] data, int playerId)
      {
         // Each call adds one timer, so the calls must follow the data-array order for timer n to
         // match data index n.
         timeSinceEffect.Add(0f);
         int length = gasClouds.Length;
         // Growing by copying into a larger array keeps the earlier clouds in their slots.
         var newGasCloud = new PoolData[length + InstancesPerPlayer];
         Array.Copy(gasClouds, newGasCloud, length);
         gasClouds = newGasCloud;
         for (int index = 0; index < InstancesPerPlayer; index++)
         {
            int id = graphics.Add("Textures/PickUps/GasBombEffect", Vector2.Zero, 0.3f);
            int gid2 = graphics.Add("Textures/PickUps/GasBombEffect", Vector2.Zero, 0.3f);
            int gid3 = graphics.Add("Textures/PickUps/GasBombDrop", Vector2.Zero, 0.8f);
            graphics.SetOffset(gid3, new Vector2(0, -59));
            int aid = animation.Add(gid3, 0.5f, 128, 128);
            int gid4 = graphics.Add("Textures/PickUps/PickupShadow", Vector2.Zero, 0.4f);
            graphics.SetVisible(id, false);
            graphics.SetVisible(gid2, false);
            graphics.SetVisible(gid3, false);
            graphics.SetVisible(gid4, false);
            gasClouds[length + index] = new PoolData(id, gid2, gid4, aid);
         }
         explodeSound = sound.Add("Audio/Effects/GasBombExplode");
      }

      public void Deactivate(PickUpsData[] data, int playerId)
      {}

      public void Initialise()
      {
         // This must run before Add, which reads gasClouds.Length.
         gasClouds = new PoolData[0];
         timeSinceEffect.Clear();
         gasCloudIndex = 0;
      }

      public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
      {}

      public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
      {}

      public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
      {}

      public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
      {
         // The pick-up is stored on the player for later activation, and its icon goes to the
         // floaty graphics and the scoring component.
         data[playerId].StoredPickUp = pickUpId;
         floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
         scoring.PickedUpPickUp(data[playerId].ScoringId, icon);
      }

      public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
      {
         bool active = false;
         for (int index = 0; index < totalPickUpsData; index++)
         {
            bool found = false;
            // A player is exposed when within 110 of an active cloud whose drop has finished, but
            // only while their ActivePickupsTimeRemaining[0] is zero or less.
            for (int cloudIndex = 0; cloudIndex < gasClouds.Length; cloudIndex++)
            {
               if (gasClouds[cloudIndex].Active && !gasClouds[cloudIndex].CheckAnimation)
               {
                  Vector2 playerPosition = position[data[index].PositionId].CurrentPosition;
                  if (Vector2.DistanceSquared(playerPosition,
                                              new Vector2(gasClouds[cloudIndex].Bounds.X, gasClouds[cloudIndex].Bounds.Y)) <
                      GasCloudSizeSquared && data[index].ActivePickupsTimeRemaining[0] <= 0)
                  {
                     found = true;
                  }
               }
            }
            // Leaving every cloud resets the timer to zero, so only continuous exposure costs
            // points. Subtracting 0.2 instead of zeroing keeps the remainder: with 0.15-second
            // updates, 0.30 triggers a penalty and carries 0.10 forward.
            if (found)
            {
               timeSinceEffect[index] += elapsedTime;
               if (timeSinceEffect[index] > EffectTime)
               {
                  timeSinceEffect[index] -= EffectTime;
                  // After the game ends, the timer still runs but no points are taken. A vibration
                  // id of -1 means the player has no vibration entry.
                  if (!gameFinished)
                  {
                     if (data[index].ControllerVibrationId != -1)
                        controllerVibration.EnemyNear(data[index].ControllerVibrationId);
                     scoring.AddScore(data[index].ScoringId, -EffectScore);
                  }
               }
            }
            else timeSinceEffect[index] = 0;
         }
         for (int index = 0; index < gasClouds.Length; index++)
         {
            if (gasClouds[index].Active)
            {
               active = true;
               if (gasClouds[index].CheckAnimation)
               {
                  // One update after the drop animation ends, both cloud sprites appear at half
                  // scale. The flags are then cleared so that AnimationFinished can be reused as
                  // the growth-done flag.
                  if (gasClouds[index].AnimationFinished)
                  {
                     graphics.SetScale(gasClouds[index].GraphicsId, new Vector2(0.5f));
                     graphics.SetScale(gasClouds[index].GraphicsId2, new Vector2(0.5f));
                     graphics.SetVisible(gasClouds[index].GraphicsId, true);
                     graphics.SetVisible(gasClouds[index].GraphicsId2, true);
                     gasClouds[index].AnimationStarted = false;
                     gasClouds[index].AnimationFinished = false;
                     gasClouds[index].CheckAnimation = false;
                  }
                  else
                  {
                     SpriteSheetAnimationData animationData = animation[gasClouds[index].AnimationId];
                     int currentFrame = animationData.CurrentFrame;
                     // The last frame only counts as the end once an earlier frame has been seen.
                     if (currentFrame < animation[gasClouds[index].AnimationId].NumberOfFrames - 1)
                        gasClouds[index].AnimationStarted = true;
                     else if (gasClouds[index].AnimationStarted)
                     {
                        gasClouds[index].AnimationFinished = true;
                        sound.Play(explodeSound);
                        // At the end of the drop, the explode sound plays, the drop sprite moves
                        // to depth 0, and the animation is pinned on its last frame.
                        graphics.SetLayerDepth(animation[gasClouds[index].AnimationId].GraphicsId, 0f);
                        animation.SetCurrentFrame(gasClouds[index].AnimationId,
                                                  animation[gasClouds[index].AnimationId].NumberOfFrames - 1);
                     }
                  }
               }
               else
               {
                  graphics.SetVisible(animation[gasClouds[index].AnimationId].GraphicsId, false);
                  graphics.SetVisible(gasClouds[index].GraphicsId3, false);
                  // When the game has finished, setting TimeLeft to -1 expires the cloud on this
                  // update.
                  if (gameFinished)
                     gasClouds[index].TimeLeft = -1;
                  else gasClouds[index].TimeLeft -= elapsedTime;
                  if (!gasClouds[index].AnimationFinished)
                  {
                     // The scale is 0.5 plus the seconds since the drop; for example, TimeLeft 4.7
                     // gives 0.8. Once TimeLeft falls below 4.5, the scale is fixed at 1 and
                     // growth stops.
                     Vector2 scale = new Vector2(0.5f + (GasCloudTime - gasClouds[index].TimeLeft));
                     if (gasClouds[index].TimeLeft < GasCloudTime - 0.5f)
                     {
                        gasClouds[index].AnimationFinished = true;
                        scale = Vector2.One;
                     }
                     graphics.SetScale(gasClouds[index].GraphicsId, scale);
                     graphics.SetScale(gasClouds[index].GraphicsId2, scale);
                  }
                  // Alpha stays at 1 until the last half second and is then TimeLeft times 2; for
                  // example, 0.25 seconds left gives 0.5.
                  float alpha = 1f;
                  if (gasClouds[index].TimeLeft < 0)
                  {
                     // The expired cloud is hidden, but the rotation and alpha block below still
                     // runs for it on this update.
                     gasClouds[index].Active = false;
                     graphics.SetVisible(gasClouds[index].GraphicsId, false);
                     graphics.SetVisible(gasClouds[index].GraphicsId2, false);
                     graphics.SetVisible(gasClouds[index].GraphicsId3, false);
                     graphics.SetVisible(animation[gasClouds[index].AnimationId].GraphicsId, false);
                  }
                  else if (gasClouds[index].TimeLeft < 0.5f)
                     alpha = gasClouds[index].TimeLeft*2f;
                  {
                     Graphics2DData gas = graphics[gasClouds[index].GraphicsId];
                     float rotation = gas.Rotation;
                     // The first sprite turns 1.2 per second of elapsed time, and its alpha pulses
                     // between 0.3 and 0.5 times the fade factor.
                     graphics.SetRotation(gasClouds[index].GraphicsId, rotation + elapsedTime*1.2f);
                     float fAlpha = ((float) Math.Sin(gasClouds[index].TimeLeft*1.7f))*0.1f + 0.4f;
                     graphics.SetAlpha(gasClouds[index].GraphicsId, fAlpha*alpha);
                     rotation = graphics[gasClouds[index].GraphicsId2].Rotation;
                     // The second sprite turns the other way at 0.4 per second, with alpha between
                     // 0.25 and 0.55.
                     graphics.SetRotation(gasClouds[index].GraphicsId2, rotation - (elapsedTime*0.4f));
                     fAlpha = ((float) Math.Sin(gasClouds[index].TimeLeft*2.9f))*0.15f + 0.4f;
                     graphics.SetAlpha(gasClouds[index].GraphicsId2, fAlpha*alpha);
                  }
               }
            }
         }
         // A cloud counts as active here if it was active when its iteration began, including one
         // that expired on this update.
         for (int dataItem = 0; dataItem < totalPickUpsData; dataItem++)
            data[dataItem].ActivePickupsTimeRemaining[pickUpId] = active ? GasCloudTime : 0f;
      }
   }
}
