namespace LorlaZa.SandwichFramework {
    using LorlaZa.SandwichFramework.Resources;

    /// <summary>
    /// Delegate used to create Screens.
    /// </summary>
    public delegate T ScreenFactoryDelegate<T> (ResourcePool resourcePool) where T : Screen;
}
