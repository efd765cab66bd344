/*
 * Screen transition that, when triggered, asks the XnaGame to transition off the screen number
 * given at construction.
 */
using LorlaZa.SandwichFramework.InternalGame;

namespace LorlaZa.SandwichFramework.Transitions
    {
    internal sealed class TransitionOff : ScreenTransition
        {
        private readonly int screenNumber;
        private readonly XnaGame xnaGame;

        internal TransitionOff(XnaGame xnaGame, int screenNumber)
            {
            this.xnaGame = xnaGame;
            this.screenNumber = screenNumber;
            }

        /// <summary>
        /// Explicit implementation, so Transition can be called only through a ScreenTransition
        /// reference.
        /// </summary>
        void ScreenTransition.Transition()
            {
            xnaGame.TransitionOff(screenNumber);
            }
        }
    }
