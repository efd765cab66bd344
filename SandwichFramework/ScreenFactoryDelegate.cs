/*
 * Signature for factories that build a Screen subtype from a given ResourcePool.
 */
namespace LorlaZa.SandwichFramework {
    using LorlaZa.SandwichFramework.Resources;

    internal delegate T ScreenFactoryDelegate<T>(ResourcePool resourcePool)
        where T : Screen;
}
