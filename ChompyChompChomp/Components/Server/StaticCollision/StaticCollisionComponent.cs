/*
 * Registers a server component over StaticCollisionData; it adds no behaviour of its own and only
 * passes the game data to its base class.
 */
#region Using Directives



#endregion

using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.StaticCollision
{
    #region Using Directives



    #endregion

    internal sealed class StaticCollisionComponent : ServerComponent<StaticCollisionData>
    {
        #region Constructors

        internal StaticCollisionComponent(GameData gameData) : base(gameData)
        {
        }

        #endregion
    }
}
