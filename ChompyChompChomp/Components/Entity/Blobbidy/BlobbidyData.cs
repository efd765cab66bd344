using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Framework;

using Microsoft.Xna.Framework;
namespace LorlaZa.ChompyChompChomp.Components.Entity.Blobbidy
{

	/// <summary>
	///   Represents a blobbidy data block associated with an entity
	/// </summary>
	struct BlobbidyData
	{
		/// <summary>
		///   The animation data associated with the entity
		/// </summary>
		internal readonly AnimationData Animation;

		/// <summary>
		///   The colour number of the blobbidy
		/// </summary>
		internal readonly int Colour;

		/// <summary>
		///   The type of Blobbidy this is.
		/// </summary>
		internal readonly int Type;

		/// <summary>
		///   The entity the data is associated with
		/// </summary>
		internal readonly EntityId EntityId;

		/// <summary>
		///   The graphics data associated with the entity
		/// </summary>
		internal readonly GraphicsData Graphics;

		/// <summary>
		/// Unlike the fields above, this and the following fields change after construction; as
		/// this is a struct, changing them on a copy leaves the stored value unchanged.
		/// </summary>
		internal bool PlayingBigChomp;

		/// <summary>
		///   Whether or not the blobbidy is still flying out the tap
		/// </summary>
		internal bool Spawning;

		/// <summary>
		/// Position the blobbidy is flying out the tap from
		/// </summary>
		internal Vector2 SpawningPosition;

		/// <summary>
		/// The velocity of the blobbidy after it exits the tap
		/// </summary>
		internal float SpawningVelocity;

		internal bool Falling;

		/// <summary>
		///   Performs initialisation for the data
		/// </summary>
		/// <param name="entityId">
		///   The entity the data is associated with
		/// </param>
		/// <param name="graphics">
		///   The graphics data associated with the entity
		/// </param>
		/// <param name="type">
		/// the type of blobbidy
		/// </param>
		internal BlobbidyData(EntityId entityId, GraphicsData graphics, AnimationData animation, int type, int colour, Vector2 spawningPosition)
		{
			EntityId = entityId;
			Graphics = graphics;
			Type = type;
			Animation = animation;
			Colour = colour;
			PlayingBigChomp = false;
			// Every new blobbidy starts spawning and falling, with no big chomp playing.
			Spawning = true;
			Falling = true;
			SpawningPosition = spawningPosition;
			// Same starting velocity for every blobbidy; the constructor takes no velocity
			// argument.
			SpawningVelocity = 900f;
		}
	}
}
