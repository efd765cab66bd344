namespace LorlaZa.ChompyChompChomp.Components.Server.Player
{
  using LorlaZa.ChompyChompChomp.Framework;

  /// <summary>
  ///   A server component implementation for a player.
  /// </summary>
  internal sealed class PlayerComponent : ServerComponent<PlayerData>
  {
    /// <summary>
    ///   Initialises a new instance of the PlayerComponent class.
    /// </summary>
    /// <param name="gameData">
    ///   The game data.
    /// </param>
    internal PlayerComponent(GameData gameData)
      : base(gameData)
    {
    }
  }
}
