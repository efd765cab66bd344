/*
 * Implements ScreenTransition by asking the game to switch to the screen number given at
 * construction.
 */
namespace LorlaZa.SandwichFramework.Transitions;

using InternalGame;

internal sealed class TransitionToScreen : ScreenTransition
{
    private readonly int screenNumber;
    private readonly XnaGame xnaGame;

    internal TransitionToScreen(XnaGame xnaGame, int screenNumber)
    {
        this.xnaGame = xnaGame;
        this.screenNumber = screenNumber;
    }

    void ScreenTransition.Transition()
    {
        this.xnaGame.TransitionToScreen(this.screenNumber);
    }
}
