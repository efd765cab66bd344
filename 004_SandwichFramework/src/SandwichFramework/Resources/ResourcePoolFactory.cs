/*
 * Reads the index of a packed data file and builds one ResourcePool per entry. The layout is an
 * Int32 pool count; for each pool, an Int64 data offset and an Int32 resource count; then, for
 * each resource, a name string, a type name string, an Int32 byte size and whatever extra bytes
 * that type's BinaryReader constructor consumes. Only the index is read here, and each pool
 * reopens the file at its own offset when it loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichFramework.Resources
{
    internal sealed class ResourcePoolFactory
    {
        private readonly ScreenBounds screenBounds;
        private readonly IServiceProvider serviceProvider;

        internal ResourcePoolFactory(IServiceProvider serviceProvider, ScreenBounds screenBounds)
        {
            this.serviceProvider = serviceProvider;
            this.screenBounds = screenBounds;
        }

        internal ResourcePool[] CreateResourcePools(string dataFileName)
        {
            // The reader is disposed once the index has been read.
            using (BinaryReader reader = new BinaryReader(TitleContainer.OpenStream(dataFileName)))
            {
                Int32 resourcePools = reader.ReadInt32();
                ResourcePool[] resources = new ResourcePool[resourcePools];
                for (Int32 i = 0; i < resourcePools; i++)
                {
                    Int64 offset;
                    Int32 largestSize;
                    Dictionary<String, Int32> resourceSizes = new Dictionary<string, int>();
                    Dictionary<String, Resource> data = ReadIndex(reader, resourceSizes, out offset, out largestSize);
                    resources[i] = new ResourcePool(dataFileName, offset, largestSize, this.serviceProvider, data,
                        resourceSizes, screenBounds);
                }
                return resources;
            }
        }

        private static Dictionary<String, Resource> ReadIndex(BinaryReader reader,
            Dictionary<String, Int32> resourceSizes, out Int64 offset, out Int32 largestSize)
        {
            offset = reader.ReadInt64();
            Int32 resources = reader.ReadInt32();
            Dictionary<String, Resource> resourceData = new Dictionary<string, Resource>(resources);
            largestSize = 0;

            for (Int32 i = 0; i < resources; i++)
            {
                string name = reader.ReadString();
                // A name that Type.GetType cannot resolve gives null, and CreateInstance then
                // throws.
                Type type = Type.GetType(reader.ReadString());
                Int32 size = reader.ReadInt32();
                // Tracks the biggest entry so the content manager's buffer fits every resource;
                // sizes 100, 250 and 80 give 250.
                if (size > largestSize)
                {
                    largestSize = size;
                }
                // The constructor must consume exactly its own extra bytes, because the next entry
                // is read from wherever it stops. A duplicate name makes Add throw.
                resourceData.Add(name, (Resource) Activator.CreateInstance(type, reader));
                resourceSizes.Add(name, size);
            }
            return resourceData;
        }
    }
}
