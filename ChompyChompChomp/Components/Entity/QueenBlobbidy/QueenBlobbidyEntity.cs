/*
 * Creates and drives a queen enemy. Create registers server data for movement, chomping, stun,
 * freeze and wave-end handling, adds a client sprite, animation and ice block, and keeps all three
 * in one record per entity. Each Update first runs the spawn sequence: the sprite falls under
 * gravity from above its spawn point, lands with a screen shake and plays a landing animation
 * once. After that it picks an idle, run or big-chomp animation for one of 16 facing directions.
 * OnDestroy removes the ice block and hands the sprite to the despawn component.
 */
namespace LorlaZa.ChompyChompChomp.Components.Entity.QueenBlobbidy;

using Client.Animation;
using Client.Graphics;
using Client.IceBlock;
using Client.QueenDespawn;
using Client.ScreenShake;
using Data.Animation;
using Framework;
using Microsoft.Xna.Framework;
using SandwichComponents.Sound;
using SandwichFramework.Resources;
using Server.Chomping;
using Server.ChompingStun;
using Server.ChompingTarget;
using Server.ChompPauseEffect;
using Server.ChompPauseTrigger;
using Server.Collision;
using Server.Direction;
using Server.DisableMovement;
using Server.Freeze;
using Server.Movement;
using Server.MovementController;
using Server.Position;
using Server.QueenBlobbidyController;
using Server.Velocity;
using Server.WaveEndDisableMovement;
using Server.WaveEndPendingDestruction;

internal sealed class QueenBlobbidyEntity : EntityComponent
{
    /// <summary>
    /// Row indices into Animations. Update picks one row each frame.
    /// </summary>
    private const int IdleAnimation = 0;
    private const int RunAnimation = 1;
    private const int BigChompAnimation = 2;

    /// <summary>
    /// Sprite offsets for each facing, indexed by the same 16-way yaw as the columns of Animations.
    /// </summary>
    private static readonly Vector2[] Offsets =
    {
        new Vector2(0, -43),
        new Vector2(0, -43),
        new Vector2(0, -45),
        new Vector2(0, -45),
        new Vector2(0, -44),
        new Vector2(0, -44),
        new Vector2(0, -45),
        new Vector2(0, -47),
        new Vector2(0, -49),
        new Vector2(0, -48),
        new Vector2(0, -45),
        new Vector2(0, -44),
        new Vector2(0, -44),
        new Vector2(0, -45),
        new Vector2(0, -45),
        new Vector2(0, -44)
    };

    /// <summary>
    /// Indexed as Animations[kind][yaw]: kind is one of the three constants above, and yaw runs
    /// from 0 to 15.
    /// </summary>
    private static readonly AnimationResource[][] Animations;
    private static readonly AnimationResource SpawnFallAnimation;
    private static readonly AnimationResource SpawnLandAnimation;

    static QueenBlobbidyEntity()
    {
        var keys = new string[16];

        for (var index = 0; index < 16; index++)
        {
            // Keys are angles in 22.5-degree steps with the decimal point replaced. For example,
            // index 3 gives "67.5" and then "67_5". The invariant culture makes the separator a
            // dot, so Replace always finds it.
            keys[index] = (index * 22.5f).ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('.', '_');
        }

        var folders = new[]
        {
            "StandardIdle", "StandardRun", "BigChomp"
        };

        Animations = new AnimationResource[folders.Length][];

        for (var folderIndex = 0; folderIndex < folders.Length; folderIndex++)
        {
            Animations[folderIndex] = new AnimationResource[keys.Length];

            for (var rotationIndex = 0; rotationIndex < keys.Length; rotationIndex++)
            {
                var slot = "Animations/QueenBlobbidy/" + folders[folderIndex] + "/" + keys[rotationIndex];
                Animations[folderIndex][rotationIndex] = ChompyAnimation.Animations[slot];
            }
        }

        SpawnFallAnimation = ChompyAnimation.Animations["Animations/QueenBlobbidy/SpawnFall"];
        SpawnLandAnimation = ChompyAnimation.Animations["Animations/QueenBlobbidy/SpawnLand"];
    }

