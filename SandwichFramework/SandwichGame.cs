/*
 * Base for a game definition. Run hosts it in an XnaGame and disposes the game when Run returns.
 * FrameworkCreateScreens builds a ScreenManager, lets the subclass register its screens and name
 * the first one, then turns the numbered dictionaries into arrays indexed by screen number. It
 * returns the first screen's number.
 */
using System;
using System.Collections.Generic;
using LorlaZa.SandwichFramework.InternalGame;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichFramework
{
    internal abstract class SandwichGame
    {
        internal static readonly Platform Platform = new Platform();

        protected abstract Type CreateScreens(ScreenManager screens);

        public static void Run(SandwichGame sandwichGame)
        {
            using (XnaGame game = new XnaGame(sandwichGame)) game.Run();
        }

        internal Int32 FrameworkCreateScreens(XnaGame xnaGame, ResourcePoolFactory resourcePoolFactory,
            ResourcePool[] resources, out Screen[] screens, out Int32[] resourcePoolLookup, out Int32 loadingScreenNumber)
        {
            // 128 is only the initial capacity.
            Dictionary<Int32, Int32> resourcePoolsByScreen = new Dictionary<Int32, Int32>(128);
            Dictionary<Int32, Screen> numberedScreens = new Dictionary<Int32, Screen>(128);
            Dictionary<Type, Int32> screenNumbers = new Dictionary<Type, Int32>(128);
            ScreenManager screenManager = new ScreenManager(xnaGame, resourcePoolFactory,
                resources, resourcePoolsByScreen, numberedScreens, screenNumbers);
            Type firstScreen = this.CreateScreens(screenManager);
            loadingScreenNumber = screenManager.LoadingScreenNumber;
            screens = DictionaryToArray(numberedScreens);
            resourcePoolLookup = DictionaryToArray(resourcePoolsByScreen);
            // The first screen's type must have been numbered during CreateScreens, or this throws
            // KeyNotFoundException.
            return screenNumbers[firstScreen];
        }

        /// <summary>
        /// Requires the keys to be exactly 0 to Count - 1; keys {0, 1, 2} give a 3-element array
        /// with each value at its key.
        /// </summary>
        private static T[] DictionaryToArray<T>(ICollection<KeyValuePair<Int32, T>> dictionary)
        {
            T[] array = new T[dictionary.Count];
            foreach (KeyValuePair<Int32, T> pair in dictionary)
            {
                array[pair.Key] = pair.Value;
            }
            return array;
        }
    }
}
