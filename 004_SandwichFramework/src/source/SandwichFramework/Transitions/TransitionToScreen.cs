/*
 * Stores a screen number and passes it to XnaGame.TransitionToScreen when Transition runs. All
 * active screens transition off, and the target comes on, through the loading screen if its
 * resource pool differs.
 */
namespace LorlaZa.SandwichFramework.Transitions {
    using LorlaZa.SandwichFramework.Game;

    /// <summary>
    /// Transitions to a different screen.
    /// </summary>
    internal sealed class TransitionToScreen : ScreenTransition {
        private readonly int screenNumber;
        private readonly XnaGame xnaGame;

        internal TransitionToScreen (XnaGame xnaGame, int screenNumber) {
            this.xnaGame = xnaGame;
            this.screenNumber = screenNumber;
        }

        public void Transition() {
            this.xnaGame.TransitionToScreen (this.screenNumber);
        }
    }
}
