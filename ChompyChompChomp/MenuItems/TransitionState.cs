/*
 * Lists visible and hidden states plus entering or leaving from either side.
 */
namespace LorlaZa.ChompyChompChomp.MenuItems {
    internal enum TransitionState {
        Visible,
        Hidden,
        TransitionOnFromLeft,
        TransitionOnFromRight,
        TransitionOffLeft,
        TransitionOffRight,
    }
}
