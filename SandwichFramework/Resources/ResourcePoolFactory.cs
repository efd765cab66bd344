#region Using Statements

using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

#endregion Using Statements

namespace LorlaZa.SandwichFramework.Resources
{
    /// <summary>
    /// Represents an object that can create ResourcePools from a data file.
    /// </summary>
    sealed class ResourcePoolFactory
    {
        /// <summary>
        /// The service provider from which the ResourcePools wil obtain service.
        /// </summary>
        readonly IServiceProvider serviceProvider;
        /// <summary>
        /// The dimensions of the screen. Video ResourcePools will scale to this dimension.
        /// </summary>
        readonly ScreenBounds screenBounds;

        /// <summary>
        /// Creates a ResourcePoolFactory.
        /// </summary>
        /// <param name="serviceProvider">The service provider from which the ResourcePools wil obtain service.</param>
        /// <param name="screenBounds">The dimensions of the screen. Video ResourcePools will scale to this dimension.</param>
        internal ResourcePoolFactory(IServiceProvider serviceProvider, ScreenBounds screenBounds)
        {
            this.serviceProvider = serviceProvider;
            this.screenBounds = screenBounds;
        }

        /// <summary>
        /// Creates an array of ResourcePools from a data file.
        /// </summary>
        /// <param name="dataFileName">The name of the data file from which to create the array of ResourcePools.</param>
        internal ResourcePool[] CreateResourcePools(string dataFileName)
        {
            // The reader is disposed on return, so pools get the file name and offset rather than
            // this stream.
            using (var reader = new BinaryReader(TitleContainer.OpenStream(dataFileName)))
            {
                // Layout: an Int32 pool count, then one header per pool, back to back. A count of
                // zero returns an empty array; a negative one makes the allocation throw.
                int numberOfResourcePools = reader.ReadInt32();
                var resourcePools = new ResourcePool[numberOfResourcePools];
                for (int i = 0; i < numberOfResourcePools; i++)
                {
                    long offset;
                    int largestSize;
                    var resourceSizes = new Dictionary<string, int>();
                    // Headers are read in sequence, so the reader must end exactly after this
                    // pool's header for the next one to parse.
                    Dictionary<string, Resource> index = ReadIndex(reader, resourceSizes, out offset, out largestSize);
                    resourcePools[i] = new ResourcePool(dataFileName, offset, largestSize, serviceProvider, index, resourceSizes, screenBounds);
                }
                return resourcePools;
            }
        }

        /// <summary>
        /// Reads the header information from a ResourcePool section of our data file.
        /// </summary>
        /// <param name="reader">The data file reader.</param>
        /// <param name="resourceSizes">A Dictionary whose entries will be populated with data about the sizes of the resources.</param>
        /// <param name="offset">When this method returns, will be set to the offser of the data file from which to load the data for this pool.</param>
        /// <param name="largestSize">When this method returns, will be set to the largest Resource in the pool.</param>
        /// <returns>A Dictionary indexed with the name of each Resource, containing the resource as its value.</returns>
        static Dictionary<string, Resource> ReadIndex(BinaryReader reader, Dictionary<string, int> resourceSizes, out long offset, out int largestSize)
        {
            // Where this pool's data starts in the file, separate from the header being read here.
            offset = reader.ReadInt64();
            var numOfEntries = reader.ReadInt32();
            var index = new Dictionary<string, Resource>(numOfEntries);
            largestSize = 0;
            for (int i = 0; i < numOfEntries; i++)
            {
                var name = reader.ReadString();
                string type = reader.ReadString();
                // An unresolvable name gives null here, and CreateInstance then throws.
                var resourceType = Type.GetType(type);
                // The size comes before the resource's own fields, and this order must match the
                // file.
                var size = reader.ReadInt32();
                // Sizes 10, 40, 25 give 40; a pool with no entries keeps 0.
                if (size > largestSize)
                {
                    largestSize = size;
                }
                // Each Resource constructor reads its own fields from the reader. A duplicate name
                // throws here, before its size is recorded.
                index.Add(name, (Resource) Activator.CreateInstance(resourceType, reader));
                resourceSizes.Add(name, size);
            }
            return index;
        }
    }
}
