/*
 * Contract for rules that report frantic mode, decide when the game should end and resume play.
 */
namespace LorlaZa.ChompyChompChomp.GameRules {
    using Microsoft.Xna.Framework;

    internal interface GameRules {
        bool Frantic { get; }

        bool GameShouldEnd(GameTime gameTime);

        void Resume(GameTime gameTime);
    }
}
