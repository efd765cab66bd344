/*
 * Registers screens and links each one to a resource pool. Screen types are numbered in the order
 * they are first looked up, starting at 0, and any lookup of an unseen type adds it. Each screen
 * number maps to its screen instance and to its pool identifier. Pool 0 is kept for the loading
 * screen. The transition methods only build ScreenTransition objects that carry the game and a
 * screen number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorlaZa.SandwichFramework.InternalGame;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichFramework
{
    internal sealed class ScreenManager
    {
        internal int LoadingScreenNumber;

        private readonly Dictionary<int, Screen> numberedScreens;
        private readonly ResourcePoolFactory resourcePoolFactory;
        private readonly Dictionary<int, int> resourcePools;
        private readonly ResourcePool[] resources;
        private readonly Dictionary<Type, int> screenNumbers;
        private readonly XnaGame xnaGame;

        internal ScreenManager(XnaGame xnaGame, ResourcePoolFactory resourcePoolFactory, ResourcePool[] resources, Dictionary<int, int> resourcePools,
                               Dictionary<int, Screen> numberedScreens, Dictionary<Type, int> screenNumbers)
        {
            this.xnaGame = xnaGame;
            this.resourcePoolFactory = resourcePoolFactory;
            this.resources = resources;
            this.resourcePools = resourcePools;
            this.numberedScreens = numberedScreens;
            this.screenNumbers = screenNumbers;

            // A read-only view over the same array, so changes to its elements show through.
            Resources = new ReadOnlyCollection<ResourcePool>(resources);
        }

        internal ReadOnlyCollection<ResourcePool> Resources { get; private set; }

        internal void Add<T>(int resourcePoolIdentifier, ScreenFactoryDelegate<T> screenFactoryDelegate) where T : Screen
        {
            // Zero is kept for the loading screen, which registers through AddLoadingScreen.
            if (resourcePoolIdentifier <= 0)
            {
                throw new ArgumentException("Asset pool identifiers must be positive integers greater than zero.");
            }

            AddScreen(resourcePoolIdentifier, screenFactoryDelegate);
        }

        internal CustomResourceLoader AddCustomResourceLoaderToPool(int resourcePoolIdentifier, string resourceFileName)
        {
            // Builds pools from the named resource file, wraps them in a loader and attaches the
            // loader to the given pool.
            var resourcePoolCollection = resourcePoolFactory.CreateResourcePools(resourceFileName);
            var customResourceLoader = new CustomResourceLoader(resourcePoolCollection);
            resources[resourcePoolIdentifier].AddCustomResourceLoader(customResourceLoader);
            return customResourceLoader;
        }

        internal void AddLoadingScreen<T>(ScreenFactoryDelegate<T> screenFactoryDelegate) where T : Screen 
        {
            AddScreen(0, screenFactoryDelegate);
            LoadingScreenNumber = ScreenNumber(typeof(T));
        }

        internal ScreenTransition TransitionOff(Type screenType)
        {
            if (screenType == null)
            {
                throw new ArgumentNullException("screenType");
            }

            // Building the transition does not change any screen state here; it only stores the
            // game and the screen number.
            return new Transitions.TransitionOff(xnaGame, ScreenNumber(screenType));
        }

        internal ScreenTransition TransitionOffAll()
        {
            return new Transitions.TransitionOffAll(xnaGame);
        }

        internal ScreenTransition TransitionOn(Type screenType)
        {
            if (screenType == null)
            {
                throw new ArgumentNullException("screenType");
            }

            return new Transitions.TransitionOn(xnaGame, ScreenNumber(screenType));
        }

        internal ScreenTransition TransitionToScreen(Type screenType)
        {
            if (screenType == null)
            {
                throw new ArgumentNullException("screenType");
            }

            return new Transitions.TransitionToScreen(xnaGame, ScreenNumber(screenType));
        }

        private void AddScreen<T>(int resourcePoolIdentifier, ScreenFactoryDelegate<T> screenFactoryDelegate) where T : Screen
        {
            if (screenFactoryDelegate == null)
            {
                throw new ArgumentNullException("screenFactoryDelegate");
            }

            // The factory receives the pool chosen by the identifier, so the identifier must be a
            // valid index into resources.
            T screen = screenFactoryDelegate(resources[resourcePoolIdentifier]);

            int screenNumber = ScreenNumber(screen.GetType());
            // Dictionary.Add throws ArgumentException if the same screen type is registered twice.
            resourcePools.Add(screenNumber, resourcePoolIdentifier);
            numberedScreens.Add(screenNumber, screen);
        }

        private int ScreenNumber(Type screenType)
        {
            if (!screenNumbers.ContainsKey(screenType))
            {
                // Example: the first type looked up gets 0 and the next gets 1. Looking up an
                // unregistered type still uses up a number.
                screenNumbers.Add(screenType, screenNumbers.Count);    
            }

            return screenNumbers[screenType];
        }
    }
}
