/*
 * Base for pooled assets, which load themselves by name through a ResourceContentManager and
 * release themselves in Unload.
 */
using System;

namespace LorlaZa.SandwichFramework.Resources
{
    public abstract class Resource
    {
        public abstract void Load(String name, ResourceContentManager contentManager);

        public abstract void Unload();
    }
}
