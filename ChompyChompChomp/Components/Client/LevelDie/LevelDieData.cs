using LorlaZa.ChompyChompChomp.Components.Client.Animation;
namespace LorlaZa.ChompyChompChomp.Components.Client.LevelDie
{
    /// <summary>
    /// Represents a LevelDie data block associated with an entity
    /// </summary>
    sealed class LevelDieData
    {
        internal AnimationData Animation;

        /// <summary>
        /// Only assigns Animation, replacing any earlier value; the field can also be set directly.
        /// </summary>
        internal void Intialise(AnimationData animation)
        {
            Animation = animation;
        }
    }
}
