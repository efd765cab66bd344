/*
 * Screen base that adds an AfterLoadUpdate hook, which takes the elapsed time and returns a
 * Boolean.
 */
using System;

namespace LorlaZa.SandwichFramework
{
    public abstract class LoadingScreen : Screen
    {
        public abstract Boolean AfterLoadUpdate(Single elapsedTime);
    }
}
