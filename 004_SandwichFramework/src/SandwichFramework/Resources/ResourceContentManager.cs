/*
 * Content manager that serves every asset from one shared BinaryReader, reading each asset's
 * recorded byte count into a single reused buffer. OpenStream never seeks, so bytes are consumed
 * in the order assets are requested, and that order has to match the order the bytes are stored in
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace LorlaZa.SandwichFramework.Resources
{
    public sealed class ResourceContentManager : ContentManager
    {
        private readonly Byte[] buffer;
        private readonly BinaryReader reader;
        private readonly Dictionary<String, String> resourceNameLookup;
        private readonly Dictionary<String, Int32> resources;

        internal ResourceContentManager(IServiceProvider serviceProvider, BinaryReader reader,
            Dictionary<String, Int32> resources, Int32 largestSize) : base(serviceProvider)
        {
            this.reader = reader;
            this.resources = resources;
            this.resourceNameLookup = new Dictionary<string, string>(resources.Count);
            foreach (String name in resources.Keys)
            {
                // Each name is also stored under its backslash form, because OpenStream resolves
                // the requested name through this map before taking the size.
                this.resourceNameLookup.Add(name.Replace('/', '\\'), name);
            }
            // Sized to the largest resource so that any single read fits.
            buffer = new Byte[largestSize];
        }

        protected override Stream OpenStream(String resourceName)
        {
            Int32 size = this.resources[this.resourceNameLookup[resourceName]];
            reader.Read(buffer, 0, size);
            // The stream wraps the shared buffer, so the next OpenStream call overwrites the bytes
            // it exposes.
            return new MemoryStream(buffer, 0, size, /* Writable */ false,
                                    /* TryToExposeBuffer */ false);
        }
    }
}
