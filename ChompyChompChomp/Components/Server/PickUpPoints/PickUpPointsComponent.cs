/*
 * Stores pick-up point records through the base server component and adds no behaviour of its own.
 */
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.PickUpPoints
{
    internal sealed class PickUpPointsComponent : ServerComponent<PickUpPointsData>
    {
        internal PickUpPointsComponent(GameData gameData)
            : base(gameData)
        {
        }
    }
}
