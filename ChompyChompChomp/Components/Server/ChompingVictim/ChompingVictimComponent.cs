namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim
{
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   A server component implementation for a chomping victim.
  /// </summary>
  internal sealed class ChompingVictimComponent : ServerComponent<ChompingVictimData>
  {
    /// <summary>
    ///   Initialises a new instance of the ChompingVictimComponent class.
    /// </summary>
    /// <param name="gameData">
    ///   The game data.
    /// </param>
    internal ChompingVictimComponent(GameData gameData)
      : base(gameData)
    {
    }

    /// <summary>
    ///   Updates this component.
    /// </summary>
    internal void Update()
    {
      foreach (DataItem<ChompingVictimData> chompingVictim in this.Data)
      {
        // The count is cleared on every update, so Chomped only holds what was set since the last
        // call. Anything reading it must run before this reset.
        chompingVictim.Data.Chomped = 0;
      }
    }
  }
}
