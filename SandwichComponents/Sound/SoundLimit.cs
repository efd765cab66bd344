namespace LorlaZa.SandwichComponents.Sound
{
    /// <summary>
    /// A const is copied into each use when compiled, not read at run time.
    /// </summary>
    internal static class SoundLimit
    {
        // The number of instances the other menus give their Pip and Slide sounds.
        internal const int High = 5;
    }
}
