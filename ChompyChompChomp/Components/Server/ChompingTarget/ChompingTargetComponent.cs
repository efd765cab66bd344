/*
 * Server component over ChompingTargetData that only passes the game data through to
 * ServerComponent.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingTarget
{
    using LorlaZa.ChompyChompChomp.Framework;

    internal sealed class ChompingTargetComponent : ServerComponent<ChompingTargetData>
    {
        internal ChompingTargetComponent(GameData gameData)
            : base(gameData)
        {
        }
    }
}
