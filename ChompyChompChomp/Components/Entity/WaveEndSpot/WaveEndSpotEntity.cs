/*
 * Creates the entity that marks a wave-end spot and owns its visuals. Create registers position
 * and wave-end trigger data under a new entity id. It then builds a disc graphic and a sparkles
 * graphic at the same position, each with its own animation and tinted with the colour picked by
 * dataIndex, and stores the four handles against the entity id. OnDestroy uses those stored
 * handles to remove the animations and then the graphics from the client components. Update does
 * no per-frame work.
 */
using Microsoft.Xna.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.Animation;
using LorlaZa.ChompyChompChomp.Components.Client.Graphics;
using LorlaZa.ChompyChompChomp.Components.Server.Position;
using LorlaZa.ChompyChompChomp.Components.Server.WaveEndTrigger;
using LorlaZa.ChompyChompChomp.Data.Animation;
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.Components.Entity.WaveEndSpot
{
    internal sealed class WaveEndSpotEntity : EntityComponent
    {
        #region Constants

        /// <summary>
        /// One tint per dataIndex; Create indexes this array directly, so dataIndex must be 0 to 3.
        /// </summary>
        private static readonly Color[] Colours = new[]
                                                  {
                                                      new Color(218, 3, 3), new Color(8, 154, 233),
                                                      new Color(255, 140, 2), new Color(169, 55, 162)
                                                  };
        #endregion

        #region Components

        private readonly ServerData<WaveEndSpotData> data;
        private readonly ResourcePool resourcePool;
        private readonly World world;

        #endregion

        #region Constructors

        internal WaveEndSpotEntity(World world, ResourcePool resourcePool) : base(world.GameData)
        {
            this.world = world;
            this.resourcePool = resourcePool;
            data = new ServerData<WaveEndSpotData>(128);
        }

        #endregion

        #region Public Methods

        internal void Create(Vector2 position, EntityId playerEntityId, int dataIndex)
        {
            EntityId entityId = EntityId.Create(this);

            GameData.Add(entityId, new PositionData(position));
            // The trigger data records both the new entity and the player entity id passed in.
            GameData.Add(entityId, new WaveEndTriggerData(entityId, playerEntityId));

            AnimationResource discResource = ChompyAnimation.Animations["Animations/Spotlight/LevelEndDisc"];

            // The disc is drawn at a fixed depth of 0.8. The sparkles' depth comes from
            // Layers.LayerDepth, using the entity, a base of 0.4 and the spot's Y plus 10 against
            // the screen height.
            GraphicsData discGraphics =
                world.Client.Get<GraphicsComponent>().Add(
                    resourcePool.Get<TextureData>(discResource.TextureName).Texture, position, 0.8f);
            discGraphics.Colour = Colours[dataIndex];

            AnimationData discAnimation = world.Client.Get<AnimationComponent>().Add(discGraphics, discResource);

            AnimationResource sparklesResource = ChompyAnimation.Animations["Animations/Spotlight/LevelEndDiscSparkles"];
            GraphicsData sparklesGraphics =
                world.Client.Get<GraphicsComponent>().Add(
                    resourcePool.Get<TextureData>(sparklesResource.TextureName).Texture, position,
                    Layers.LayerDepth(entityId, 0.4f, position.Y + 10, resourcePool.ScreenBounds.Height));
            sparklesGraphics.Colour = Colours[dataIndex];

            AnimationData sparklesAnimation =
                world.Client.Get<AnimationComponent>().Add(sparklesGraphics, sparklesResource);

            // These stored handles are the only route OnDestroy has to the client objects created
            // here.
            data.Add(entityId, new WaveEndSpotData(discGraphics, discAnimation, sparklesGraphics, sparklesAnimation));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both animations are removed before the graphics they were created on.
        /// </summary>
        protected override void OnDestroy(EntityId entityId)
        {
            world.Client.Get<AnimationComponent>().Remove(data.Get(entityId).Data.SparklesAnimation);
            world.Client.Get<AnimationComponent>().Remove(data.Get(entityId).Data.DiscAnimation);
            world.Client.Get<GraphicsComponent>().Remove(data.Get(entityId).Data.SparklesGraphics);
            world.Client.Get<GraphicsComponent>().Remove(data.Get(entityId).Data.DiscGraphics);
        }

        protected override void Update(float elapsedTime)
        {
        }

        #endregion
    }
}
