/*
 * Wraps XnaGame.TransitionOffAll as a ScreenTransition. Calling Transition tells each screen in
 * the game's active list to begin transitioning off, without choosing a next screen.
 */
using LorlaZa.SandwichFramework.Game;

namespace LorlaZa.SandwichFramework.Transitions {
    /// <summary>
    /// Locates and transitions off all Screens.
    /// </summary>
    internal sealed class TransitionOffAll : ScreenTransition {
        private readonly XnaGame xnaGame;

        internal TransitionOffAll (XnaGame xnaGame) {
            this.xnaGame = xnaGame;
        }

        public void Transition() {
            this.xnaGame.TransitionOffAll();
        }
    }
}
