/*
 * Holds a score with a per-chomp increment and a per-eaten decrement. The constructor also keeps a
 * readonly copy of each value as its default, so the writable ones can change while the defaults
 * keep the starting values. Score and ScoreMultiplierIndex start at 0.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.Scoring
{
  internal struct ScoringData
  {
    internal readonly int DefaultChompScoreIncrement;
    internal readonly int DefaultEatenScoreDecrement;
    internal readonly int FloatyStuffId;
    internal int ChompScoreIncrement;
    internal int EatenScoreDecrement;
    internal int Score;
    internal int ScoreMultiplierIndex;

    internal ScoringData(int floatyStuffId, int chompScoreIncrement, int eatenScoreDecrement)
    {
      FloatyStuffId = floatyStuffId;
      Score = 0;
      ChompScoreIncrement = chompScoreIncrement;
      EatenScoreDecrement = eatenScoreDecrement;
      DefaultChompScoreIncrement = chompScoreIncrement;
      DefaultEatenScoreDecrement = eatenScoreDecrement;
      ScoreMultiplierIndex = 0;
    }
  }
}
