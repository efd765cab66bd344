/*
 * Registration API handed to the game's screen-setup step. Each screen type gets a number the
 * first time any call refers to it, counting up from zero. Each added screen's instance and pool
 * identifier are stored under that number, and transitions are built around it. Pool 0 is kept for
 * the loading screen, so Add only accepts positive identifiers. The dictionaries are shared with
 * SandwichGame, which turns them into arrays indexed by screen number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorlaZa.SandwichFramework.Game;
using LorlaZa.SandwichFramework.Resources;
using LorlaZa.SandwichFramework.Transitions;

namespace LorlaZa.SandwichFramework
{
    public sealed class ScreenManager
    {
        /// <summary>
        /// Stays 0 unless AddLoadingScreen runs.
        /// </summary>
        internal Int32 LoadingScreenNumber;

        private readonly Dictionary<Int32, Screen> numberedScreens;
        private readonly ResourcePoolFactory resourcePoolFactory;
        private readonly Dictionary<Int32, Int32> resourcePools;
        /// <summary>
        /// Indexed by pool identifier.
        /// </summary>
        private readonly ResourcePool[] resources;
        private readonly Dictionary<Type, Int32> screenNumbers;
        private readonly XnaGame xnaGame;

        internal ScreenManager(XnaGame xnaGame, ResourcePoolFactory resourcePoolFactory, ResourcePool[] resources,
            Dictionary<Int32, Int32> resourcePools, Dictionary<Int32, Screen> numberedScreens,
            Dictionary<Type, Int32> screenNumbers)
        {
            this.xnaGame = xnaGame;
            this.resourcePoolFactory = resourcePoolFactory;
            this.resources = resources;
            this.resourcePools = resourcePools;
            this.numberedScreens = numberedScreens;
            this.screenNumbers = screenNumbers;
            this.Resources = new ReadOnlyCollection<ResourcePool>(resources);
        }

        public ReadOnlyCollection<ResourcePool> Resources { get; private set; }

        public void Add<T>(Int32 resourcePoolIdentifier, ScreenFactoryDelegate<T> screenFactoryDelegate) where T : Screen
        {
            if (resourcePoolIdentifier <= 0)
            {
                throw new ArgumentException("Asset pool identifiers must be positive integers greater than zero.");
            }
            AddScreen(resourcePoolIdentifier, screenFactoryDelegate);
        }

        public CustomResourceLoader AddCustomResourceLoaderToPool(Int32 resourcePoolIdentifier, String resourceFileName)
        {
            // The loader gets every pool found in the other data file; an identifier outside this
            // array throws.
            CustomResourceLoader loader = new CustomResourceLoader(this.resourcePoolFactory.CreateResourcePools(resourceFileName));
            this.resources[resourcePoolIdentifier].AddCustomResourceLoader(loader);
            return loader;
        }

        public void AddLoadingScreen<T>(ScreenFactoryDelegate<T> screenFactoryDelegate) where T : Screen
        {
            AddScreen(0, screenFactoryDelegate);
            // The number is looked up by T.
            this.LoadingScreenNumber = this.ScreenNumber(typeof (T));
        }

        public ScreenTransition TransitionOff(Type screenType)
        {
            if (screenType == null)
            {
                throw new ArgumentNullException("screenType");
            }
            // Referring to a type here assigns it a number even if no screen of that type was
            // added.
            return new TransitionOff(this.xnaGame, this.ScreenNumber(screenType));
        }

        public ScreenTransition TransitionOffAll()
        {
            return new TransitionOffAll(this.xnaGame);
        }

        public ScreenTransition TransitionOn(Type screenType)
        {
            if (screenType == null)
            {
                throw new ArgumentNullException("screenType");
            }
            return new TransitionOn(this.xnaGame, this.ScreenNumber(screenType));
        }

        public ScreenTransition TransitionToScreen(Type screenType)
        {
            if (screenType == null)
            {
                throw new ArgumentNullException("screenType");
            }
            return new TransitionToScreen(this.xnaGame, this.ScreenNumber(screenType));
        }

        private void AddScreen<T>(Int32 resourcePoolIdentifier, ScreenFactoryDelegate<T> screenFactoryDelegate)
            where T : Screen
        {
            if (screenFactoryDelegate == null)
            {
                throw new ArgumentNullException("screenFactoryDelegate");
            }
            // The factory receives the pool for the given identifier, so a screen can reach its
            // resources.
            T newScreen = screenFactoryDelegate(this.resources[resourcePoolIdentifier]);
            Int32 screenNumber = this.ScreenNumber(newScreen.GetType());
            // Adding a second screen with the same type makes these Add calls throw.
            this.resourcePools.Add(screenNumber, resourcePoolIdentifier);
            this.numberedScreens.Add(screenNumber, newScreen);
        }

        private Int32 ScreenNumber(Type screenType)
        {
            if (!this.screenNumbers.ContainsKey(screenType))
            {
                // A new type gets the current count, so the third distinct type gets 2.
                this.screenNumbers.Add(screenType, this.screenNumbers.Count);
            }
            return this.screenNumbers[screenType];
        }
    }
}
