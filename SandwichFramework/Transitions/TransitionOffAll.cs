/*
 * Adapts the game's transition-off-all action to the ScreenTransition interface, so a screen can
 * trigger it through that interface.
 */
using LorlaZa.SandwichFramework.InternalGame;

namespace LorlaZa.SandwichFramework.Transitions
{
    internal sealed class TransitionOffAll : ScreenTransition
    {
        private readonly XnaGame xnaGame;

        internal TransitionOffAll(XnaGame xnaGame)
        {
            this.xnaGame = xnaGame;
        }

        void ScreenTransition.Transition()
        {
            this.xnaGame.TransitionOffAll();
        }
    }
}
