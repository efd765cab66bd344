/*
 * Content manager that reads assets from resources embedded in the executing assembly instead of
 * from files. Each asset name must be a manifest resource name.
 */
using System;
using System.IO;
using System.Reflection;

using Microsoft.Xna.Framework.Content;

namespace LorlaZa.SandwichFramework.Resources
{
    internal sealed class ManifestContentManager : ContentManager
    {
        public ManifestContentManager(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        protected override Stream OpenStream(string assetName)
        {
            // GetManifestResourceStream returns null when no resource has that name.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(assetName);
        }
    }
}
