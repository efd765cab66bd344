using System;
using Microsoft.Xna.Framework.Graphics;
using LorlaZa.PridaRex.Resources;
namespace LorlaZa.PridaRex
{
	/// <summary>
	///   Encapsulates loading and unloading resources for a share resources scene.
	///   This class lets a resource pool be selected, as well as allowing that resource pool's lifetime to be managed.
	/// </summary>
	sealed class CustomResourceLoader
	{
		/// <summary>
		///   The resource pools available for selection
		/// </summary>
		internal readonly ResourcePool[] ResourcePools;

		/// <summary>
		///   Whether or not the resources for the active pool are loaded
		/// </summary>
		bool loaded;

		/// <summary>
		///   The selected resource pool
		/// </summary>
		int selectedResourcePool;

		/// <summary>
		///   Performs intialisation for the custom resource loader
		/// </summary>
		/// <param name="resourcePools">
		///   The resource pools to make available for selection
		/// </param>
		internal CustomResourceLoader(ResourcePool[] resourcePools)
		{
			ResourcePools = resourcePools;
		}

		/// <summary>
		///   Gets or sets the selected resource pool
		/// </summary>
		internal int SelectedResourcePool
		{
			get
			{
				return selectedResourcePool;
			}
			set
			{
				// Locked while loaded so Unload always releases the same pool that Load used.
				if (loaded)
					throw new InvalidOperationException("The selected resource pool can not be changed while the resource is loaded");
				// Not range-checked; a bad index only fails when Load or Unload indexes
				// ResourcePools.
				selectedResourcePool = value;
			}
		}

		/// <summary>
		///   Loads the resource for the active resource pool
		/// </summary>
		/// <param name="graphicsDevice">
		///   The graphics device
		/// </param>
		internal bool Load(GraphicsDevice graphicsDevice)
		{
			// Set before loading, so the selection stays locked even if the pool's Load returns
			// false or throws; only Unload releases it.
			loaded = true;
			return ResourcePools[selectedResourcePool].Load(graphicsDevice);
		}

		/// <summary>
		///   Cleans up any resources that are active
		/// </summary>
		internal void Unload()
		{
			ResourcePools[selectedResourcePool].Unload();
			// Cleared after unloading, so if the pool's Unload throws, the selection stays locked.
			loaded = false;
		}
	}
}
