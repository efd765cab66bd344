/*
 * Transition that, when run, asks the game to start transitioning on the screen with the stored
 * number.
 */
using System;
using LorlaZa.SandwichFramework.Game;

namespace LorlaZa.SandwichFramework.Transitions
{
    internal sealed class TransitionOn : ScreenTransition
    {
        /// <summary>
        /// Number assigned by ScreenManager to the screen's type.
        /// </summary>
        private readonly Int32 screenNumber;
        private readonly XnaGame xnaGame;

        internal TransitionOn(XnaGame xnaGame, Int32 screenNumber)
        {
            this.xnaGame = xnaGame;
            this.screenNumber = screenNumber;
        }

        #region ScreenTransition Members

        public void Transition()
        {
            this.xnaGame.TransitionOn(this.screenNumber);
        }

        #endregion
    }
}
