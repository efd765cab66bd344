namespace LorlaZa.SandwichFramework.Transitions {
    /// <summary>
    /// Interface used for screen transitions.
    /// </summary>
    public interface ScreenTransition {
        /// <summary>
        /// Performs the specified transition.
        /// </summary>
        void Transition();
    }
}
