/*
 * Holds one named set of Resource objects, plus any attached custom loaders, and loads them one
 * step per Load call so that a caller can spread the work across frames. The first call of a cycle
 * opens the data file at this pool's offset and creates a ResourceContentManager over it. Later
 * calls first step each custom loader until it reports done, then load one of this pool's own
 * resources per call, and close the reader after the last one. Get searches this pool, then each
 * custom loader's selected pool. Unload releases everything, forces a garbage collection and
 * re-arms the next Load to start a fresh cycle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LorlaZa.SandwichFramework.Resources
{
    public sealed class ResourcePool
    {
        public readonly ScreenBounds ScreenBounds;
        private readonly List<CustomResourceLoader> customResources;
        private readonly String dataFileName;
        private readonly Int32 largestSize;
        private readonly Int64 offset;
        /// <summary>
        /// Gives each resource a position for step-by-step loading; the content manager reads
        /// sequentially, so this order is the order in which bytes are taken from the file.
        /// </summary>
        private readonly String[] resourceLookup;
        private readonly Dictionary<String, Int32> resourceSizes;
        private readonly Dictionary<String, Resource> resources;
        private readonly IServiceProvider serviceProvider;
        private ResourceContentManager contentManager;
        private Int32 customResourceIndex;
        private Boolean finishedLoading;
        private BinaryReader reader;
        private Int32 resourceIndex;

        internal ResourcePool(String dataFileName, Int64 offset, Int32 largestSize, IServiceProvider serviceProvider,
            Dictionary<String, Resource> resources, Dictionary<String, Int32> resourceSizes, ScreenBounds screenBounds)
        {
            this.dataFileName = dataFileName;
            this.offset = offset;
            this.largestSize = largestSize;
            this.serviceProvider = serviceProvider;
            this.resources = resources;
            ScreenBounds = screenBounds;
            customResources = new List<CustomResourceLoader>();
            // True means no cycle is in progress, so the next Load call opens the file.
            finishedLoading = true;
            Int32 index = 0;
            resourceLookup = new String[resources.Count];
            foreach (String resource in resources.Keys)
            {
                resourceLookup[index++] = resource;
            }
            this.resourceSizes = resourceSizes;
        }

        /// <summary>
        /// Not tied to this pool's data file; the caller owns the returned manager and its assets.
        /// </summary>
        public ContentManager CreateTemporaryContentManager()
        {
            return new ContentManager(this.serviceProvider);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the stored resource is not a T, and
        /// KeyNotFoundException is thrown when no searched pool holds the name.
        /// </summary>
        public T Get<T>(String resource) where T : Resource
        {
            if (this.resources.ContainsKey(resource))
            {
                return (T) this.resources[resource];
            }
            foreach (CustomResourceLoader loader in this.customResources)
            {
                // Only the loader's currently selected pool is searched.
                Dictionary<String, Resource> resources = loader.ResourcePools[loader.SelectedResourcePool].resources;
                if (resources.ContainsKey(resource))
                {
                    return (T) resources[resource];
                }
            }
            throw new KeyNotFoundException(resource);
        }

        internal void AddCustomResourceLoader(CustomResourceLoader customResourceLoader)
        {
            this.customResources.Add(customResourceLoader);
        }

        internal Boolean Load(GraphicsDevice graphicsDevice)
        {
            if (finishedLoading)
            {
                reader = new BinaryReader(TitleContainer.OpenStream(dataFileName));
                reader.BaseStream.Seek(offset, SeekOrigin.Begin);
                contentManager = new ResourceContentManager(this.serviceProvider, reader, this.resourceSizes,
                                                            largestSize);
                resourceIndex = 0;
                customResourceIndex = 0;
                finishedLoading = false;
            }
            // Custom loaders come first; one loader is stepped per call, and the index moves on
            // only when that loader reports it has finished.
            if (customResourceIndex < customResources.Count)
            {
                if (customResources[customResourceIndex].Load(graphicsDevice))
                {
                    customResourceIndex++;
                }
                // With own resources still pending this is false, so a later call moves on to
                // them. For example, with 2 custom loaders and 3 resources, the loaders finish
                // first, then 3 further calls load one resource each, and the last call returns
                // true.
                return customResourceIndex == customResources.Count && this.resourceIndex == this.resources.Count;
            }
            // With zero own resources no step runs, and 0 == 0 marks the cycle finished at once.
            if (this.resources.Count > 0)
            {
                String resource = this.resourceLookup[this.resourceIndex++];
                this.resources[resource].Load(resource, this.contentManager);
            }
            // The reader is closed once every own resource is loaded, but the content manager is
            // kept because it holds the loaded assets until Unload.
            this.finishedLoading = this.resourceIndex == this.resources.Count;
            if (this.finishedLoading)
            {
                reader.Dispose();
                reader = null;
            }
            return this.finishedLoading;
        }

        /// <summary>
        /// Needs an earlier Load call, because contentManager is created there.
        /// </summary>
        internal void Unload()
        {
            foreach (CustomResourceLoader loader in this.customResources)
            {
                loader.Unload();
            }
            foreach (Resource resource in this.resources.Values)
            {
                resource.Unload();
            }
            this.contentManager.Dispose();
            this.contentManager = null;
            if (reader != null)
            {
                this.reader.Dispose();
                this.reader = null;
            }
            // The reader is null here, so the next Load call opens the file and starts again from
            // the first resource.
            this.finishedLoading = true;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
