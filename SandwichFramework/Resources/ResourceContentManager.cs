/*
 * Serves content from one packed stream of resources, using a map from each resource name to its
 * size in bytes. OpenStream copies the next size bytes from the reader's current position into a
 * shared buffer. Resources must therefore be requested in the order they are stored, and each new
 * load overwrites the buffer behind the previous stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace LorlaZa.SandwichFramework.Resources
{
	internal sealed class ResourceContentManager : ContentManager
	{
		private readonly byte[] buffer;
		private readonly BinaryReader reader;
		private readonly Dictionary<string, string> resourceNameLookup;
		private readonly Dictionary<string, int> resources;

		internal ResourceContentManager(IServiceProvider serviceProvider, BinaryReader reader, Dictionary<string, int> resources, int largestSize)
			: base(serviceProvider)
		{
			this.reader = reader;
			this.resources = resources;
			// Keys are stored with backslashes, so a name requested with either separator finds
			// its entry.
			resourceNameLookup = new Dictionary<string, string>(resources.Count);
			foreach (string resourceName in resources.Keys)
			{
				resourceNameLookup.Add(resourceName.Replace('/', '\\'), resourceName);
			}
			buffer = new byte[largestSize];
		}

		protected override Stream OpenStream(string resourceName)
		{
			int size = resources[resourceNameLookup[resourceName.Replace('/', '\\')]];
			reader.Read(buffer, 0, size);
			return new MemoryStream(buffer, 0, size, false, false);
		}
	}
}
