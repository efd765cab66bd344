/*
 * Keeps a score record for each player, applies score changes with a capped multiplier, clamps
 * scores at zero, and reports results to a score display and to floating-number effects.
 * SetScoreDisplayAndDefaultScores has to run first. Add copies the default increments as they are
 * at the time of the call. AddScore, AteTarget, Update and the pickup methods all go through
 * scoreDisplay, which has no value until that setter runs. Records are addressed by the id that
 * Add returns.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring.Display;
using LorlaZa.SandwichComponents;

namespace LorlaZa.ChompyChompChomp.OldComponents.Scoring
{
    internal sealed class ScoringComponent : Component<ScoringData>
    {
        private readonly FloatyStuffComponent floatyStuff;
        /// <summary>
        /// ScoreMultiplierIndex indexes this table; AddScoreMultiplier caps it at 4, which gives a
        /// multiplier of 5.
        /// </summary>
        private readonly int[] scoreMultipliers;
        private int defaultChompScoreIncrement;
        /// <summary>
        /// Stored as a negative number, so adding it to a score lowers that score.
        /// </summary>
        private int defaultEatenScoreDecrement;
        private ScoreDisplay scoreDisplay;

        internal ScoringComponent(FloatyStuffComponent floatyStuff)
            : base()
        {
            this.scoreMultipliers = new[] { 1, 2, 3, 4, 5 };
            this.floatyStuff = floatyStuff;
        }

        internal int Add(int floatyStuffId)
        {
            return this.AddComponentData(new ScoringData(floatyStuffId, this.defaultChompScoreIncrement, this.defaultEatenScoreDecrement));
        }

        internal void AddScore(int playerId, int score)
        {
            // The requested amount is applied first and the result clamped, e.g. a score of 3 with
            // -5 added becomes -2, then 0.
            this.Data[playerId].Score += score;
            if (this.Data[playerId].Score < 0)
            {
                this.Data[playerId].Score = 0;
            }

            this.scoreDisplay.SetScore(playerId, this.Data[playerId].Score);

            // The floating number shows the requested amount (-5 in that example), not the change
            // actually applied.
            this.floatyStuff.SpawnFloatyNumber(this.Data[playerId].FloatyStuffId, score, false, new Vector2(1.25f));
        }
        
        internal void AddScoreMultiplier(int playerId)
        {
            // Stays at the top index once reached, so repeated calls keep the multiplier at 5.
            if (this.Data[playerId].ScoreMultiplierIndex < this.scoreMultipliers.Length - 1)
            {
                this.Data[playerId].ScoreMultiplierIndex++;
            }

            // Dividing by 4.0f gives float division, so the effect grows with the multiplier, e.g.
            // 3 gives 1.75 and 5 gives 2.25.
            var scale = new Vector2(this.scoreMultipliers[this.Data[playerId].ScoreMultiplierIndex] / 4.0f + 1.0f);

            this.floatyStuff.SpawnFloatyNumber(this.Data[playerId].FloatyStuffId, this.scoreMultipliers[this.Data[playerId].ScoreMultiplierIndex], true, scale);
        }

        internal void AteTarget(int playerId, int targetId)
        {
            // Example: an increment of 10 at index 2 (multiplier 3) awards 30.
            var playerScore = this.Data[playerId].ChompScoreIncrement * this.scoreMultipliers[this.Data[playerId].ScoreMultiplierIndex];
            // Already negative, so adding it below reduces the target's score.
            var targetScore = this.Data[targetId].EatenScoreDecrement;
            this.Data[playerId].Score += playerScore;
            this.Data[targetId].Score += targetScore;

            var scale = new Vector2(this.scoreMultipliers[this.Data[playerId].ScoreMultiplierIndex] / 4.0f + 1.0f);

            this.floatyStuff.SpawnFloatyNumber(this.Data[playerId].FloatyStuffId, playerScore, false, scale);
            this.floatyStuff.SpawnFloatyNumber(this.Data[targetId].FloatyStuffId, targetScore, false, Vector2.One);

            // Being eaten resets the target's multiplier to 1.
            this.Data[targetId].ScoreMultiplierIndex = 0;

            // Only the target is clamped here, and only after its floating number was spawned with
            // the unclamped amount.
            if (this.Data[targetId].Score < 0)
            {
                this.Data[targetId].Score = 0;
            }

            this.scoreDisplay.SetScore(playerId, this.Data[playerId].Score);
            this.scoreDisplay.SetScore(targetId, this.Data[targetId].Score);
            this.scoreDisplay.AteTarget(playerId, targetId);
        }

        internal void PickedUpPickUp(int playerId, string texture)
        {
            this.scoreDisplay.PickedUpPickUp(playerId, texture);
        }

        internal void SetScoreDisplayAndDefaultScores(ScoreDisplay newScoreDisplay, int newDefaultChompScoreIncrement, int newDefaultEatenScoreDecrement)
        {
            this.scoreDisplay = newScoreDisplay;
            this.defaultChompScoreIncrement = newDefaultChompScoreIncrement;
            // Negated here, e.g. passing 5 stores -5.
            this.defaultEatenScoreDecrement = -newDefaultEatenScoreDecrement;
        }

        internal void Update(float elapsedTime)
        {
            this.scoreDisplay.Update(elapsedTime);
        }

        internal void UpdateScore(byte scoringId, short score, byte scoreMultiplierIndex)
        {
            // Overwrites the stored values directly, with no clamping, no display update and no
            // floating number.
            this.Data[scoringId].Score = score;
            this.Data[scoringId].ScoreMultiplierIndex = scoreMultiplierIndex;
        }

        internal void UsedPickUp(int playerId)
        {
            this.scoreDisplay.UsedPickUp(playerId);
        }
    }
}
