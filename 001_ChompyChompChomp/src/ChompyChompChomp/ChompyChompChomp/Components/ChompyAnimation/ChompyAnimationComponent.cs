/*
 * Picks one body sprite per chompy out of seven animation kinds in sixteen facings, plus a
 * matching antenna sprite when computer controlled, and swaps to victory or defeat sprites when
 * the game ends. Add creates every hidden graphic and sprite-sheet animation for a player and
 * stores their ids in ChompyAnimationData. Each frame, Update reads movement direction,
 * acceleration and target and enemy distances, then calls UpdateAnimation, which hides the sprite
 * shown last and shows the new one with the stored alpha, colour, visibility and a depth taken
 * from screen Y. BigChomp starts a chomp that Update ends after one cycle, and GameOver blocks
 * SetVisible until Initialise.
 */
namespace LorlaZa.ChompyChompChomp.Components.ChompyAnimation
{
    using System;
    using System.Globalization;
    using Microsoft.Xna.Framework;
    using SandwichComponents;
    using SandwichComponents.Graphics2D;
    using SandwichComponents.Position2D;
    using SandwichComponents.SpriteSheetAnimation;
    using SandwichFramework;
    using Scoring;
    using ChompyTarget;
    using Movement;

    internal sealed class ChompyAnimationComponent : Component<ChompyAnimationData>
    {
        /// <summary>
        /// Sixteen facings of 22.5 degrees cover the full circle; both the texture names and the
        /// orientation computed in Update depend on this count.
        /// </summary>
        private const int NumberOfOrientations = 16;

        /// <summary>
        /// The animation id constants index the first dimension of the texture name arrays and of
        /// every per-kind table in Add, so their values follow the order of baseNames in the
        /// constructor.
        /// </summary>
        private const int NormalIdleAnimationId = 0;

        private const int NormalRunningAnimationId = 1;

        private const int HappyToChompIdleAnimationId = 2;

        private const int HappyToChompRunningAnimationId = 3;

        private const int AfraidIdleAnimationId = 4;

        private const int AfraidRunningAnimationId = 5;

        private const int ChompingAnimationId = 6;

        /// <summary>
        /// Kept squared so it can be compared with squared distances without a square root; it
        /// equals 140 squared.
        /// </summary>
        private const float ComfortDistanceSquared = 19600.0f;

        private readonly SpriteSheetAnimationComponent animation;

        /// <summary>
        /// Indexed [animation kind][orientation]; filled once in the constructor and reused by
        /// every Add call.
        /// </summary>
        private readonly string[][] animationTextureNames;

        /// <summary>
        /// Same shape as animationTextureNames but for antenna textures, which are handled only for
        /// computer-controlled chompies.
        /// </summary>
        private readonly string[][] antennaTextureNames;

        private readonly ChompyTargetComponent chompyTarget;

        private readonly Graphics2DComponent graphics;

        private readonly MovementComponent movement;

        private readonly Position2DComponent position;

        /// <summary>
        /// Scales screen Y into layer depth: across the screen height, Y times this value runs from
        /// 0 to 0.125.
        /// </summary>
        private readonly float positionOffset;

        /// <summary>
        /// Seeded from the constructor argument, so the same seed and order of Add calls give the
        /// same victory and defeat starting frames.
        /// </summary>
        private readonly Random random;

        private readonly ScoringComponent scoring;

        /// <summary>
        /// Set by GameOver and cleared by Initialise; while it is true, SetVisible is ignored.
        /// </summary>
        private bool gameOver;

