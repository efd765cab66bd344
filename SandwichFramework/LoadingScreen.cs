/*
 * Base for loading screens, which add an update step for use after loading.
 */
namespace LorlaZa.SandwichFramework
{
    internal abstract class LoadingScreen : Screen
    {
        protected LoadingScreen()
        {
        }

        internal abstract bool AfterLoadUpdate(float elapsedTime);
    }
}