    private readonly ServerData<QueenBlobbidyData> data;
    private readonly System.Random random;
    private readonly ResourcePool resourcePool;
    private readonly World world;

    // Sounds
    private readonly int chompingSoundId;

    internal QueenBlobbidyEntity(World world, ResourcePool resourcePool) : base(world.GameData)
    {
        this.world = world;
        this.resourcePool = resourcePool;

        this.data = new ServerData<QueenBlobbidyData>(128);

        // Seeded from the clock. In this class it only sets the random drop height.
        this.random = new System.Random((int)System.DateTime.Now.Ticks);

        this.chompingSoundId = this.world.Client.Get<SoundComponent>().Add("Audio/Effects/ArcadeBlobbideeChomp", 4);
    }

    internal void Create(Vector2 spawnPosition, float speed, EntityId playerEntityId, int targetType1, int targetType2)
    {
        // Server entity

        var server = EntityId.Create(this);

        // The position is the landing point. The sprite reaches it only when the fall ends.
        this.world.GameData.Add(server, new PositionData(spawnPosition));
        this.world.GameData.Add(server, new CollisionData(server, 30));
        this.world.GameData.Add(server, new VelocityData(server));
        this.world.GameData.Add(server, new MovementControllerData(server));
        this.world.GameData.Add(server, new MovementData(server, speed));
        this.world.GameData.Add(server, new QueenBlobbidyControllerData(server, playerEntityId));
        this.world.GameData.Add(server, new DirectionData(server));
        this.world.GameData.Add(server, new ChompingData(server, 50));
        this.world.GameData.Add(server, new WaveEndDisableMovementData(server));
        this.world.GameData.Add(server, new ChompPauseEffectData(server));
        this.world.GameData.Add(server, new ChompingTargetData(server, targetType1, targetType2));
        this.world.GameData.Add(server, new DisableMovementData(server));
        this.world.GameData.Add(server, new ChompingStunData(server, 3));
        this.world.GameData.Add(server, new WaveEndPendingDestructionData(server));
        this.world.GameData.Add(server, new FreezeData(server));

        // Client entity

        var graphics = this.world.Client.Get<GraphicsComponent>().Add();

        // Each animation resource names its own texture, so Texture has to be set again whenever
        // the animation changes.
        graphics.Texture = this.resourcePool.Get<TextureData>(SpawnFallAnimation.TextureName).Texture;
        graphics.LayerDepth = Layers.LayerDepth(server, 0.4f, spawnPosition.Y, this.resourcePool.ScreenBounds.Height);
        graphics.Offset = new Vector2(0, -42);

        var animation = this.world.Client.Get<AnimationComponent>().Add(graphics);

        // The Animation setter marks the animation active and copies its current frame into the
        // sprite's source rectangle.
        animation.Animation = SpawnFallAnimation;

        // The fall starts 900 to 1200 units above the landing point. For example, if NextDouble
        // returns 0.5, the start is 1050 units above it.
        var falling = new Vector2(spawnPosition.X, spawnPosition.Y - 900 - ((float)this.random.NextDouble() * 300));

        // Add the entity to an ice cube

        this.world.Client.Get<IceBlockComponent>().Add(server, graphics.Offset, "Animations/PickUps/IceCubeQueenSpawn", "Animations/PickUps/IceCubeQueenDespawn");

        this.data.Add(server, new QueenBlobbidyData(server, graphics, animation, falling));
    }

    protected override void OnDestroy(EntityId entityId)
    {
        var item = this.data.Get(entityId);

        this.world.Client.Get<IceBlockComponent>().Remove(entityId);
        // The despawn component takes over the same graphics and animation objects.
        this.world.Client.Get<QueenDespawnComponent>().Create(item.Data.Graphics, item.Data.Animation);

        this.data.Remove(entityId);
    }

