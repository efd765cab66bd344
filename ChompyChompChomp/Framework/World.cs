/*
 * Base for a game world that owns the server, client and entity component collections and the
 * shared GameData. The constructor first resets EntityId and then builds the three collections.
 * Last, it creates GameData around a new world entity id and the Entity collection.
 */
using LorlaZa.ChompyChompChomp.Components.Client;
using LorlaZa.ChompyChompChomp.Components.Server;

namespace LorlaZa.ChompyChompChomp.Framework
{
    abstract class World
    {
        #region Fields and Properties

        internal readonly ComponentCollection Client;
        internal readonly ComponentCollection Entity;
        internal readonly GameData GameData;
        internal readonly ComponentCollection Server;

        /// <summary>
        /// An entity component with no behaviour, used only to create the world's own entity id.
        /// </summary>
        sealed class WorldEntity : EntityComponent
        {
            #region Constructor

            public WorldEntity(GameData gameData) : base(gameData)
            {
            }

            #endregion

            #region Overriden Methods

            protected override void OnDestroy(EntityId entityId)
            {
            }

            protected override void Update(float elapsedTime)
            {
            }

            #endregion
        }

        #endregion

        #region Constructor

        protected World()
        {
            EntityId.Reset();
            Server = new ComponentCollection();
            Client = new ComponentCollection();
            Entity = new ComponentCollection();
            // Entity has to exist before this line because it is passed to GameData.
            GameData = new GameData(EntityId.Create(new WorldEntity(GameData)), Entity);
        }

        #endregion
    }
}
