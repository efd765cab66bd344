/*
 * Attaches the pools from a separate data file to a host pool, which loads and unloads only the
 * selected one. Load steps that pool and returns whether it has finished, and Get in the host
 * searches it. The selection cannot change between Load and Unload.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.SandwichFramework
{
    public sealed class CustomResourceLoader
    {
        internal readonly ResourcePool[] ResourcePools;

        private Boolean loaded;
        private Int32 selectedResourcePool;

        internal CustomResourceLoader(ResourcePool[] resourcePools)
        {
            this.ResourcePools = resourcePools;
        }

        public Int32 SelectedResourcePool
        {
            get { return this.selectedResourcePool; }
            set
            {
                // Changing the selection while loaded would leave the old pool's assets without an
                // Unload.
                if (this.loaded)
                {
                    throw new InvalidOperationException(
                        "The selected resource pool can not be changed while the resource is loaded");
                }
                this.selectedResourcePool = value;
            }
        }

        internal Boolean Load(GraphicsDevice graphicsDevice)
        {
            // Set on the first step, so the selection is locked even before loading completes.
            this.loaded = true;
            return this.ResourcePools[this.selectedResourcePool].Load(graphicsDevice);
        }

        internal void Unload()
        {
            this.ResourcePools[this.selectedResourcePool].Unload();
            this.loaded = false;
        }
    }
}