    protected override void Update(float elapsedTime)
    {
        foreach (var item in this.data)
        {
            var direction = this.world.GameData.Get<DirectionData>(item.Data.EntityId).Data.Direction;
            // Atan2(-x, -y) + PI puts the facing angle in 0 to 2PI. Dividing by PI/8 and rounding
            // gives a 16-way sector, and % 16 folds 16 back to 0. Example: direction (1, 0) gives
            // Atan2(-1, -0) = -PI/2, plus PI is PI/2, divided by PI/8 is 4, so yaw is 4.
            var yaw = (int)System.Math.Round(((float)System.Math.Atan2(-direction.X, -direction.Y) + (float)System.Math.PI) / ((float)System.Math.PI / 8)) % 16;
            // Movement is judged by acceleration, not velocity, with a 0.05 dead zone on each
            // axis.
            var isMoving = System.Math.Abs(this.world.GameData.Get<VelocityData>(item.Data.EntityId).Data.Acceleration.X) > 0.05f || System.Math.Abs(this.world.GameData.Get<VelocityData>(item.Data.EntityId).Data.Acceleration.Y) > 0.05f;

            if (item.Data.Spawning)
            {
                if (item.Data.Falling)
                {
                    // Gravity is 1200 units per second squared. Velocity is updated before
                    // position on each step.
                    item.Data.SpawningVelocity += 1200 * elapsedTime;

                    item.Data.SpawningPosition.Y += item.Data.SpawningVelocity * elapsedTime;

                    var landPosition = this.world.GameData.Get<PositionData>(item.Data.EntityId).Data.Position;

                    // Once the sprite reaches or passes the landing height, it snaps to the
                    // landing point, so the overshoot is never drawn.
                    if (item.Data.SpawningPosition.Y >= landPosition.Y)
                    {
                        item.Data.Graphics.Position = landPosition;
                        item.Data.Graphics.Texture = this.resourcePool.Get<TextureData>(SpawnLandAnimation.TextureName).Texture;
                        item.Data.Animation.Animation = SpawnLandAnimation;
                        item.Data.Animation.PlayOnce();

                        item.Data.Falling = false;

                        this.world.Client.Get<ScreenShakeComponent>().Shake(0.5f, 10.0f);
                    }
                    else
                    {
                        item.Data.Graphics.Position = item.Data.SpawningPosition;
                    }
                }
                else if (!item.Data.Animation.PlayingOnce)
                {
                    item.Data.Spawning = false;
                }
            }

            if (!item.Data.Spawning)
            {
                // Any nonzero Chomped count restarts the big chomp from frame 0 and plays the
                // chomp sound.
                if (this.world.GameData.Get<ChompingData>(item.Data.EntityId).Data.Chomped > 0)
                {
                    item.Data.PlayingBigChomp = true;
                    item.Data.Animation.PlayOnce();
                    this.world.Client.Get<SoundComponent>().Play(this.chompingSoundId);
                }

                // The big chomp stays selected until its one-shot play ends.
                if (item.Data.PlayingBigChomp && !item.Data.Animation.PlayingOnce)
                {
                    item.Data.PlayingBigChomp = false;
                }

                // Priority order: big chomp, then run, then idle.
                var animation = item.Data.PlayingBigChomp ? BigChompAnimation : isMoving ? RunAnimation : IdleAnimation;
                // The setter keeps the current frame index, clamped to the new animation's range,
                // so a change of facing mid-animation carries on from the same frame.
                item.Data.Animation.Animation = Animations[animation][yaw];
                item.Data.Graphics.Texture = this.resourcePool.Get<TextureData>(item.Data.Animation.Animation.TextureName).Texture;
                item.Data.Graphics.Position = this.world.GameData.Get<PositionData>(item.Data.EntityId).Data.Position;
                item.Data.Graphics.Offset = Offsets[yaw];
            }

            // Either pause stops the animation frames only. Position, texture and offset are still
            // updated above.
            if (this.world.GameData.Get<ChompPauseData>(this.world.GameData.WorldEntityId).Data.TimeRemaining > 0 || this.world.GameData.Get<FreezeData>(item.Data.EntityId).Data.TimeRemaining > 0)
            {
                item.Data.Animation.Active = false;
            }
            else
            {
                item.Data.Animation.Active = true;
            }

            // Depth follows the logical position, including during the fall, so a falling sprite
            // is sorted at its landing row.
            item.Data.Graphics.LayerDepth = Layers.LayerDepth(item.Data.EntityId, 0.4f, this.world.GameData.Get<PositionData>(item.Data.EntityId).Data.Position.Y, this.resourcePool.ScreenBounds.Height);
        }
    }
}
