/*
 * Holds the state of one fade-out: the graphics and animation it acts on, how long the fade lasts
 * and how much of it has passed.
 */
namespace LorlaZa.ChompyChompChomp.Components.Client.FadeOut {
    using Animation;

    using Graphics;

    internal sealed class FadeOutData {
        internal AnimationData Animation;
        internal float ElapsedTime;
        internal float FadeOutTime;
        internal GraphicsData Graphics;

        internal void Intialise(GraphicsData graphics, AnimationData animation, float fadeOutTime) {
            this.Graphics = graphics;
            this.Animation = animation;
            this.FadeOutTime = fadeOutTime;
            this.ElapsedTime = 0.0f;
        }
    }
}
