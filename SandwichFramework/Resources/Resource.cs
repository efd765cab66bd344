namespace LorlaZa.SandwichFramework.Resources
{
	/// <summary>
	/// Defines a resource object that is managed by a <see cref="ResourceManager"/> object.
	/// </summary>
	public abstract class Resource
	{ 
		/// <summary>
		/// Initialise the instance of resource.
		/// </summary>
		/// <param name="name">The name of the resource.</param>
		/// <param name="contentManager">The content manager used to load the resource.</param>
		internal abstract void Load(string name, ResourceContentManager contentManager);

		/// <summary>
		/// Unload the resource.
		/// </summary>
		internal abstract void Unload();
	}
}
