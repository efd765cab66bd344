namespace LorlaZa.SandwichFramework.Input
{
    /// <summary>
    /// The numbers of the players' input devices, as passed to InputManager.GetDevice.
    /// </summary>
    internal static class Player
    {
        /// <summary>
        /// Zero-based, like the other numbers passed to InputManager.GetDevice.
        /// </summary>
        internal const int PlayerOne = 0;
    }
}
