/*
 * Runs the rotating-target game for the chompies: each one has a current target shown by coloured
 * spotlight graphics, and all targets are reshuffled at random intervals. AssignInitialTargets
 * seeds the random source, links everyone in a ring and computes the first next targets.
 * UpdateDistances, once a frame, measures distances, turns the helper arrow and tests facing.
 * UpdateTargets counts down, flashes and then swaps the spotlight graphics as a change nears, and
 * finally applies the next targets and computes the ones after.
 */
using System;
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget
{
    internal sealed class ChompyTargetComponent : Component<ChompyTargetData>
    {
        /// <summary>
        /// Flashing starts 2 seconds before a change. The change graphics appear at half of
        /// ColourChangeNotificationTime, which is 0.5 seconds before the change.
        /// </summary>
        private const float InitialNotificationTime = 2f;
        private const float ColourChangeNotificationTime = 1f;

        /// <summary>
        /// Random.Next excludes the upper bound, so intervals are whole seconds from 5 to 29.
        /// </summary>
        private const int MinimumTimeBetweenColourChanges = 5;
        private const int MaximumTimeBetweenColourChanges = 30;

        /// <summary>
        /// In radians, about 60 degrees.
        /// </summary>
        private const float ChompAngle = 1.0471976f;

        private readonly SpriteSheetAnimationComponent animation;
        private readonly Graphics2DComponent graphics;
        private readonly MovementComponent movement;

        private readonly Position2DComponent position;
        private readonly float positionOffset;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private int changeTargetSound;

        private bool colourChangeNotImminent;

        private bool notificationMode;
        private float notificationTime;

        private Random random;

        private float timeOfNextColourChange;
        private float timeSinceColourChange;

        internal ChompyTargetComponent(ChompyChompChompSettings settings, ScreenBounds screenBounds,
                                       SoundComponent sound,
                                       Position2DComponent position, Graphics2DComponent graphics,
                                       MovementComponent movement,
                                       SpriteSheetAnimationComponent animation)
        {
            this.settings = settings;

            this.sound = sound;
            this.position = position;
            this.movement = movement;
            this.graphics = graphics;
            this.animation = animation;

            // Maps Y to a depth offset from 0 to 0.125 over the screen height; on a 720-pixel
            // screen, Y 360 gives 360 / 5760 = 0.0625.
            positionOffset = 1f / (8f * screenBounds.Height);
        }

        internal override void Initialise()
        {
            base.Initialise();
            // UpdateTargets plays this sound when notification starts, so Initialise must run
            // first.
            changeTargetSound = sound.Add("Audio/Effects/ColourChange");
        }

        /// <summary>
        /// All four graphics start hidden. The end animation runs at half the frame rate of the
        /// others, and the arrow has no animation because UpdateDistances sets its frame.
        /// </summary>
        internal int Add(int positionId, int movementId, Color colour)
        {
            int arrowId = graphics.Add("Textures/Spotlight/SpotlightArrow", positionId, Layers.Spotlight);
            int standardId = graphics.Add("Textures/Spotlight/Spotlight", positionId, Layers.Spotlight);
            int changeId = graphics.Add("Textures/Spotlight/SpotlightChange", positionId, Layers.Spotlight);
            int endId = graphics.Add("Textures/Spotlight/SpotlightEnd", positionId, Layers.SpotlightEnd);

            graphics.SetVisible(arrowId, false);
            graphics.SetVisible(standardId, false);
            graphics.SetVisible(changeId, false);
            graphics.SetVisible(endId, false);

            int standardAnimationId = animation.Add(standardId, 1 / 30f, 256, 92);
            int changeAnimationId = animation.Add(changeId, 1 / 30f, 256, 92);
            int endAnimationId = animation.Add(endId, 1 / 15f, 256, 92);

            return AddComponentData(new ChompyTargetData(positionId, movementId, colour, arrowId, standardId,
                                                         changeId, endId, standardAnimationId, changeAnimationId,
                                                         endAnimationId));
        }

        /// <summary>
        /// With four chompies the ring is 0 to 1, 1 to 2, 2 to 3 and 3 to 0, with each target's
        /// Enemy pointing back.
        /// </summary>
        internal void AssignInitialTargets(int randomSeed)
        {
            random = new Random(randomSeed);

            colourChangeNotImminent = false;

            timeSinceColourChange = 0;
            // A zero interval means the first UpdateTargets call with gameFinished false and
            // positive elapsed time applies the next targets at once.
            timeOfNextColourChange = 0;

            notificationTime = ColourChangeNotificationTime;
            notificationMode = true;

            int count = NumberOfItems;

            ChompyTargetData[] data = Data;

            for (int i = 0; i < count; i++)
            {
                int target = (i + 1) % count;

                data[i].Target = target;
                // Candidates left for the next target: everyone except the chompy itself and its
                // current target.
                data[i].PossibeTargets = count - 2;

                data[target].Enemy = i;
            }

            CalculateNextTargets();
        }

        /// <summary>
        /// Each squared distance is stored twice: as the chompy's distance to its target and as
        /// that target's distance to its enemy.
        /// </summary>
        internal void UpdateDistances()
        {
            ChompyTargetData[] data = Data;
            int count = NumberOfItems;

            for (int i = 0; i < count; i++)
            {
                Vector2 chompyPosition = position[data[i].PositionId].CurrentPosition;
                Vector2 targetPosition = position[data[data[i].Target].PositionId].CurrentPosition;

                float distanceSquared = Vector2.DistanceSquared(chompyPosition, targetPosition);

                data[i].DistanceToTargetSquared = distanceSquared;
                data[data[i].Target].DistanceToEnemySquared = distanceSquared;

                var direction =
                    new Vector2(targetPosition.X - chompyPosition.X, targetPosition.Y - chompyPosition.Y);

                // Picks one of 16 sectors of 22.5 degrees. For direction (1, 0), Atan2(-1, 0) is
                // -π/2; adding π gives π/2, and dividing by π/8 gives 4.
                int directionIndex =
                    (int)
                        Math.Round(((float) Math.Atan2(-direction.X, -direction.Y) + MathHelper.Pi) /
                                   (MathHelper.PiOver4 / 2)) % 16;

                // Cells are 192 by 64, four per row, so sector 4 is column 0, row 1: (0, 64, 192,
                // 64).
                graphics.SetSourceRectangle(data[i].ArrowGraphicsId,
                                            new Rectangle(192 * (directionIndex % 4),
                                                          64 * (directionIndex / 4), 192, 64));

                Vector2 chompyDirection = movement[data[i].MovementId].Direction;

                // Facing holds when the chompy sits on its target or the angle to the target is
                // within ChompAngle. The clamp keeps rounding from pushing the Acos input outside
                // -1 to 1.
                data[i].ChompyIsFacingTarget = direction.X == 0 && direction.Y == 0 ||
                                               (float) Math.Acos(
                                                   MathHelper.Clamp(
                                                       Vector2.Dot(chompyDirection, direction) /
                                                       (chompyDirection.Length() * direction.Length()), -1, 1)) <=
                                               ChompAngle;

                // The tiny per-index term gives two chompies at the same Y distinct depths.
                float spriteSheetOffset = chompyPosition.Y * positionOffset + i / 100000f;

                float colourLayer = Layers.Spotlight - spriteSheetOffset;
                float outlineLayer = Layers.SpotlightEnd - spriteSheetOffset;

                graphics.SetLayerDepth(data[i].ArrowGraphicsId, colourLayer);
                graphics.SetLayerDepth(data[i].StandardGraphicsId, colourLayer);
                graphics.SetLayerDepth(data[i].ChangeGraphicsId, colourLayer);
                graphics.SetLayerDepth(data[i].EndGraphicsId, outlineLayer);

                if (settings.TargetHelperSetting)
                    graphics.SetVisible(data[i].ArrowGraphicsId, true);
                else if (!settings.TargetHelperSetting)
                    graphics.SetVisible(data[i].ArrowGraphicsId, false);
            }
        }

        /// <summary>
        /// When gameFinished is set the countdown stops, but the change check at the end still
        /// runs.
        /// </summary>
        internal void UpdateTargets(float elapsedTime, bool gameFinished)
        {
            ChompyTargetData[] data = Data;
            int count = NumberOfItems;

            if (!gameFinished)
            {
                timeSinceColourChange += elapsedTime;

                if (notificationMode)
                {
                    notificationTime += elapsedTime;

                    // whiteFactor swings from 0 to 1 twice a second and moves each target colour
                    // that far towards white: red 218 at 0.5 becomes 218 + 18 = 236.
                    float whiteFactor = ((float) Math.Sin(notificationTime * 4 * Math.PI) + 1) / 2;

                    for (int i = 0; i < count; i++)
                    {
                        Color colour = data[data[i].Target].Colour;

                        colour.R += (byte) ((255 - colour.R) * whiteFactor);
                        colour.G += (byte) ((255 - colour.G) * whiteFactor);
                        colour.B += (byte) ((255 - colour.B) * whiteFactor);

                        graphics.SetColour(data[i].StandardGraphicsId, colour);
                    }
                }

                float timeTillChange = timeOfNextColourChange - timeSinceColourChange;

                // These branches are exclusive, so the change graphics wait at least one frame
                // after notification starts. They are shown only once per change because their
                // flag is cleared.
                if (!notificationMode && timeTillChange < InitialNotificationTime)
                {
                    notificationMode = true;
                    notificationTime = 0;
                    sound.Play(changeTargetSound);
                }
                else if (colourChangeNotImminent && timeTillChange < ColourChangeNotificationTime / 2)
                {
                    colourChangeNotImminent = false;

                    for (int i = 0; i < count; i++)
                    {
                        graphics.SetColour(data[i].ChangeGraphicsId, data[data[i].NewTarget].Colour);

                        animation.SetCurrentFrame(data[i].ChangeAnimationId, 0);
                        animation.SetCurrentFrame(data[i].EndAnimationId, 0);

                        graphics.SetVisible(data[i].ArrowGraphicsId, false);
                        graphics.SetVisible(data[i].StandardGraphicsId, false);
                        graphics.SetVisible(data[i].ChangeGraphicsId, true);
                        graphics.SetVisible(data[i].EndGraphicsId, true);
                    }
                }
            }

            // Subtracting keeps any overshoot: an interval of 10 with 10.03 accumulated carries
            // 0.03 into the next cycle.
            if (timeSinceColourChange > timeOfNextColourChange)
            {
                timeSinceColourChange -= timeOfNextColourChange;

                // ChangeTargets must run first, since it resets the NewTarget, Assigned and
                // PossibeTargets values that CalculateNextTargets reads.
                ChangeTargets();
                ResetTimer();

                CalculateNextTargets();

                notificationMode = false;
                colourChangeNotImminent = true;
            }
        }

        /// <summary>
        /// Records id's next target, then lowers the count of each chompy that loses an option.
        /// That is anyone who could have picked the now-taken newTarget, and newTarget itself,
        /// which may not pick id back. The second case is skipped when id was already newTarget's
        /// current target or was already counted as taken.
        /// </summary>
        private static void AssignTarget(ChompyTargetData[] data, int count, int id, int newTarget)
        {
            data[id].NewTarget = newTarget;

            for (int i = 0; i < count; i++)
                if (((newTarget != i && newTarget != data[i].Target && data[newTarget].NewTarget != i) ||
                     (newTarget == i && id != data[i].Target && !data[id].Assigned)))
                    data[i].PossibeTargets--;

            data[newTarget].Assigned = true;
        }

        private void CalculateNextTargets()
        {
            int count = NumberOfItems;

            ChompyTargetData[] data = Data;
            int unresolved = count;

            int i = random.Next(count);

            // With exactly four chompies, a random one first gets its current enemy or its current
            // target on a coin flip, outside the rules used below.
            if (count == 4)
            {
                int enemyShuffle = random.Next(2);

                int target = enemyShuffle == 0 ? data[i].Enemy : data[i].Target;

                AssignTarget(data, count, i, target);
                unresolved--;
            }

            while (unresolved > 0)
            {
                // Most constrained first: this picks the unresolved chompy with the fewest
                // candidates, with the lowest index winning ties.
                int similarCount = count;

                for (int j = 0; j < count; j++)
                    if (data[j].NewTarget < 0 && data[j].PossibeTargets < similarCount)
                    {
                        i = j;
                        similarCount = data[j].PossibeTargets;
                    }

                // Probes forward with wraparound from a random start, skipping self, the current
                // target, taken chompies and any chompy already picking i. The loop ends only on a
                // passing candidate, so one must remain.
                int target = random.Next(count);

                while (target == i || target == data[i].Target || data[target].Assigned ||
                       data[target].NewTarget == i)
                    target = (target + 1) % count;

                AssignTarget(data, count, i, target);

                unresolved--;
            }
        }

        /// <summary>
        /// Promotes every NewTarget, resets per-round state, and returns each chompy to the
        /// standard spotlight recoloured for its new target.
        /// </summary>
        private void ChangeTargets()
        {
            int count = NumberOfItems;
            ChompyTargetData[] data = Data;

            for (int i = 0; i < count; i++)
            {
                data[i].Target = data[i].NewTarget;
                data[i].NewTarget = -1;
                data[i].Assigned = false;
                data[i].PossibeTargets = count - 2;
                data[data[i].Target].Enemy = i;

                graphics.SetColour(data[i].ArrowGraphicsId, data[data[i].Target].Colour);
                graphics.SetColour(data[i].StandardGraphicsId, data[data[i].Target].Colour);
                graphics.SetColour(data[i].EndGraphicsId, data[data[i].Target].Colour);
                graphics.SetAlpha(data[i].StandardGraphicsId, 1f);

                animation.SetCurrentFrame(data[i].StandardAnimationId, 0);

                if (settings.TargetHelperSetting)
                    graphics.SetVisible(data[i].ArrowGraphicsId, true);

                graphics.SetVisible(data[i].StandardGraphicsId, true);
                graphics.SetVisible(data[i].ChangeGraphicsId, false);
                graphics.SetVisible(data[i].EndGraphicsId, false);
            }

            // This is a second pass because Enemy is complete only after the first loop. With four
            // chompies whose target and enemy differ, exactly one index is left for OtherPlayer.
            for (int i = 0; i < count; i++)
                for (int j = 0; j < count; j++)
                    if (j != i && j != data[i].Target && j != data[i].Enemy)
                        data[i].OtherPlayer = j;
        }

        private void ResetTimer()
        {
            timeOfNextColourChange = random.Next(MinimumTimeBetweenColourChanges, MaximumTimeBetweenColourChanges);
        }
    }
}