        internal ChompyAnimationComponent(
            ScreenBounds screenBounds, 
            Position2DComponent position,
            MovementComponent movement,
            Graphics2DComponent graphics,
            SpriteSheetAnimationComponent animation,
            ChompyTargetComponent chompyTarget,
            ScoringComponent scoring,
            int randomSeed)
        {
            this.position = position;
            this.movement = movement;
            this.graphics = graphics;
            this.animation = animation;
            this.chompyTarget = chompyTarget;
            this.scoring = scoring;
            // For example, a height of 480 gives 1/3840, so a chompy at Y 240 adds 0.0625 to its
            // depth offset.
            this.positionOffset = 1.0f / (8.0f * screenBounds.Height);

            // Index j matches the animation id constants, and the three idle kinds all share the
            // StandardIdle textures.
            string[] baseNames = {
                "StandardIdle",
                "StandardRun",
                "StandardIdle",
                "ChompRun",
                "StandardIdle",
                "FearRun",
                "BigChomp"
            };

            this.animationTextureNames = new string[baseNames.Length][];
            this.antennaTextureNames = new string[baseNames.Length][];
            for (int j = 0; j < baseNames.Length; j++)
            {
                this.animationTextureNames[j] = new string[NumberOfOrientations];
                this.antennaTextureNames[j] = new string[NumberOfOrientations];

                for (int i = 0; i < NumberOfOrientations; i++)
                {
                    // The invariant culture keeps the decimal point as '.', which is then
                    // replaced. i = 1 gives 22.5 and "22_5", i = 2 gives "45", and i = 15 gives
                    // "337_5", so a name is for example Textures/Players/FearRun/22_5.
                    string numberName = (i * 22.5f).ToString(CultureInfo.InvariantCulture).Replace('.', '_');
                    this.animationTextureNames[j][i] = "Textures/Players/" + baseNames[j] + "/" + numberName;
                    this.antennaTextureNames[j][i] = "Textures/Players/Antenna/" + baseNames[j] + "/" + numberName;
                }
            }

            this.random = new Random(randomSeed);
        }

        /// <summary>
        /// Clears the game-over flag so that SetVisible works again for a new round.
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();

            this.gameOver = false;
        }

