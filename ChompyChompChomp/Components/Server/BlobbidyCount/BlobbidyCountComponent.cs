/*
 * Server component over BlobbidyCountData that adds nothing to the base ServerComponent beyond its
 * constructor.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.BlobbidyCount
{
    internal sealed class BlobbidyCountComponent : ServerComponent<BlobbidyCountData>
    {
        internal BlobbidyCountComponent(GameData gameData)
            : base(gameData)
        {
        }
    }
}
