namespace LorlaZa.ChompyChompChomp.Worlds.Evade
{
   sealed class WaveData
   {
      /// <summary>
      /// All speeds and the bonus are zero, and it uses the shared empty level.
      /// </summary>
      internal static readonly WaveData Empty = new WaveData(0f, 0f, 0, 0f, 0f, Level.Empty);
      internal readonly float ChaseSpeed;
      internal readonly float EvadeSpeed;
      internal readonly int GoldenBlobbidy;
      internal readonly Level Level;
      internal readonly float MeanderSpeed;
      internal readonly float TimeBonus;

      /// <summary>
      /// This constructor's argument order differs from the wave-table constructor below. That
      /// constructor passes its integer speeds and time bonus on as floats here.
      /// </summary>
      internal WaveData(float chaseSpeed, float evadeSpeed, int goldenBlobbidy, float meanderSpeed, float timeBonus,
                        Level level)
      {
         ChaseSpeed = chaseSpeed;
         EvadeSpeed = evadeSpeed;
         GoldenBlobbidy = goldenBlobbidy;
         MeanderSpeed = meanderSpeed;
         TimeBonus = timeBonus;
         Level = level;
      }

      /// <summary>
      /// A wave as the world's wave tables give it. The last two values are not kept: nothing reads a chase or evade distance
      /// from a wave.
      /// </summary>
      internal WaveData(Level level, float meanderSpeed, int chaseSpeed, int evadeSpeed, int goldenBlobbidy, int timeBonus,
                        float chaseDistance, float evadeDistance)
         : this(chaseSpeed, evadeSpeed, goldenBlobbidy, meanderSpeed, timeBonus, level)
      {}
   }
}
