/*
 * Holds the state of an animation that plays only once: the animation, the seconds played so far
 * and a fade-out time. Intialise restarts the elapsed time at zero.
 */
using LorlaZa.ChompyChompChomp.Components.Client.Animation;

namespace LorlaZa.ChompyChompChomp.Components.Client.SinglePlayAnimation
{
    sealed class SinglePlayAnimationData
    {
        #region Fields and Properties

        internal AnimationData Animation;
        internal float ElapsedTime;
        internal float FadeOutTime;

        #endregion

        #region Internal Methods

        internal void Intialise(AnimationData animation, float fadeOutTime)
        {
            Animation = animation;
            ElapsedTime = 0.0f;
            FadeOutTime = fadeOutTime;
        }

        #endregion
    }
}
