/*
 * Holds the game-wide maximum number of players, which is four.
 */
namespace LorlaZa.ChompyChompChomp {
    internal static class GameSession {
        internal const int MaxPlayers = 4;
    }
}
