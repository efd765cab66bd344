/*
 * Groups the graphics and animation data for the two visual parts of a wave end spot, a disc and
 * its sparkles. The fields are mutable, so code holding the struct by reference can update a
 * part's animation state in place.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;

namespace LorlaZa.ChompyChompChomp.Components.Entity.WaveEndSpot {
	internal struct WaveEndSpotData {
		internal AnimationData DiscAnimation;
		internal GraphicsData DiscGraphics;

		internal AnimationData SparklesAnimation;
		internal GraphicsData SparklesGraphics;

		/// <summary>
		/// Each part takes its graphics before its animation, which is the reverse of the field
		/// order.
		/// </summary>
		internal WaveEndSpotData(GraphicsData discGraphics, AnimationData discAnimation,
			                        GraphicsData sparklesGraphics, AnimationData sparklesAnimation) {
			this.DiscGraphics = discGraphics;
			this.DiscAnimation = discAnimation;

			this.SparklesGraphics = sparklesGraphics;
			this.SparklesAnimation = sparklesAnimation;
		}
	} // WaveEndSpotData
} // LorlaZa.ChompyChompChomp.Components.Entity.WaveEndSpot
