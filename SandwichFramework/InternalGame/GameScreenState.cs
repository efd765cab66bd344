/*
 * Three screen phases: transitioning on, active and transitioning off.
 */
namespace LorlaZa.SandwichFramework.InternalGame {
    internal enum GameScreenState {
        TransitionOn,
        Active,
        TransitionOff,
    }
}
