/*
 * Runs a rotating chase order: every player has a Target it should eat and an Enemy hunting it,
 * and its spotlight layers are tinted with the target's colour whenever targets change.
 * AssignInitialTargets must run once after all players are added; it creates the Random used
 * everywhere else, links the players in a ring and precomputes the next assignment. Each frame
 * UpdateDistances refreshes distances, the arrow frame, the facing test and layer depths.
 * UpdateTargets drives a timer: a warning sound and pulsing spotlight under two seconds before a
 * change, a change animation in the next colour under half a second before, then ChangeTargets
 * commits the precomputed NewTarget values and CalculateNextTargets prepares the following set.
 * The Enemy link and the squared distance are also written on the target's entry, so one pass
 * serves both sides of a pair.
 */
using Microsoft.Xna.Framework;
using System;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Sound;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.Components.ChompyTarget
{
    internal sealed class ChompyTargetComponent : Component<ChompyTargetData>
    {
        /// <summary>
        /// Largest angle, 60 degrees, between a player's movement direction and the line to its
        /// target that still counts as facing it.
        /// </summary>
        private const float ChompAngle = (float)(Math.PI / 3);
        private const float ColourChangeNotificationTime = 1f;
        private const float InitialNotificationTime = 2f;
        /// <summary>
        /// With MinimumTimeBetweenColourChanges these bound ResetTimer; Random.Next excludes the
        /// upper bound, so a gap is a whole number of seconds from 5 to 29.
        /// </summary>
        private const int MaximumTimeBetweenColourChanges = 30;
        private const int MinimumTimeBetweenColourChanges = 5;
        private readonly SpriteSheetAnimationComponent animation;
        private readonly Graphics2DComponent graphics;
        private readonly MovementComponent movement;
        private readonly Position2DComponent position;
        private readonly float positionOffset;
        private readonly ChompyChompChompSettings settings;
        private readonly SoundComponent sound;
        private int changeTargetSound;
        /// <summary>
        /// True from a committed change until the change animation starts for the next round, so
        /// that animation is started once per round.
        /// </summary>
        private bool colourChangeNotImminent;
        /// <summary>
        /// True while the warning pulse runs; it also keeps the warning sound from replaying within
        /// the same round.
        /// </summary>
        private bool notificationMode;
        private float notificationTime;
        private Random random;
        /// <summary>
        /// A change is committed once timeSinceColourChange passes this value.
        /// </summary>
        private float timeOfNextColourChange;
        private float timeSinceColourChange;

        internal ChompyTargetComponent(ChompyChompChompSettings settings, ScreenBounds screenBounds, SoundComponent sound, Position2DComponent position, Graphics2DComponent graphics, MovementComponent movement, SpriteSheetAnimationComponent animation)
        {
            this.settings = settings;
            this.sound = sound;
            this.position = position;
            this.movement = movement;
            this.graphics = graphics;
            this.animation = animation;

            // Scales a y position so the full screen height shifts layer depth by at most 1/8;
            // with height 720, y = 360 gives 360 / 5760 = 0.0625.
            positionOffset = 1f / (8f * screenBounds.Height);
        }

        public override void Initialise()
        {
            base.Initialise();

            // Loads the warning sound once; UpdateTargets plays it through this handle.
            changeTargetSound = sound.Add("Audio/Effects/ColourChange");
        }

        internal int Add(int positionId, int movementId, Color colour)
        {
            // Creates four hidden layers on the player's position (arrow, standard, change, end)
            // with animations for the last three; UpdateDistances and the target cycle switch them
            // on later.
            int arrowGraphicsId = graphics.Add("Textures/Spotlight/SpotlightArrow", positionId, 0.7f);
            int standardGraphicsId = graphics.Add("Textures/Spotlight/Spotlight", positionId, 0.7f);
            int changeGraphicsId = graphics.Add("Textures/Spotlight/SpotlightChange", positionId, 0.7f);
            // The end layer sits at 0.69, just below the others' 0.7, and UpdateDistances keeps
            // that 0.01 gap.
            int endGraphicsId = graphics.Add("Textures/Spotlight/SpotlightEnd", positionId, 0.69f);

            graphics.SetVisible(arrowGraphicsId, false);
            graphics.SetVisible(standardGraphicsId, false);
            graphics.SetVisible(changeGraphicsId, false);
            graphics.SetVisible(endGraphicsId, false);

            int standardAnimationId = animation.Add(standardGraphicsId, 1f / 30f, 256, 92);
            int changeAnimationId = animation.Add(changeGraphicsId, 1f / 30f, 256, 92);
            int endAnimationId = animation.Add(endGraphicsId, 1f / 15f, 256, 92);

            return AddComponentData(new ChompyTargetData(positionId, movementId, colour, arrowGraphicsId, standardGraphicsId, changeGraphicsId, endGraphicsId, standardAnimationId,
                changeAnimationId, endAnimationId));
        }

        internal void AssignInitialTargets(int randomSeed)
        {
            // Must run after every Add and before UpdateTargets, since the Random made here is
            // used by CalculateNextTargets and ResetTimer.
            random = new Random(randomSeed);
            colourChangeNotImminent = false;
            timeSinceColourChange = 0;
            // A change time of 0 makes the first UpdateTargets with positive elapsed time commit
            // at once, replacing the ring with the precomputed NewTarget set; notification mode
            // starts on, so no warning sound plays before that.
            timeOfNextColourChange = 0;
            notificationTime = ColourChangeNotificationTime;
            notificationMode = true;

            int count = NumberOfItems;
            ChompyTargetData[] data = Data;

            for (int i = 0; i < count; i++)
            {
                // Player i chases (i + 1) % count: with 3 players, 0 chases 1, 1 chases 2, 2
                // chases 0, and each player's Enemy is the one before it.
                int newTarget = (i + 1) % count;

                data[i].Target = newTarget;
                // Every player starts with count - 2 candidates, everyone except itself and its
                // current target; AssignTarget lowers this as players are taken.
                data[i].PossibeTargets = count - 2;

                data[newTarget].Enemy = i;
            }

            CalculateNextTargets();
        }

        internal void UpdateDistances()
        {
            ChompyTargetData[] data = Data;

            for (int playerCount = NumberOfItems, i = 0; i < playerCount; ++i)
            {
                // Squared distance avoids a square root and is stored on the chaser's entry and,
                // as DistanceToEnemySquared, on the target's entry.
                Vector2 p1Position = position[data[i].PositionId].CurrentPosition;
                Vector2 p2Position = position[data[data[i].Target].PositionId].CurrentPosition;
                float distanceSquared = Vector2.DistanceSquared(p1Position, p2Position);

                data[i].DistanceToTargetSquared = distanceSquared;
                data[data[i].Target].DistanceToEnemySquared = distanceSquared;

                Vector2 directionTowards = new Vector2(p2Position.X - p1Position.X, p2Position.Y - p1Position.Y);
                // Atan2 plus pi lies in 0 to 2 pi and is split into 16 steps of pi / 8; the % 16
                // folds a rounded 16 back to 0. Target straight to the right (dx 10, dy 0):
                // Atan2(-10, 0) = -pi / 2, plus pi gives pi / 2, which is frame 4.
                int arrowFrame = (int)Math.Round(((float)Math.Atan2(-directionTowards.X, -directionTowards.Y) + MathHelper.Pi) / (MathHelper.Pi / 8))
                                 % 16;

                // The arrow sheet is a 4 by 4 grid of 192 by 64 cells read row by row, so frame 4
                // is column 0, row 1, at (0, 64).
                graphics.SetSourceRectangle(data[i].ArrowGraphicsId, new Rectangle(192 * (arrowFrame % 4), 64 * (arrowFrame / 4), 192, 64));

                Vector2 direction = movement[data[i].MovementId].Direction;

                // A player standing on its target counts as facing it; otherwise the clamp keeps
                // the cosine inside Acos's range despite rounding error.
                data[i].ChompyIsFacingTarget = (directionTowards.X == 0 && directionTowards.Y == 0)
                                               || (float)Math.Acos(MathHelper.Clamp(Vector2.Dot(direction, directionTowards)
                                                                                    / (direction.Length() * directionTowards.Length()), -1, 1)) <= ChompAngle;

                // Lower players on screen get a smaller depth, and i / 100000 separates players at
                // the same y. Example: y 360, height 720, player 2 gives 0.06252, so depth is
                // 0.63748 and the end layer 0.62748.
                float xOffset = p1Position.Y * positionOffset + i / 100000f;
                float depth = 0.7f - xOffset;
                float changeDepth = 0.69f - xOffset;

                graphics.SetLayerDepth(data[i].ArrowGraphicsId, depth);
                graphics.SetLayerDepth(data[i].StandardGraphicsId, depth);
                graphics.SetLayerDepth(data[i].ChangeGraphicsId, depth);
                graphics.SetLayerDepth(data[i].EndGraphicsId, changeDepth);

                // Arrow visibility follows the target helper setting on every call, so a change to
                // the setting shows on the next frame.
                if (settings.TargetHelperSetting)
                {
                    graphics.SetVisible(data[i].ArrowGraphicsId, true);
                }
                else if (!settings.TargetHelperSetting)
                {
                    graphics.SetVisible(data[i].ArrowGraphicsId, false);
                }
            }
        }

        internal void UpdateTargets(float elapsedTime, bool gameFinished)
        {
            ChompyTargetData[] data = Data;
            int count = NumberOfItems;

            if (!gameFinished)
            {
                // Time advances only while the game runs; the commit check below still runs after
                // the game finishes, but the timer no longer grows.
                timeSinceColourChange += elapsedTime;

                if (notificationMode)
                {
                    notificationTime += elapsedTime;
                    // sin(pi/2 + x) equals cos(x), so alpha = cos(4 pi t) / 2.5 + 0.6, swinging
                    // between 0.2 and 1.0 twice a second. ChangeTargets restores alpha to 1.
                    float alpha = (float)Math.Sin(Math.PI / 2 + notificationTime * 4 * Math.PI) / 2.5f + 0.6f;

                    int i;

                    for (i = 0; i < count; ++i)
                    {
                        graphics.SetAlpha(data[i].StandardGraphicsId, alpha);
                    }
                }

                float timeRemaining = timeOfNextColourChange - timeSinceColourChange;

                // On the first frame with under two seconds left, the pulse starts from full alpha
                // and the warning plays once.
                if (!notificationMode && timeRemaining < 2)
                {
                    notificationMode = true;
                    notificationTime = 0;

                    sound.Play(changeTargetSound);
                }
                else if (colourChangeNotImminent && timeRemaining < 0.5f)
                {
                    // As an else branch, this fires on a later frame than the warning, once under
                    // half a second remains. It shows the change layer in the next target's colour
                    // and restarts the change and end animations.
                    colourChangeNotImminent = false;

                    for (int i = 0; i < count; ++i)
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

            if (timeSinceColourChange > timeOfNextColourChange)
            {
                // Subtracting keeps the overshoot instead of zeroing, so a long frame does not
                // stretch the next interval.
                timeSinceColourChange -= timeOfNextColourChange;

                // Order matters: ChangeTargets consumes NewTarget and resets it to -1, ResetTimer
                // sets the next interval, and only then can CalculateNextTargets fill NewTarget
                // again.
                ChangeTargets();
                ResetTimer();
                CalculateNextTargets();

                notificationMode = false;
                colourChangeNotImminent = true;
            }
        }

        /// <summary>
        /// Records newTarget as id's next target and lowers PossibeTargets for every player that
        /// thereby loses an option. Each condition skips players for whom the lost option was
        /// already ruled out, so nothing is counted twice.
        /// </summary>
        private static void AssignTarget(ChompyTargetData[] data, int count, int id, int newTarget)
        {
            data[id].NewTarget = newTarget;

            for (int i = 0; i < count; ++i)
            {
                // The first clause: i loses newTarget, now taken, unless newTarget is i itself,
                // i's current target, or already heading for i. The second: newTarget may no
                // longer pick id, which would make a mutual pair, unless id is newTarget's current
                // target or is already taken.
                if ((newTarget != i && newTarget != data[i].Target && data[newTarget].NewTarget != i)
                    || (newTarget == i && id != data[i].Target && !data[id].Assigned))
                {
                    data[i].PossibeTargets--;
                }
            }

            data[newTarget].Assigned = true;
        }

        /// <summary>
        /// Greedy, most constrained first: it repeatedly takes the unassigned player with the
        /// fewest remaining candidates and gives it a random legal target. Between rounds it relies
        /// on ChangeTargets having reset NewTarget to -1, Assigned to false and the counts to count
        /// - 2.
        /// </summary>
        private void CalculateNextTargets()
        {
            int count = NumberOfItems;
            ChompyTargetData[] data = Data;

            int totalAssigned = count;
            int current = random.Next(count);

            // With exactly four players, one random player is seeded first with its Enemy or its
            // Target on a coin flip, which uses up one of the assignments.
            if (count == 4)
            {
                int newTarget = random.Next(2) == 0 ? data[current].Enemy : data[current].Target;

                AssignTarget(data, count, current, newTarget);

                totalAssigned--;
            }

            while (totalAssigned-- > 0)
            {
                // PossibeTargets never exceeds count - 2, so starting at count ensures an
                // unassigned player is picked while one remains; ties go to the lowest index.
                int lowest = count;
                int j;

                for (j = 0; j < count; ++j)
                    if (data[j].NewTarget < 0 && data[j].PossibeTargets < lowest)
                    {
                        current = j;
                        lowest = data[j].PossibeTargets;
                    }

                // Starting at a random index and stepping forward with wraparound, a candidate is
                // rejected if it is the player itself, its current target, already taken, or
                // already heading for this player.
                int newTarget = random.Next(count);

                while (newTarget == current || newTarget == data[current].Target || data[newTarget].Assigned
                       || data[newTarget].NewTarget == current)
                {
                    newTarget = (newTarget + 1) % count;
                }

                AssignTarget(data, count, current, newTarget);
            }
        }

        private void ChangeTargets()
        {
            int count = NumberOfItems;
            ChompyTargetData[] data = Data;

            for (int i = 0; i < count; ++i)
            {
                // Commits the precomputed target, then clears NewTarget, Assigned and the
                // candidate count for the next CalculateNextTargets.
                data[i].Target = data[i].NewTarget;
                data[i].NewTarget = -1;
                data[i].Assigned = false;
                data[i].PossibeTargets = count - 2;

                // Enemy is set from the new Target, so it must follow the assignment above.
                data[data[i].Target].Enemy = i;
                graphics.SetColour(data[i].ArrowGraphicsId, data[data[i].Target].Colour);
                graphics.SetColour(data[i].StandardGraphicsId, data[data[i].Target].Colour);
                graphics.SetColour(data[i].EndGraphicsId, data[data[i].Target].Colour);
                graphics.SetAlpha(data[i].StandardGraphicsId, 1f);

                animation.SetCurrentFrame(data[i].StandardAnimationId, 0);

                if (settings.TargetHelperSetting)
                {
                    graphics.SetVisible(data[i].ArrowGraphicsId, true);
                }
                graphics.SetVisible(data[i].StandardGraphicsId, true);
                graphics.SetVisible(data[i].ChangeGraphicsId, false);
                graphics.SetVisible(data[i].EndGraphicsId, false);
            }
        }

        private void ResetTimer()
        {
            // The interval is an integer from 5 to 29 seconds.
            timeOfNextColourChange = random.Next(MinimumTimeBetweenColourChanges, MaximumTimeBetweenColourChanges);
        }
    }
}
