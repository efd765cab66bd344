/*
 * Transition that, when run, asks the game to start transitioning off the screen with the stored
 * number.
 */
using System;
using LorlaZa.SandwichFramework.Game;

namespace LorlaZa.SandwichFramework.Transitions
{
    internal sealed class TransitionOff : ScreenTransition
    {
        /// <summary>
        /// Number assigned by ScreenManager to the screen's type.
        /// </summary>
        private readonly Int32 screenNumber;
        private readonly XnaGame xnaGame;

        internal TransitionOff(XnaGame xnaGame, Int32 screenNumber)
        {
            this.xnaGame = xnaGame;
            this.screenNumber = screenNumber;
        }

        public void Transition()
        {
            this.xnaGame.TransitionOff(this.screenNumber);
        }
    }
}
