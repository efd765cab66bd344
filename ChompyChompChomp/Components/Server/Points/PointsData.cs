/*
 * Keeps one entity's score and counters, and logs every change with its kind in a 128-slot ring.
 * The scoring events all pass through AddScore, which adds to Score and writes a log entry.
 * IncreaseMultiplier logs the new multiplier without changing the score. Because this is a struct,
 * its methods change only the copy they are called on.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.Points
{
  internal struct PointsData
  {
    internal const int Blobbidy = 10;
    internal const int ClearBonusLevel = 250;
    internal const int Cupcake = 100;
    internal const int PerfectWave = 100;
    private const int AlternatingBonusIncrement = 10;


    internal enum PointsType
    {
      PickedUpMultiplier,
      Blobbidy,
      Cupcake,
      GoldenBlobbidy,
      AlternatingBonus,
      PerfectWave,
      MultiplierBonus,
      SequencePickUp,
      SequenceBonus,
    }

    /// <summary>
    /// RecentPointsIndex is the next slot to write. After 128 entries it wraps to 0 and overwrites
    /// older ones. Copies of the struct share these arrays by reference.
    /// </summary>
    internal readonly int[] RecentPointsChanges;
    internal readonly PointsType[] RecentPointsTypes;
    internal int BlobbidiesEaten;
    internal int BlobbidiesEatenThisWave;
    internal int Cupcakes;
    internal EntityId EntityId;
    internal int GoldenBlobbidiesEaten;
    internal int Multiplier;
    internal int PerfectWaves;
    internal int RecentPointsIndex;
    internal int Score;
    internal int TotalAlternatingBonus;
    internal int TotalMultiplierBonus;
    internal int TotalSequenceBonus;
    private int currentAlternatingBonus;
    private bool livedThroughThisWave;
    private int mostRecentBlobbidyType;

    internal PointsData(EntityId entityId)
    {
      EntityId = entityId;
      RecentPointsChanges = new int[128];
      RecentPointsTypes = new PointsType[128];
      RecentPointsIndex = 0;
      BlobbidiesEaten = 0;
      BlobbidiesEatenThisWave = 0;
      Cupcakes = 0;
      GoldenBlobbidiesEaten = 0;
      currentAlternatingBonus = 0;
      Multiplier = 1;
      PerfectWaves = 0;
      Score = 0;
      TotalMultiplierBonus = 0;
      TotalSequenceBonus = 0;
      TotalAlternatingBonus = 0;
      livedThroughThisWave = false;
      mostRecentBlobbidyType = -1;
    }
    internal void AteBlobbidy(int type)
    {
      AddScore(Blobbidy, PointsType.Blobbidy);
      // Example: at Multiplier 3 the bonus is 10 * 2 = 20 on top of the base 10. At Multiplier 1
      // it is 0 and nothing extra is logged.
      int bonus = (Blobbidy * (Multiplier - 1));
      if(bonus != 0)
      {
        TotalMultiplierBonus += bonus;
        AddScore(bonus, PointsType.MultiplierBonus);
      }
      
      BlobbidiesEatenThisWave++;
      BlobbidiesEaten++;
      // The alternating bonus grows by 10 with each consecutive change of type, so types A, B, A,
      // B give 0, 10, 20, 30. Eating the same type twice, or the first Blobbidy after a reset,
      // sets it back to 0.
      if((mostRecentBlobbidyType != -1) && (type != mostRecentBlobbidyType))
      {
        currentAlternatingBonus += AlternatingBonusIncrement;
        TotalAlternatingBonus += currentAlternatingBonus;
        AddScore(currentAlternatingBonus, PointsType.AlternatingBonus);
      }
      else
        currentAlternatingBonus = 0;
      mostRecentBlobbidyType = type;
    }
    internal void AteCupcake()
    {
      Cupcakes++;
      AddScore(Cupcake, PointsType.Cupcake);
    }

    internal void ClearedBonusLevel()
    {
      PerfectWaves++;
      // This counts as a perfect wave and is logged as PerfectWave, but it is worth
      // ClearBonusLevel (250) rather than 100.
      AddScore(ClearBonusLevel, PointsType.PerfectWave);
    }

    internal void IncreaseMultiplier()
    {
      Multiplier++;
      // Capped at 5, so the multiplier bonus per Blobbidy is at most 40. A call at the cap still
      // logs an entry of 5.
      if(Multiplier > 5)
        Multiplier = 5;
      AddScoreChangeMessage(Multiplier, PointsType.PickedUpMultiplier);
    }

    internal void NewWave(bool bonusRound)
    {
      // A wave earns the bonus only if livedThroughThisWave stayed true since the previous
      // NewWave. ResetMultiplier clears it, and a bonus round starts with it false, so a bonus
      // round never earns it.
      if(livedThroughThisWave)
      {
        PerfectWaves++;
        AddScore(PerfectWave, PointsType.PerfectWave);
      }
      BlobbidiesEatenThisWave = 0;
      livedThroughThisWave = !bonusRound;
    }

    internal void ResetMultiplier()
    {
      livedThroughThisWave = false;
      Multiplier = 1;
      // Rewinding the index means new entries overwrite the log from slot 0. The stale entries
      // after it are left in place.
      RecentPointsIndex = 0;
      mostRecentBlobbidyType = -1;
      currentAlternatingBonus = 0;
    }

    private void AddScore(int score, PointsType pointsType)
    {
      Score += score;
      AddScoreChangeMessage(score, pointsType);
    }

    private void AddScoreChangeMessage(int score, PointsType pointsType)
    {
      RecentPointsChanges[RecentPointsIndex] = score;
      RecentPointsTypes[RecentPointsIndex] = pointsType;
      RecentPointsIndex = (RecentPointsIndex + 1) % RecentPointsChanges.Length;
    }
  }
}