        /// <summary>
        /// For one player, creates 7 × 16 body graphics and as many antenna graphics, each hidden
        /// and with its own sprite-sheet animation, plus victory and defeat graphics. It returns
        /// the index of the new ChompyAnimationData entry, which the other methods take as id.
        /// </summary>
        internal int Add(
            int playerId,
            int positionId,
            int movementId,
            int chompyTargetId,
            int scoringId,
            Vector2 offset,
            Vector2 antennaOffset,
            bool computerControlled)
        {
            int[][] graphicsIds = new int[this.animationTextureNames.Length][];
            int[][] antennaGraphicsIds = new int[this.antennaTextureNames.Length][];
            int[] bigChompGraphicsIds = new int[NumberOfOrientations];
            int[] bigChompAntennaGraphicsIds = new int[NumberOfOrientations];

            // One entry per animation kind: the idle kinds and the chomp kind advance a frame
            // every 1/15 s, and the running kinds every 1/30 s.
            float[] secondsPerFrame = {
                1.0f / (3.0f * 5.0f),
                1.0f / (3.0f * 10.0f),
                1.0f / (3.0f * 5.0f),
                1.0f / (3.0f * 10.0f),
                1.0f / (3.0f * 5.0f),
                1.0f / (3.0f * 10.0f),
                1.0f / (3.0f * 5.0f)
            };

            // Indexed [kind, orientation, 0 = frame width or 1 = frame height], in pixels.
            int[,,] animationOffsetFrameSizeOrderRedBlue = new[,,] {
                {
                    { 98, 88 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 88 }, { 112, 88 }, { 122, 88 }, { 118, 88 },
                    { 98, 78 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 88 }, { 112, 88 }, { 122, 88 }, { 118, 88 }
                },
                {
                    { 98, 98 }, { 116, 100 }, { 122, 108 }, { 112, 108 }, { 88, 98 }, { 112, 98 }, { 122, 88 }, { 118, 88 },
                    { 98, 88 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 98 }, { 112, 98 }, { 122, 98 }, { 118, 98 }
                },
                {
                    { 98, 88 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 88 }, { 112, 88 }, { 122, 88 }, { 118, 88 },
                    { 98, 78 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 88 }, { 112, 88 }, { 122, 88 }, { 118, 88 }
                },
                {
                    { 98, 98 }, { 116, 100 }, { 122, 108 }, { 112, 108 }, { 88, 98 }, { 112, 98 }, { 122, 88 }, { 118, 88 },
                    { 98, 88 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 98 }, { 112, 98 }, { 122, 98 }, { 118, 98 }
                },
                {
                    { 98, 88 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 88 }, { 112, 88 }, { 122, 88 }, { 118, 88 },
                    { 98, 78 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 88 }, { 112, 88 }, { 122, 88 }, { 118, 88 }
                },
                {
                    { 98, 98 }, { 116, 100 }, { 122, 108 }, { 112, 108 }, { 88, 98 }, { 112, 98 }, { 122, 88 }, { 118, 88 },
                    { 98, 88 }, { 116, 90 }, { 122, 88 }, { 112, 88 }, { 88, 98 }, { 112, 98 }, { 122, 98 }, { 118, 98 }
                },
                {
                    { 98, 118 }, { 128, 128 }, { 128, 128 }, { 118, 128 }, { 108, 128 }, { 118, 128 }, { 128, 128 },
                    { 118, 128 },
                    { 98, 128 }, { 128, 128 }, { 128, 128 }, { 118, 128 }, { 108, 128 }, { 118, 128 }, { 128, 128 },
                    { 118, 128 }
                }
            };

            // Same layout as the body table but for antenna frames; every antenna frame is 48
            // high.
            int[,,] antennaAnimationOffsetFrameSizeOrderRedBlue = new[,,] {
                {
                    { 18, 48 }, { 28, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 28, 48 }, 
                    { 18, 48 }, { 28, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 28, 48 }
                },
                {
                    { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, 
                    { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }
                },
                {
                    { 18, 48 }, { 28, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 28, 48 }, 
                    { 18, 48 }, { 28, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 28, 48 }
                },
                {
                    { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, 
                    { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }
                },
                {
                    { 18, 48 }, { 28, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 28, 48 }, 
                    { 18, 48 }, { 28, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 38, 48 }, { 28, 48 }
                },
                {
                    { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, 
                    { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }, { 28, 48 }
                },
                {
                    { 28, 48 }, { 38, 48 }, { 72, 48 }, { 78, 48 }, { 78, 48 }, { 78, 48 }, { 72, 48 }, { 38, 48 }, 
                    { 28, 48 }, { 38, 48 }, { 72, 48 }, { 78, 48 }, { 78, 48 }, { 78, 48 }, { 72, 48 }, { 38, 48 }
                }
            };

            // Frames per row for each kind; only the first column is read, to size the source
            // rectangle.
            int[,] numberOfFramesOnSheet = new[, ] {
                { 6, 1 }, { 12, 1 }, { 6, 1 }, { 12, 1 }, { 6, 1 }, { 12, 1 }, { 5, 1 }
            };

            for (int j = 0; j < this.animationTextureNames.Length; j++)
            {
                graphicsIds[j] = new int[NumberOfOrientations];
                antennaGraphicsIds[j] = new int[NumberOfOrientations];

                for (int i = 0; i < NumberOfOrientations; i++)
                {
                    // Each sprite is attached to the chompy's position entry so it moves with it.
                    // It starts hidden until UpdateAnimation picks it.
                    int graphicsId = this.graphics.Add(this.animationTextureNames[j][i], positionId, 0.4f);
                    this.graphics.SetVisible(graphicsId, false);
                    this.graphics.SetOffset(graphicsId, offset);

                    int frameWidth = animationOffsetFrameSizeOrderRedBlue[j, i, 0];
                    int frameHeight = animationOffsetFrameSizeOrderRedBlue[j, i, 1];

                    // The source rectangle selects this player's row on the shared sheet, with y =
                    // frameHeight × playerId and width = frames × frameWidth. For player 2,
                    // StandardRun, orientation 0, that is (0, 196, 12 × 98 = 1176, 98).
                    int animationId = this.animation.Add(
                        graphicsId,
                        secondsPerFrame[j],
                        frameWidth,
                        frameHeight,
                        new Rectangle(
                            0, 
                            frameHeight * playerId,
                            numberOfFramesOnSheet[j, 0] * frameWidth,
                            frameHeight));

                    // For the chomp kind, the animation id is kept rather than the graphics id, so
                    // BigChomp and Update can rewind it and read its frames.
                    if (j == ChompingAnimationId)
                    {
                        bigChompGraphicsIds[i] = animationId;
                    }

                    graphicsIds[j][i] = graphicsId;

                    graphicsId = this.graphics.Add(this.antennaTextureNames[j][i], positionId, 0.4f);
                    this.graphics.SetVisible(graphicsId, false);
                    this.graphics.SetOffset(graphicsId, antennaOffset);

                    frameWidth = antennaAnimationOffsetFrameSizeOrderRedBlue[j, i, 0];
                    frameHeight = antennaAnimationOffsetFrameSizeOrderRedBlue[j, i, 1];

                    // Antenna animations get no source rectangle, so they are not split into
                    // per-player rows.
                    animationId = this.animation.Add(graphicsId, secondsPerFrame[j], frameWidth, frameHeight);

                    if (j == ChompingAnimationId)
                    {
                        bigChompAntennaGraphicsIds[i] = animationId;
                    }

                    antennaGraphicsIds[j][i] = graphicsId;
                }
            }

            // The victory sheet holds 24 frames of 128 × 88 in this player's row. A random
            // starting frame keeps chompies out of step with each other.
            int victoryGraphicsId = this.graphics.Add("Textures/Players/Victory", positionId, 0.4f);
            int victoryGraphicsAnimationId = this.animation.Add(
                victoryGraphicsId,
                1.0f / (3.0f * 10.0f),
                128,
                88,
                new Rectangle(0, 88 * playerId, 24 * 128, 88));
            int victoryStartingFrame = this.random.Next(this.animation[victoryGraphicsAnimationId].NumberOfFrames);
            this.graphics.SetOffset(victoryGraphicsId, offset);
            this.graphics.SetVisible(victoryGraphicsId, false);
            this.animation.SetCurrentFrame(victoryGraphicsAnimationId, victoryStartingFrame);

            int defeatGraphicsId = this.graphics.Add("Textures/Players/Defeat", positionId, 0.4f);
            int defeatGraphicsAnimationId = this.animation.Add(
                defeatGraphicsId,
                1.0f / (3.0f * 10.0f),
                108,
                88,
                new Rectangle(0, 88 * playerId, 24 * 108, 88));
            int defeatStartingFrame = this.random.Next(this.animation[defeatGraphicsAnimationId].NumberOfFrames);
            this.graphics.SetOffset(defeatGraphicsId, offset);
            this.graphics.SetVisible(defeatGraphicsId, false);
            this.animation.SetCurrentFrame(defeatGraphicsAnimationId, defeatStartingFrame);

            // The antenna starts at the same frame as the body's victory animation so the two stay
            // in step; defeat below works the same way.
            int victoryAntennaId = this.graphics.Add("Textures/Players/Antenna/Victory", positionId, 0.4f);
            int victoryAntennaAnimationId = this.animation.Add(victoryAntennaId, 1.0f / (3.0f * 10.0f), 88, 48);
            this.graphics.SetOffset(victoryAntennaId, antennaOffset);
            this.graphics.SetVisible(victoryAntennaId, false);
            this.animation.SetCurrentFrame(victoryAntennaAnimationId, victoryStartingFrame);

            int defeatAntennaId = this.graphics.Add("Textures/Players/Antenna/Defeat", positionId, 0.4f);
            int defeatAntennaAnimationId = this.animation.Add(defeatAntennaId, 1.0f / (3.0f * 10.0f), 28, 48);
            this.graphics.SetOffset(defeatAntennaId, antennaOffset);
            this.graphics.SetVisible(defeatAntennaId, false);
            this.animation.SetCurrentFrame(defeatAntennaAnimationId, defeatStartingFrame);

            // All ids gathered above go into one data entry, and its index is returned.
            return this.AddComponentData(
                new ChompyAnimationData(
                    positionId,
                    movementId,
                    chompyTargetId,
                    scoringId,
                    graphicsIds,
                    bigChompGraphicsIds,
                    antennaGraphicsIds,
                    bigChompAntennaGraphicsIds,
                    victoryGraphicsId,
                    defeatGraphicsId,
                    victoryAntennaId,
                    defeatAntennaId,
                    computerControlled));
        }

        /// <summary>
        /// Resets both chomp flags and rewinds all sixteen chomp animations to frame 0, so
        /// whichever facing Update picks starts from the beginning. Antenna chomp animations are
        /// rewound only for computer-controlled chompies.
        /// </summary>
        internal void BigChomp(int id)
        {
            this.Data[id].ChompingPlayedOnce = false;
            this.Data[id].Chomping = true;
            for (int j = 0; j < this.Data[id].BigChompAnimationIds.Length; j++)
            {
                this.animation.SetCurrentFrame(this.Data[id].BigChompAnimationIds[j], 0);
                if (this.Data[id].ComputerControlled)
                {
                    this.animation.SetCurrentFrame(this.Data[id].BigChompAntennaAnimationIds[j], 0);
                }
            }
        }

        /// <summary>
        /// Hides only the sprite recorded by AnimationType and AnimationOrientation.
        /// UpdateAnimation later shows the chosen sprite again according to Visible.
        /// </summary>
        internal void Dead(int id)
        {
            this.graphics.SetVisible(
                this.Data[id].ChompyGraphics[this.Data[id].AnimationType][this.Data[id].AnimationOrientation], 
                false);
            if (this.Data[id].ComputerControlled)
            {
                this.graphics.SetVisible(
                    this.Data[id].AntennaGraphics[this.Data[id].AnimationType][this.Data[id].AnimationOrientation], 
                    false);
            }
        }

        /// <summary>
        /// Marks the game as over, then shows the victory sprite for each chompy whose score equals
        /// the highest score and the defeat sprite for the rest.
        /// </summary>
        internal void GameOver()
        {
            this.gameOver = true;

            ChompyAnimationData[] chompyData = this.Data;
            int noChompies = this.NumberOfItems;
            // Starts at 0, so everyone tied for the top score gets victory, and with all scores at
            // zero every chompy shows victory.
            int maximumScore = 0;
            for (int i = 0; i < noChompies; i++)
            {
                int score = this.scoring[chompyData[i].ScoringId].Score;
                
                if (score > maximumScore)
                {
                    maximumScore = score;
                }
            }

            for (int i = 0; i < noChompies; i++)
            {
                // Visible is cleared so that later UpdateAnimation calls keep the regular sprites
                // hidden. It is set directly because SetVisible is blocked from this point.
                chompyData[i].Visible = false;
                bool victory = this.scoring[chompyData[i].ScoringId].Score == maximumScore;
                int graphicsId = victory ? chompyData[i].VictoryGraphicsId : chompyData[i].DefeatGraphicsId;

                // Uses the same depth formula as UpdateAnimation, so the end-of-game sprites keep
                // the same ordering by Y and index.
                float yPlayerDepth = ((this.position[chompyData[i].PositionId].CurrentPosition.Y * this.positionOffset)
                                        + ((i + 1) / 10000.0f));

                this.graphics.SetLayerDepth(graphicsId, 0.4f - yPlayerDepth);
                this.graphics.SetVisible(graphicsId, true);

                if (chompyData[i].ComputerControlled)
                {
                    graphicsId = victory ? chompyData[i].VictoryAntennaId : chompyData[i].DefeatAntennaId;
                    // The antenna depth sits 0.001 below the body's, the same offset
                    // UpdateAnimation uses.
                    this.graphics.SetLayerDepth(graphicsId, 0.4f - yPlayerDepth - 0.001f);
                    this.graphics.SetVisible(graphicsId, true);
                }
            }
        }

        /// <summary>
        /// These setters only store the value; it reaches the sprites on the next UpdateAnimation
        /// call.
        /// </summary>
        internal void SetAlpha(int id, float value)
        {
            this.Data[id].Alpha = value;
        }

        internal void SetColour(int id, Color value)
        {
            this.Data[id].Colour = value;
        }

        /// <summary>
        /// Decides whether antenna sprites are switched by UpdateAnimation from the next update on.
        /// </summary>
        internal void SetComputerControlled(int id, bool value)
        {
            this.Data[id].ComputerControlled = value;
        }

        /// <summary>
        /// Ignored after GameOver until Initialise; otherwise the value takes effect on the next
        /// update.
        /// </summary>
        internal void SetVisible(int id, bool value)
        {
            if (!this.gameOver)
            {
                this.Data[id].Visible = value;
            }
        }

        /// <summary>
        /// For each chompy, computes a facing from the movement direction and then either continues
        /// a chomp or picks happy, afraid or normal by distance, and running or idle by
        /// acceleration.
        /// </summary>
        internal void Update()
        {
            ChompyAnimationData[] data = this.Data;
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                Vector2 direction = this.movement[data[i].MovementId].Direction;
                // atan2(-x, -y) + π maps the direction to 0..2π; dividing by π/8 (22.5°) and
                // rounding gives 0..16, and the modulo folds 16 back to 0. For example, (1, 0)
                // gives -π/2 + π = π/2, so facing 4, and (0, -1) gives π, so facing 8.
                int newAnimationOrientation =
                    (int)Math.Round((double)(((float)Math.Atan2(-direction.X, -direction.Y) + MathHelper.Pi)
                                             / (MathHelper.Pi / (NumberOfOrientations / 2.0f)))) % NumberOfOrientations;

                if (data[i].Chomping)
                {
                    this.UpdateAnimation(i, ChompingAnimationId, newAnimationOrientation);

                    SpriteSheetAnimationData animationData =
                        this.animation[this.Data[i].BigChompAnimationIds[newAnimationOrientation]];

                    // Once the frame passes half the frame count, ChompingPlayedOnce is set, and
                    // when the frame next falls to half or below (the loop wrapped), Chomping is
                    // cleared. With 5 frames half is 2, so frames 3 or 4 set the flag and the wrap
                    // to 0 ends the chomp.
                    if (animationData.CurrentFrame >
                         this.animation[this.Data[i].BigChompAnimationIds[newAnimationOrientation]].NumberOfFrames / 2)
                    {
                        data[i].ChompingPlayedOnce = true;
                    }
                    else if (data[i].ChompingPlayedOnce)
                    {
                        data[i].Chomping = false;
                    }
                }

                // This is a separate check rather than an else, so in the frame where the chomp
                // ends a normal animation is chosen at once.
                if (!data[i].Chomping)
                {
                    Vector2 acceleration = this.movement[data[i].MovementId].Acceleration;

                    // Acceleration beyond 0.05 on either axis counts as running; anything below
                    // that uses the idle kind.
                    bool accelerating = Math.Abs(acceleration.X) > 0.05f || Math.Abs(acceleration.Y) > 0.05f;

                    // Being near the target takes priority over being near an enemy.
                    if (this.chompyTarget[data[i].ChompyTargetId].DistanceToTargetSquared < ComfortDistanceSquared)
                    {
                        this.UpdateAnimation(
                            i,
                            accelerating
                                ? HappyToChompRunningAnimationId
                                : HappyToChompIdleAnimationId,
                            newAnimationOrientation);
                    }
                    else if (this.chompyTarget[data[i].ChompyTargetId].DistanceToEnemySquared < ComfortDistanceSquared)
                    {
                        this.UpdateAnimation(
                            i,
                            accelerating
                                ? AfraidRunningAnimationId
                                : AfraidIdleAnimationId,
                            newAnimationOrientation);
                    }
                    else
                    {
                        this.UpdateAnimation(
                            i,
                            accelerating
                                ? NormalRunningAnimationId
                                : NormalIdleAnimationId,
                            newAnimationOrientation);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the sprite recorded by the previous call, shows the new one with the stored alpha,
        /// colour and visibility, and records the new kind and facing. If the kind and facing are
        /// unchanged, the same sprite is hidden and then shown again.
        /// </summary>
        private void UpdateAnimation(int id, int newAnimationType, int newAnimationOrientation)
        {
            // id is the index into Data; adding (id + 1)/10000 separates chompies at the same Y.
            // With Y 240, height 480 and id 0, this gives 0.0625 + 0.0001, so the depth is 0.3374.
            float yPlayerDepth = ((this.position[this.Data[id].PositionId].CurrentPosition.Y * this.positionOffset)
                                    + ((id + 1) / 10000.0f));

            this.graphics.SetVisible(
                this.Data[id].ChompyGraphics[this.Data[id].AnimationType][this.Data[id].AnimationOrientation],
                false);
            int graphicsId = this.Data[id].ChompyGraphics[newAnimationType][newAnimationOrientation];
            this.graphics.SetAlpha(graphicsId, this.Data[id].Alpha);
            this.graphics.SetColour(graphicsId, this.Data[id].Colour);
            this.graphics.SetVisible(graphicsId, this.Data[id].Visible);
            this.graphics.SetLayerDepth(graphicsId, 0.4f - yPlayerDepth);

            if (this.Data[id].ComputerControlled)
            {
                this.graphics.SetVisible(
                    this.Data[id].AntennaGraphics[this.Data[id].AnimationType][this.Data[id].AnimationOrientation],
                    false);
                int antennaGraphicsId = this.Data[id].AntennaGraphics[newAnimationType][newAnimationOrientation];
                this.graphics.SetAlpha(antennaGraphicsId, this.Data[id].Alpha);
                this.graphics.SetColour(antennaGraphicsId, this.Data[id].Colour);
                this.graphics.SetVisible(antennaGraphicsId, this.Data[id].Visible);
                this.graphics.SetLayerDepth(antennaGraphicsId, 0.4f - yPlayerDepth - 0.001f);
            }

            // Recorded last, so that the next call hides this sprite rather than an older one.
            this.Data[id].AnimationType = newAnimationType;
            this.Data[id].AnimationOrientation = newAnimationOrientation;
        }
    }
}
