/*
 * Names three screen phases: transitioning on, active, and transitioning off.
 */
namespace LorlaZa.SandwichFramework.Game {
    public enum GameScreenState {
        TransitionOn,
        Active,
        TransitionOff
    }
}
