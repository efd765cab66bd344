/*
 * Contract with one parameterless Transition operation that returns nothing.
 */
namespace LorlaZa.SandwichFramework {
    internal interface ScreenTransition {
        void Transition();
    }
}
