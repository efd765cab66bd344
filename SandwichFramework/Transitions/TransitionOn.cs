/*
 * Implements ScreenTransition by asking the game to transition on a screen number fixed at
 * construction. The interface method is implemented explicitly, so it can be called only through a
 * ScreenTransition reference.
 */
#region Using Directives

using System;
using LorlaZa.SandwichFramework.InternalGame;

#endregion

namespace LorlaZa.SandwichFramework.Transitions
{
    #region Using Directives

    

    #endregion

    internal sealed class TransitionOn : ScreenTransition
    {
        #region Fields

        private readonly Int32 screenNumber;

        private readonly XnaGame xnaGame;

        #endregion

        #region Constructors

        internal TransitionOn(XnaGame xnaGame, Int32 screenNumber)
        {
            this.xnaGame = xnaGame;
            this.screenNumber = screenNumber;
        }

        #endregion

        #region ScreenTransition Members

        void ScreenTransition.Transition()
        {
            this.xnaGame.TransitionOn(this.screenNumber);
        }

        #endregion
    }
}
