/*
 * Tracks each player's score and an index into the multiplier table 1 to 5, and mirrors each
 * change to a ScoreDisplay and to floating numbers. SetScoreDisplayAndDefaultScores must run
 * before players are added, since Add copies the current defaults into each new entry, and before
 * any call that uses the display. A chomp pays the chomper its increment times its multiplier,
 * charges the eaten player the decrement, resets the victim's multiplier and floors the victim's
 * score at zero.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.FloatyStuff;
using LorlaZa.ChompyChompChomp.Components.Scoring.Display;
using LorlaZa.SandwichComponents;

namespace LorlaZa.ChompyChompChomp.Components.Scoring
{
    internal sealed class ScoringComponent : Component<ScoringData>
    {
        private readonly FloatyStuffComponent floatyStuff;
        private readonly int[] scoreMultipliers;

        private int defaultChompScoreIncrement;
        private int defaultEatenScoreDecrement;
        private ScoreDisplay scoreDisplay;

        internal ScoringComponent(FloatyStuffComponent floatyStuff)
        {
            // Index 0 is 1x and index 4 is the 5x cap.
            scoreMultipliers = new[] { 1, 2, 3, 4, 5 };

            this.floatyStuff = floatyStuff;
        }

        internal int Add(int floatyStuffId)
        {
            return AddComponentData(new ScoringData(floatyStuffId, defaultChompScoreIncrement, defaultEatenScoreDecrement));
        }

        /// <summary>
        /// Adds a signed amount and floors the total at zero; the floating number shows the amount
        /// passed in, not the clamped change.
        /// </summary>
        internal void AddScore(int playerId, int score)
        {
            ref ScoringData data = ref Data[playerId];

            data.Score += score;

            if (Data[playerId].Score < 0)
            {
                Data[playerId].Score = 0;
            }

            scoreDisplay.SetScore(playerId, Data[playerId].Score);

            floatyStuff.SpawnFloatyNumber(Data[playerId].FloatyStuffId, score, false, new Vector2(1.25f));
        }

        internal void AddScoreMultiplier(int playerId)
        {
            // The index stops at 4; further calls still show the 5x number.
            if (Data[playerId].ScoreMultiplierIndex < scoreMultipliers.Length - 1)
            {
                ref ScoringData data = ref Data[playerId];

                data.ScoreMultiplierIndex++;
            }

            // Scale grows with the multiplier: 3x gives 3 / 4 + 1 = 1.75.
            Vector2 scale = new Vector2(scoreMultipliers[Data[playerId].ScoreMultiplierIndex] / 4f + 1);

            floatyStuff.SpawnFloatyNumber(Data[playerId].FloatyStuffId, scoreMultipliers[Data[playerId].ScoreMultiplierIndex], true, scale);
        }

        internal void AteTarget(int playerId, int targetId)
        {
            // Example: increment 10 at index 2 (3x) pays 30, while the victim adds its decrement,
            // stored negative, such as -5.
            int scoreIncremenet = Data[playerId].ChompScoreIncrement * scoreMultipliers[Data[playerId].ScoreMultiplierIndex];
            int scoreDecrement = Data[targetId].EatenScoreDecrement;

            Data[playerId].Score += scoreIncremenet;
            Data[targetId].Score += scoreDecrement;

            Vector2 scale = new Vector2(scoreMultipliers[Data[playerId].ScoreMultiplierIndex] / 4f + 1);

            floatyStuff.SpawnFloatyNumber(Data[playerId].FloatyStuffId, scoreIncremenet, false, scale);
            floatyStuff.SpawnFloatyNumber(Data[targetId].FloatyStuffId, scoreDecrement, false, Vector2.One);

            // Being eaten drops the victim back to 1x.
            Data[targetId].ScoreMultiplierIndex = 0;

            if (Data[targetId].Score < 0)
            {
                Data[targetId].Score = 0;
            }

            scoreDisplay.SetScore(playerId, Data[playerId].Score);
            scoreDisplay.SetScore(targetId, Data[targetId].Score);
            scoreDisplay.AteTarget(playerId, targetId);
        }

        internal void PickedUpPickUp(int playerId, string texture)
        {
            scoreDisplay.PickedUpPickUp(playerId, texture);
        }

        internal void SetScoreDisplayAndDefaultScores(ScoreDisplay newScoreDisplay, int newDefaultChompScoreIncrement, int newDefaultEatenScoreDecrement)
        {
            scoreDisplay = newScoreDisplay;
            defaultChompScoreIncrement = newDefaultChompScoreIncrement;
            // Stored negated, so a decrement of 5 becomes -5 and AteTarget can add it.
            defaultEatenScoreDecrement = -newDefaultEatenScoreDecrement;
        }

        internal void Update(float elapsedTime)
        {
            scoreDisplay.Update(elapsedTime);
        }

        /// <summary>
        /// Overwrites score and multiplier index as given, with no clamping, display refresh or
        /// floating number.
        /// </summary>
        internal void UpdateScore(byte scoringId, short score, byte scoreMultiplierIndex)
        {
            Data[scoringId].Score = score;
            Data[scoringId].ScoreMultiplierIndex = scoreMultiplierIndex;
        }

        internal void UsedPickUp(int playerId)
        {
            scoreDisplay.UsedPickUp(playerId);
        }
    }
}
