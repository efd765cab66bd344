/*
 * Pre-creates, for each chompy, hidden sprite graphics and animations for every animation type in
 * 16 facing orientations, then shows one set at a time. Add registers that set for a player, plus
 * victory, defeat and crown graphics, and bakes in the hat last given to SetHat. Each Update picks
 * a type and orientation from movement, scores, fear, chomping and target or enemy distance, and
 * UpdateAnimation hides the previous graphics before showing the new ones. BigChomp and the
 * setters change the data Update reads; GameOver shows the end-of-game graphics and freezes the
 * Visible flag until Initialise.
 */
using System;
using System.Globalization;
using LorlaZa.ChompyChompChomp.OldComponents.Chompy;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyTarget;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichFramework;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation
{
    internal sealed class ChompyAnimationComponent : Component<ChompyAnimationData>
    {
        /// <summary>
        /// Orientations are 360 / 16 = 22.5 degrees apart, matching the angle buckets computed in
        /// Update.
        /// </summary>
        private const int NumberOfOrientations = 16;
        private readonly SpriteSheetAnimationComponent animation;
        /// <summary>
        /// Indexed [animation type][orientation]; the hat entries hold only a suffix starting with
        /// '/', because Add prefixes them with Textures/Players/ and the current hat folder.
        /// </summary>
        private readonly string[][] animationTextureNames;
        private readonly string[][] antennaTextureNames;
        private readonly ChompyTargetComponent chompyTarget;
        private readonly Graphics2DComponent graphics;
        private readonly string[][] hatTextureNames;
        private readonly MovementComponent movement;
        private readonly Position2DComponent position;
        /// <summary>
        /// Scale that turns a screen Y into a layer-depth offset; see the constructor for a worked
        /// value.
        /// </summary>
        private readonly float positionOffset;
        /// <summary>
        /// Seeded from the constructor argument, so the same seed gives the same sequence of
        /// victory and defeat start frames.
        /// </summary>
        private readonly Random random;
        private readonly ScoringComponent scoring;
        /// <summary>
        /// Set by GameOver and cleared by Initialise; while set, SetVisible ignores its calls.
        /// </summary>
        private bool gameOver;
        /// <summary>
        /// Hat folder name, read only while Add builds crown texture paths, so a later SetHat call
        /// affects only chompies added after it.
        /// </summary>
        private string hat;

        internal ChompyAnimationComponent(ScreenBounds screenBounds, Position2DComponent position,
            MovementComponent movement, Graphics2DComponent graphics, SpriteSheetAnimationComponent animation,
            ChompyTargetComponent chompyTarget, ScoringComponent scoring, int randomSeed)
        {
            this.position = position;
            this.movement = movement;
            this.graphics = graphics;
            this.animation = animation;
            this.chompyTarget = chompyTarget;
            this.scoring = scoring;
            // With a screen height of 720 the scale is 1 / 5760, so a chompy at Y = 720 gets a
            // depth offset of 0.125 before the per-id term, keeping on-screen depths in a narrow
            // band just below 0.4.
            this.positionOffset = 1f / (8f * screenBounds.Height);
            // The position in this list is the animation type index used everywhere else, so the
            // order must match the MultiplayerChompy animation constants.
            string[] animationNames = new[]
                                      {"StandardIdle", "StandardRun", "StandardIdle", "ChompRun", "FearIdle",
                                          "FearRun", "BigChomp"};
            this.animationTextureNames = new string[animationNames.Length][];
            this.antennaTextureNames = new string[animationNames.Length][];
            this.hatTextureNames = new string[animationNames.Length][];
            for (int a = 0; a < animationNames.Length; a++)
            {
                this.animationTextureNames[a] = new string[NumberOfOrientations];
                this.antennaTextureNames[a] = new string[NumberOfOrientations];
                this.hatTextureNames[a] = new string[NumberOfOrientations];
                for (int o = 0; o < NumberOfOrientations; o++)
                {
                    // InvariantCulture keeps the decimal point a '.', which is then turned into
                    // '_': o = 1 gives 22.5 and the name 22_5, while o = 4 gives 90.
                    string orientation = (o * 22.5f).ToString(CultureInfo.InvariantCulture).Replace('.', '_');
                    this.animationTextureNames[a][o] = "Textures/Players/" + animationNames[a] + "/" + orientation;
                    this.antennaTextureNames[a][o] = "Textures/Players/Antenna/" + animationNames[a] + "/" + orientation;
                    this.hatTextureNames[a][o] = "/" + animationNames[a] + "/" + orientation;
                }
            }

            this.random = new Random(randomSeed);
        }

        /// <summary>
        /// Clears gameOver after the base initialisation so SetVisible works again in a new game.
        /// </summary>
        internal override void Initialise()
        {
            base.Initialise();
            this.gameOver = false;
        }

        /// <summary>
        /// Creates 7 types x 16 orientations x 3 layers = 336 graphics, each hidden and each given
        /// a sprite-sheet animation, then five end-of-game graphics, and stores all their ids in
        /// one new data entry. The BigChomp animation ids are also kept in their own arrays,
        /// because BigChomp rewinds them.
        /// </summary>
        internal int Add(int playerId, int positionId, int movementId, int chompyTargetId, int scoringId,
            Vector2 offset, Vector2 antennaOffset, bool computerControlled)
        {
            int[][] chompyGraphics = new int[this.animationTextureNames.Length][];
            int[][] antennaGraphics = new int[this.animationTextureNames.Length][];
            int[][] crownGraphics = new int[this.animationTextureNames.Length][];

            int[] bigChompAnimationIds = new int[NumberOfOrientations];
            int[] bigChompAntennaAnimationIds = new int[NumberOfOrientations];
            int[] bigChompCrownAnimationIds = new int[NumberOfOrientations];

            // Indexed by type: the idle types and BigChomp step at 15 frames per second, the run
            // types at 30.
            float[] secondsPerFrame = new[] {1f / 15f, 1f / 30f, 1f / 15f, 1f / 30f, 1f / 15f, 1f / 30f, 1f / 15f};

            // Body frame sizes indexed [type, orientation, 0 for width or 1 for height], with 16
            // rows per type matching the orientations.
            int[,,] chompingAnimationSizes = new[,,]
                                             {
                                                 {
                                                     {98, 88}, {116, 90}, {122, 88}, {112, 88}, {88, 88}, {112, 88},
                                                         {122, 88}, {118, 88},
                                                     {98, 78}, {116, 90}, {122, 88}, {112, 88}, {88, 88}, {112, 88},
                                                         {122, 88}, {118, 88}
                                                 },
                                                 {
                                                     {98, 98}, {116, 100}, {122, 108}, {112, 108}, {88, 98}, {112, 98},
                                                         {122, 88}, {118, 88},
                                                     {98, 88}, {116, 90}, {122, 88}, {112, 88}, {88, 98}, {112, 98},
                                                         {122, 98}, {118, 98}
                                                 },
                                                 {
                                                     {98, 88}, {116, 90}, {122, 88}, {112, 88}, {88, 88}, {112, 88},
                                                         {122, 88}, {118, 88},
                                                     {98, 78}, {116, 90}, {122, 88}, {112, 88}, {88, 88}, {112, 88},
                                                         {122, 88}, {118, 88}
                                                 },
                                                 {
                                                     {98, 98}, {116, 100}, {122, 108}, {112, 108}, {88, 98}, {112, 98},
                                                         {122, 88}, {118, 88},
                                                     {98, 88}, {116, 90}, {122, 88}, {112, 88}, {88, 98}, {112, 98},
                                                         {122, 98}, {118, 98}
                                                 },
                                                 {
                                                     {98, 88}, {116, 90}, {122, 88}, {112, 88}, {88, 88}, {112, 88},
                                                         {122, 88}, {118, 88},
                                                     {98, 78}, {116, 90}, {122, 88}, {112, 88}, {88, 88}, {112, 88},
                                                         {122, 88}, {118, 88}
                                                 },
                                                 {
                                                     {98, 98}, {116, 100}, {122, 108}, {112, 108}, {88, 98}, {112, 98},
                                                         {122, 88}, {118, 88},
                                                     {98, 88}, {116, 90}, {122, 88}, {112, 88}, {88, 98}, {112, 98},
                                                         {122, 98}, {118, 98}
                                                 },
                                                 {
                                                     {98, 118}, {128, 128}, {128, 128}, {118, 128}, {108, 128},
                                                         {118, 128}, {128, 128},
                                                         {118, 128},
                                                     {98, 128}, {128, 128}, {128, 128}, {118, 128}, {108, 128},
                                                         {118, 128}, {128, 128},
                                                         {118, 128}
                                                 }
                                             };

            // Antenna frame sizes in the same [type, orientation, width or height] layout.
            int[,,] antennaAnimationSizes = new[,,]
                                            {
                                                {
                                                    {18, 48}, {28, 48}, {38, 48}, {38, 48}, {38, 48}, {38, 48},
                                                        {38, 48}, {28, 48},
                                                    {18, 48}, {28, 48}, {38, 48}, {38, 48}, {38, 48}, {38, 48},
                                                        {38, 48}, {28, 48}
                                                },
                                                {
                                                    {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48},
                                                        {28, 48}, {28, 48},
                                                    {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48},
                                                        {28, 48}, {28, 48}
                                                },
                                                {
                                                    {18, 48}, {28, 48}, {38, 48}, {38, 48}, {38, 48}, {38, 48},
                                                        {38, 48}, {28, 48},
                                                    {18, 48}, {28, 48}, {38, 48}, {38, 48}, {38, 48}, {38, 48},
                                                        {38, 48}, {28, 48}
                                                },
                                                {
                                                    {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48},
                                                        {28, 48}, {28, 48},
                                                    {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48},
                                                        {28, 48}, {28, 48}
                                                },
                                                {
                                                    {18, 48}, {28, 48}, {38, 48}, {38, 48}, {38, 48}, {38, 48},
                                                        {38, 48}, {28, 48},
                                                    {18, 48}, {28, 48}, {38, 48}, {38, 48}, {38, 48}, {38, 48},
                                                        {38, 48}, {28, 48}
                                                },
                                                {
                                                    {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48},
                                                        {28, 48}, {28, 48},
                                                    {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48}, {28, 48},
                                                        {28, 48}, {28, 48}
                                                },
                                                {
                                                    {28, 48}, {38, 48}, {72, 48}, {78, 48}, {78, 48}, {78, 48},
                                                        {72, 48}, {38, 48},
                                                    {28, 48}, {38, 48}, {72, 48}, {78, 48}, {78, 48}, {78, 48},
                                                        {72, 48}, {38, 48}
                                                }
                                            };

            // Crown frame sizes with only two rows: row 0 is used for BigChomp and row 1 for every
            // other type.
            int[,,] crownAnimationSizes = new[,,]
                                          {
                                              {
                                                  {52, 48}, {62, 48}, {62, 48}, {62, 48}, {62, 48}, {62, 48},
                                                      {72, 48}, {72, 48},
                                                  {52, 48}, {62, 48}, {62, 48}, {62, 48}, {62, 48}, {62, 48},
                                                      {62, 48}, {62, 48}
                                              },
                                              {
                                                  {102, 48}, {102, 48}, {102, 48}, {102, 48}, {102, 48}, {102, 48},
                                                      {102, 48}, {102, 48},
                                                  {102, 48}, {102, 48}, {102, 48}, {102, 48}, {102, 48}, {102, 48},
                                                      {102, 48}, {102, 48}
                                              }
                                          };

            // Per type, the first value is the number of frame columns; multiplied by the frame
            // width it gives the width of this player's strip in the body sheet.
            int[,] animationSizes = new[,] {{6, 1}, {12, 1}, {6, 1}, {12, 1}, {6, 1}, {12, 1}, {5, 1}};

            for (int t = 0; t < this.animationTextureNames.Length; t++)
            {
                chompyGraphics[t] = new int[NumberOfOrientations];
                antennaGraphics[t] = new int[NumberOfOrientations];
                crownGraphics[t] = new int[NumberOfOrientations];
                for (int o = 0; o < NumberOfOrientations; o++)
                {
                    // Graphics start hidden; UpdateAnimation later shows only the one for the
                    // current type and orientation.
                    int id = this.graphics.Add(this.animationTextureNames[t][o], positionId, 0.4f);
                    this.graphics.SetVisible(id, false);
                    this.graphics.SetOffset(id, offset);
                    int frameWidth = chompingAnimationSizes[t, o, 0];
                    int frameHeight = chompingAnimationSizes[t, o, 1];
                    // The source rectangle selects this player's row at y = frameHeight *
                    // playerId: for StandardRun at orientation 1, 12 columns of 116 x 100 frames
                    // give player 2 the rectangle (0, 200, 1392, 100).
                    int animationId = this.animation.Add(id, secondsPerFrame[t], frameWidth, frameHeight,
                        new Rectangle(0, frameHeight * playerId, animationSizes[t, 0] * frameWidth, frameHeight));
                    // BigChomp ids are recorded for every orientation so BigChomp can rewind them
                    // all to frame 0.
                    if (t == MultiplayerChompy.AnimationBigChomp)
                    {
                        bigChompAnimationIds[o] = animationId;
                    }

                    chompyGraphics[t][o] = id;
                    id = this.graphics.Add(this.antennaTextureNames[t][o], positionId, 0.4f);
                    this.graphics.SetVisible(id, false);
                    this.graphics.SetOffset(id, antennaOffset);
                    frameWidth = antennaAnimationSizes[t, o, 0];
                    frameHeight = antennaAnimationSizes[t, o, 1];
                    // Unlike the body, antenna and crown animations get no source rectangle and no
                    // playerId.
                    animationId = this.animation.Add(id, secondsPerFrame[t], frameWidth, frameHeight);
                    if (t == MultiplayerChompy.AnimationBigChomp)
                    {
                        bigChompAntennaAnimationIds[o] = animationId;
                    }

                    antennaGraphics[t][o] = id;
                    // The crown path uses the hat value current at this call.
                    id = this.graphics.Add("Textures/Players/" + this.hat + this.hatTextureNames[t][o], positionId, 0.4f);
                    this.graphics.SetVisible(id, false);
                    this.graphics.SetOffset(id, antennaOffset);
                    if (t == MultiplayerChompy.AnimationBigChomp)
                    {
                        frameWidth = crownAnimationSizes[0, o, 0];
                        frameHeight = crownAnimationSizes[0, o, 1];
                    }
                    else
                    {
                        frameWidth = crownAnimationSizes[1, o, 0];
                        frameHeight = crownAnimationSizes[1, o, 1];
                    }

                    animationId = this.animation.Add(id, secondsPerFrame[t], frameWidth, frameHeight);
                    if (t == MultiplayerChompy.AnimationBigChomp)
                    {
                        bigChompCrownAnimationIds[o] = animationId;
                    }

                    crownGraphics[t][o] = id;
                }
            }

            // Victory and defeat sheets hold a 176-pixel band per player; with 128 x 88 frames the
            // 1536 x 176 victory band is 12 frames across and 2 down.
            int victoryGraphicsId = this.graphics.Add("Textures/Players/Victory", positionId, 0.4f);
            int victoryAnimationId = this.animation.Add(victoryGraphicsId, 1f / 30f, 128, 88,
                new Rectangle(0, 176 * playerId, 1536, 176));
            // The start frame is drawn once and reused for the antenna and crown victory
            // animations, so all three layers start on the same frame.
            int randomStartFrame = this.random.Next(this.animation[victoryAnimationId].NumberOfFrames);
            this.graphics.SetOffset(victoryGraphicsId, offset);
            this.graphics.SetVisible(victoryGraphicsId, false);
            this.animation.SetCurrentFrame(victoryAnimationId, randomStartFrame);

            // Defeat frames are 108 wide, so its 1296-wide band is 12 frames across; its random
            // frame is likewise shared with the antenna defeat animation.
            int defeatGraphicsId = this.graphics.Add("Textures/Players/Defeat", positionId, 0.4f);
            int defeatAnimationId = this.animation.Add(defeatGraphicsId, 1f / 30f, 108, 88,
                new Rectangle(0, 176 * playerId, 1296, 176));
            int randomEndFrame = this.random.Next(this.animation[defeatAnimationId].NumberOfFrames);
            this.graphics.SetOffset(defeatGraphicsId, offset);
            this.graphics.SetVisible(defeatGraphicsId, false);
            this.animation.SetCurrentFrame(defeatAnimationId, randomEndFrame);

            int antennaVictoryGraphicsId = this.graphics.Add("Textures/Players/Antenna/Victory", positionId, 0.4f);
            int antennaVictoryAnimationId = this.animation.Add(antennaVictoryGraphicsId, 1f / 30f, 88, 48);
            this.graphics.SetOffset(antennaVictoryGraphicsId, antennaOffset);
            this.graphics.SetVisible(antennaVictoryGraphicsId, false);
            this.animation.SetCurrentFrame(antennaVictoryAnimationId, randomStartFrame);

            int antennaDefeatGraphicsId = this.graphics.Add("Textures/Players/Antenna/Defeat", positionId, 0.4f);
            int antennaDefeatAnimationId = this.animation.Add(antennaDefeatGraphicsId, 1f / 30f, 28, 48);
            this.graphics.SetOffset(antennaDefeatGraphicsId, antennaOffset);
            this.graphics.SetVisible(antennaDefeatGraphicsId, false);
            this.animation.SetCurrentFrame(antennaDefeatAnimationId, randomEndFrame);

            int crownVictoryGraphicsId = this.graphics.Add("Textures/Players/" + this.hat + "/Victory", positionId,
                0.4f);
            int crownVictoryAnimationId = this.animation.Add(crownVictoryGraphicsId, 1f / 30f, 102, 48);
            // The victory crown sits one pixel lower than the antenna offset.
            this.graphics.SetOffset(crownVictoryGraphicsId, antennaOffset + new Vector2(0f, 1f));
            this.graphics.SetVisible(crownVictoryGraphicsId, false);
            this.animation.SetCurrentFrame(crownVictoryAnimationId, randomStartFrame);

            // AddComponentData returns the new entry's index, which callers pass as id to the
            // other methods.
            return
                this.AddComponentData(new ChompyAnimationData(
                    positionId, movementId, chompyTargetId, scoringId, chompyGraphics, bigChompAnimationIds,
                    antennaGraphics, bigChompAntennaAnimationIds, crownGraphics, bigChompCrownAnimationIds,
                    victoryGraphicsId, defeatGraphicsId, antennaVictoryGraphicsId, antennaDefeatGraphicsId,
                    crownVictoryGraphicsId, computerControlled));
        }

        /// <summary>
        /// Starts a one-shot big chomp that Update shows until the animation passes its midpoint
        /// and wraps round. Every orientation is rewound, not just the current one, because Update
        /// may read a different orientation on each frame; antenna animations are rewound only for
        /// computer-controlled chompies, the only ones whose antennas UpdateAnimation shows.
        /// </summary>
        internal void BigChomp(int id)
        {
            this.Data[id].ChompingPlayedOnce = false;
            this.Data[id].Chomping = true;
            for (int o = 0; o < this.Data[id].BigChompAnimationIds.Length; o++)
            {
                this.animation.SetCurrentFrame(this.Data[id].BigChompAnimationIds[o], 0);
                this.animation.SetCurrentFrame(this.Data[id].BigChompCrownAnimationIds[o], 0);
                if (this.Data[id].ComputerControlled)
                {
                    this.animation.SetCurrentFrame(this.Data[id].BigChompAntennaAnimationIds[o], 0);
                }
            }
        }

        /// <summary>
        /// Hides the body, and for computer players the antenna, of the type and orientation last
        /// shown, and clears fear so a later Update does not choose the fear faces from that flag.
        /// </summary>
        internal void Dead(int id)
        {
            this.Data[id].Fear = false;
            this.graphics.SetVisible(this.Data[id].ChompyGraphics[this.Data[id].AnimationType][
                this.Data[id].AnimationOrientation], false);
            if (this.Data[id].ComputerControlled)
            {
                this.graphics.SetVisible(this.Data[id].AntennaGraphics[this.Data[id].AnimationType][
                    this.Data[id].AnimationOrientation], false);
            }
        }

        internal void GameOver()
        {
            this.gameOver = true;
            ChompyAnimationData[] inputData = this.Data;

            // Find the highest score.
            int numberOfInputData = this.NumberOfItems;
            // Starts at 0, so when every score is 0 all chompies count as victorious below.
            int highestScore = 0;
            for (int i = 0; i < numberOfInputData; i++)
            {
                int score = this.scoring[inputData[i].ScoringId].Score;
                if (score > highestScore)
                {
                    highestScore = score;
                }
            }

            // Setup the game over graphics for all the chompies.
            for (int i = 0; i < numberOfInputData; i++)
            {
                // Clearing Visible, with gameOver now blocking SetVisible, keeps later
                // UpdateAnimation calls from showing the normal graphics.
                inputData[i].Visible = false;
                bool victorious = this.scoring[inputData[i].ScoringId].Score == highestScore;
                int graphicsId = victorious ? inputData[i].VictoryGraphicsId : inputData[i].DefeatGraphicsId;
                // Same depth formula as UpdateAnimation; the (i + 1) / 10000 term separates
                // chompies at the same Y, e.g. 0.0001 for i = 0 and 0.0002 for i = 1.
                float depth = this.position[inputData[i].PositionId].CurrentPosition.Y * this.positionOffset +
                    (i + 1) / 10000f;
                this.graphics.SetLayerDepth(graphicsId, 0.4f - depth);
                this.graphics.SetVisible(graphicsId, true);
                // Antenna goes 0.001 and crown 0.002 below the body depth, the same layering
                // UpdateAnimation uses.
                if (inputData[i].ComputerControlled)
                {
                    graphicsId = victorious ? inputData[i].VictoryAntennaId : inputData[i].DefeatAntennaId;
                    this.graphics.SetLayerDepth(graphicsId, 0.4f - depth - 0.001f);
                    this.graphics.SetVisible(graphicsId, true);
                }

                // Every tied top scorer gets a crown.
                if (victorious)
                {
                    graphicsId = inputData[i].VictoryCrownId;
                    this.graphics.SetLayerDepth(graphicsId, 0.4f - depth - 0.002f);
                    this.graphics.SetVisible(graphicsId, true);
                }
            }
        }

        internal void SetAlpha(int id, float value)
        {
            this.Data[id].Alpha = value;
        }

        internal void SetColour(int id, Color value)
        {
            this.Data[id].Colour = value;
        }

        internal void SetComputerControlled(int id, bool value)
        {
            this.Data[id].ComputerControlled = value;
        }

        internal void SetFear(int id, bool value)
        {
            this.Data[id].Fear = value;
        }

        /// <summary>
        /// Must be called before Add for the hat to apply, since Add reads it when building texture
        /// paths.
        /// </summary>
        internal void SetHat(string newHat)
        {
            this.hat = newHat;
        }

        internal void SetVisible(int id, bool value)
        {
            if (!this.gameOver)
            {
                this.Data[id].Visible = value;
            }
        }

        internal void Update()
        {
            ChompyAnimationData[] inputData = this.Data;

            // Find the highest score.
            int highestScore = 0;
            for (int i = 0; i < this.NumberOfItems; i++)
            {
                if (this.scoring[inputData[i].ScoringId].Score > highestScore)
                {
                    highestScore = this.scoring[inputData[i].ScoringId].Score;
                }
            }

            for (int id = 0; id < this.NumberOfItems; id++)
            {
                // A crown needs a top score above 0, so none shows until someone scores; tied
                // leaders all get one.
                inputData[id].CrownVisible = highestScore > 0 &&
                    this.scoring[inputData[id].ScoringId].Score == highestScore;
                Vector2 desiredDirection = this.movement[inputData[id].MovementId].Direction;
                // Maps the direction to one of 16 buckets: Atan2(-x, -y) + Pi lies in 0 to 2Pi,
                // dividing by Pi / 8 gives 0 to 16, and rounding then % 16 folds 16 back to 0.
                // Direction (1, 0) gives Atan2(-1, -0) = -Pi/2, plus Pi is Pi/2, divided by Pi/8
                // is 4, the 90 texture.
                int animationOrientation = (int)Math.Round(((float)Math.Atan2(-desiredDirection.X, -desiredDirection.Y) +
                    MathHelper.Pi) / (MathHelper.Pi / 8f)) % NumberOfOrientations;
                // While chomping, BigChomp overrides every other choice of animation.
                if (inputData[id].Chomping)
                {
                    this.UpdateAnimation(id, MultiplayerChompy.AnimationBigChomp, animationOrientation);
                    SpriteSheetAnimationData chompingAnimation =
                        this.animation[this.Data[id].BigChompAnimationIds[animationOrientation]];
                    // The chomp ends on the first frame at or below the midpoint after a frame
                    // past it, that is once the animation wraps; with 5 frames, 5 / 2 = 2 in
                    // integer division, so frames 3 and 4 set ChompingPlayedOnce and the wrap to
                    // frame 0 clears Chomping.
                    if (chompingAnimation.CurrentFrame >
                        this.animation[this.Data[id].BigChompAnimationIds[animationOrientation]].NumberOfFrames / 2)
                    {
                        inputData[id].ChompingPlayedOnce = true;
                    }
                    else if (inputData[id].ChompingPlayedOnce)
                    {
                        inputData[id].Chomping = false;
                    }
                }

                // Checked again instead of using else, so a chomp that has just ended falls
                // through to a normal animation in the same update.
                if (!inputData[id].Chomping)
                {
                    // Movement counts as moving when either axis of the movement component's
                    // Acceleration exceeds 0.05 in size.
                    Vector2 velocity = this.movement[inputData[id].MovementId].Acceleration;
                    bool moving = Math.Abs(velocity.X) > 0.05f || Math.Abs(velocity.Y) > 0.05f;
                    // Fear outranks a nearby target: a target within 140 units (compared squared)
                    // picks the chomp faces, otherwise fear or an enemy within 140 units picks the
                    // fear faces, and otherwise the standard ones.
                    if (!inputData[id].Fear &&
                        this.chompyTarget[inputData[id].ChompyTargetId].DistanceToTargetSquared <
                        MultiplayerChompy.FaceChangeDistanceSquared)
                    {
                        this.UpdateAnimation(id, moving ? MultiplayerChompy.AnimationChompRun : MultiplayerChompy.AnimationChompIdle, animationOrientation);
                    }
                    else if (inputData[id].Fear || this.chompyTarget[inputData[id].ChompyTargetId].DistanceToEnemySquared <
                        MultiplayerChompy.FaceChangeDistanceSquared)
                    {
                        this.UpdateAnimation(id, moving ? MultiplayerChompy.AnimationFearRun : MultiplayerChompy.AnimationFearIdle, animationOrientation);
                    }
                    else
                    {
                        this.UpdateAnimation(id, moving ? MultiplayerChompy.AnimationStandardRun : MultiplayerChompy.AnimationStandardIdle, animationOrientation);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the graphics of the stored type and orientation, styles and shows those of the new
        /// pair, then stores the new pair. Hiding comes first, so when the pair is unchanged the
        /// same graphic is hidden and then set back to Visible. Alpha and colour are copied on
        /// every call, so SetAlpha and SetColour take effect at the next Update.
        /// </summary>
        private void UpdateAnimation(int id, int newAnimationType, int newAnimationOrientation)
        {
            // Hide old animation.
            float depth = this.position[this.Data[id].PositionId].CurrentPosition.Y * this.positionOffset + (id + 1) /
                10000f;
            this.graphics.SetVisible(
                this.Data[id].ChompyGraphics[this.Data[id].AnimationType][this.Data[id].AnimationOrientation], false);
            int animationId = this.Data[id].ChompyGraphics[newAnimationType][newAnimationOrientation];
            this.graphics.SetAlpha(animationId, this.Data[id].Alpha);
            this.graphics.SetColour(animationId, this.Data[id].Colour);
            this.graphics.SetVisible(animationId, this.Data[id].Visible);
            this.graphics.SetLayerDepth(animationId, 0.4f - depth);
            // Antenna graphics are handled only for computer-controlled chompies.
            if (this.Data[id].ComputerControlled)
            {
                this.graphics.SetVisible(
                    this.Data[id].AntennaGraphics[this.Data[id].AnimationType][this.Data[id].AnimationOrientation],
                    false);
                animationId = this.Data[id].AntennaGraphics[newAnimationType][newAnimationOrientation];
                this.graphics.SetAlpha(animationId, this.Data[id].Alpha);
                this.graphics.SetColour(animationId, this.Data[id].Colour);
                this.graphics.SetVisible(animationId, this.Data[id].Visible);
                this.graphics.SetLayerDepth(animationId, 0.4f - depth - 0.001f);
            }

            this.graphics.SetVisible(
                this.Data[id].CrownGraphics[this.Data[id].AnimationType][this.Data[id].AnimationOrientation], false);
            animationId = this.Data[id].CrownGraphics[newAnimationType][newAnimationOrientation];
            this.graphics.SetAlpha(animationId, this.Data[id].Alpha);
            this.graphics.SetColour(animationId, this.Data[id].Colour);
            // The crown needs both the leader flag from Update and the general Visible flag.
            this.graphics.SetVisible(animationId, this.Data[id].CrownVisible && this.Data[id].Visible);
            this.graphics.SetLayerDepth(animationId, 0.4f - depth - 0.002f);

            // Stored last so the next call hides exactly what this one showed.
            this.Data[id].AnimationType = newAnimationType;
            this.Data[id].AnimationOrientation = newAnimationOrientation;
        }
    }
}
