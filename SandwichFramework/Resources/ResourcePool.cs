/*
 * Holds the game's named resources and loads them step by step from one data file, plus any custom
 * resource loaders, doing one unit of work per Load call until Load returns true. The first call
 * after construction or Unload opens the file at the stored offset and wraps it in a
 * ResourceContentManager. Custom loaders are run to completion first, then one built-in resource
 * is loaded per call, and the reader is closed once the last one finishes. Get looks resources up
 * by name, and Unload releases everything and resets the state so Load starts over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LorlaZa.SandwichFramework.Resources
    {
    sealed class ResourcePool
        {
        internal readonly ScreenBounds ScreenBounds;
        private readonly List<CustomResourceLoader> customResources;
        private readonly string dataFileName;
        private readonly int largestSize;
        private readonly long offset;
        private readonly string[] resourceLookup;
        private readonly Dictionary<string, int> resourceSizes;
        private readonly Dictionary<string, Resource> resources;
        private readonly IServiceProvider serviceProvider;
        private ResourceContentManager contentManager;
        /// <summary>
        /// Index of the custom loader that is still loading.
        /// </summary>
        private int customResourceIndex;
        /// <summary>
        /// True when no load is in progress, which tells the next Load call to set up the reader
        /// and counters.
        /// </summary>
        private bool finishedLoading;
        private BinaryReader reader;
        /// <summary>
        /// Index into resourceLookup of the next built-in resource to load.
        /// </summary>
        private int resourceIndex;

        internal ResourcePool(string dataFileName, long offset, int largestSize, IServiceProvider serviceProvider,
                              Dictionary<string, Resource> resources, Dictionary<string, int> resourceSizes, ScreenBounds screenBounds)
            {
            this.dataFileName = dataFileName;
            this.offset = offset;
            this.largestSize = largestSize;
            this.serviceProvider = serviceProvider;
            this.resources = resources;

            ScreenBounds = screenBounds;

            customResources = new List<CustomResourceLoader>();

            finishedLoading = true;

            int key = 0;
            // The keys are copied into an array so Load can step through the resources by
            // position.
            resourceLookup = new string[resources.Count];
            foreach (string resourceKey in resources.Keys)
                {
                resourceLookup[key++] = resourceKey;
                }

            this.resourceSizes = resourceSizes;
            }

        internal ContentManager CreateTemporaryContentManager()
            {
            // A new manager is returned on each call, and the caller owns it.
            return new ContentManager(serviceProvider);
            }

        internal T Get<T>(string resource) where T : Resource
            {
            // Built-in resources are checked before custom loaders, so on a name clash the
            // built-in one wins, then the earliest added loader. Casting to the wrong T throws
            // InvalidCastException.
            if (resources.ContainsKey(resource))
                {
                return (T)resources[resource];
                }
            foreach (CustomResourceLoader loader in customResources)
                {
                // Only each loader's currently selected pool is searched.
                Dictionary<string, Resource> customResources = loader.ResourcePools[loader.SelectedResourcePool].resources;
                if (customResources.ContainsKey(resource))
                    {
                    return (T)customResources[resource];
                    }
                }
            throw new KeyNotFoundException(resource);
            }

        internal void AddCustomResourceLoader(CustomResourceLoader customResourceLoader)
            {
            customResources.Add(customResourceLoader);
            }

        internal bool Load(GraphicsDevice graphicsDevice)
            {
            if (finishedLoading)
                {
                reader = new BinaryReader(TitleContainer.OpenStream(dataFileName));
                reader.BaseStream.Seek(offset, SeekOrigin.Begin);
                contentManager = new ResourceContentManager(serviceProvider, reader, resourceSizes, largestSize);
                resourceIndex = 0;
                customResourceIndex = 0;
                finishedLoading = false;
                }

            // Each call advances to the next loader only when the current loader's Load reports
            // that it has finished.
            if (customResourceIndex < customResources.Count)
                {
                if (customResources[customResourceIndex].Load(graphicsDevice))
                    {
                    customResourceIndex++;
                    }

                // resourceIndex is still 0 here, so this returns true only when there are no
                // built-in resources; otherwise the next call begins on them.
                return customResourceIndex == customResources.Count && resourceIndex == resources.Count;
                }

            // For example, with no loaders and 3 resources, the first and second calls return
            // false and the third loads the last resource and returns true.
            if (resources.Count > 0)
                {
                string key = resourceLookup[resourceIndex++];
                resources[key].Load(key, contentManager);
                }

            finishedLoading = resourceIndex == resources.Count;

            if (finishedLoading)
                {
                reader.Dispose();
                reader = null;
                }

            return finishedLoading;
            }

        internal void Unload()
            {
            foreach (CustomResourceLoader customResourceLoader in customResources)
                {
                customResourceLoader.Unload();
                }

            foreach (Resource resource in resources.Values)
                {
                resource.Unload();
                }

            contentManager.Dispose();
            contentManager = null;

            // The reader is still open only if Unload happens in the middle of a load.
            if (reader != null)
                {
                reader.Dispose();
                reader = null;
                }

            // Setting this makes the next Load reopen the file and start from the first loader and
            // resource.
            finishedLoading = true;

            // Forces a collection and waits for finalizers so memory from the released content is
            // reclaimed before returning.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            }

        internal ContentManager CreateManifestContentManager()
            {
            return new ManifestContentManager(serviceProvider);
            }
        }
    }
