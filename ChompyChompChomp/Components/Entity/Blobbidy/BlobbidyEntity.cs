/*
 * Creates, animates and removes blobbidy enemies. Create builds a server entity with position,
 * movement, chomping, freeze and related data. It also builds a client sprite and animation, and
 * adds the entity to the world's blobbidy count. Each Update first drops a new blobbidy from above
 * its spawn point and plays a landing animation once. After that, it shows an idle or run
 * animation facing one of 16 directions. The animation pauses during a chomp pause or a freeze.
 * OnDestroy undoes the count and client links, then hands the sprite to a single play of the
 * chomped animation.
 */
namespace LorlaZa.ChompyChompChomp.Components.Entity.Blobbidy;

using Client.Animation;
using Client.BonusLevelDestructionText;
using Client.Graphics;
using Client.IceBlock;
using Client.SinglePlayAnimation;
using Data.Animation;
using Framework;
using Microsoft.Xna.Framework;
using SandwichFramework.Resources;
using Server.BlobbidyCollision;
using Server.BlobbidyController;
using Server.BlobbidyCount;
using Server.BonusLevelEndDestruction;
using Server.Chomping;
using Server.ChompingDeath;
using Server.ChompingTarget;
using Server.ChompingVictim;
using Server.ChompPauseEffect;
using Server.ChompPauseTrigger;
using Server.Collision;
using Server.Direction;
using Server.DisableMovement;
using Server.Freeze;
using Server.Movement;
using Server.MovementController;
using Server.Position;
using Server.SlowDown;
using Server.Velocity;
using Server.WaveEndDisableMovement;

internal sealed class BlobbidyEntity : EntityComponent
{
    /// <summary>
    /// These are indices into the second level of Animations and follow the order of the folders
    /// array in the static constructor.
    /// </summary>
    private const int IdleAnimation = 0;
    private const int RunAnimation = 1;

    private const float CollisionRadius = 17.0f;
    private const float ChaseDistance = 200.0f;
    private const float EvadeStartDistance = 150.0f;
    private const float EvadeEndDistance = 250.0f;

    /// <summary>
    /// A negative Y offset draws the sprite 20 pixels above its server position, because screen Y
    /// grows downwards.
    /// </summary>
    private static readonly Vector2 Offset = new Vector2(0, -20);

    /// <summary>
    /// This is indexed as [colour][IdleAnimation or RunAnimation][direction 0 to 15].
    /// </summary>
    private static readonly AnimationResource[][][] Animations;
    private static readonly AnimationResource[] SpawnFallAnimations;
    private static readonly AnimationResource[] SpawnLandAnimations;
    private static readonly AnimationResource[] ChompedAnimations;

    static BlobbidyEntity()
    {
        var keys = new string[16];

        for (var index = 0; index < 16; index++)
        {
            // The invariant culture fixes the decimal point as '.', so the keys read "0", "22_5",
            // "45", "67_5" and so on up to "337_5".
            keys[index] = (index * 22.5f).ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('.', '_');
        }

        var folders = new[]
        {
            "StandardIdle", "StandardRun"
        };

        // Colour 0 is the purple blobbidy (type 3), colour 1 the yellow one (type 4).
        var colours = new[]
        {
            "Dark", "Light"
        };

        Animations = new AnimationResource[colours.Length][][];
        SpawnFallAnimations = new AnimationResource[colours.Length];
        SpawnLandAnimations = new AnimationResource[colours.Length];
        ChompedAnimations = new AnimationResource[colours.Length];

        for (var colourIndex = 0; colourIndex < colours.Length; colourIndex++)
        {
            Animations[colourIndex] = new AnimationResource[folders.Length][];

            for (var folderIndex = 0; folderIndex < folders.Length; folderIndex++)
            {
                Animations[colourIndex][folderIndex] = new AnimationResource[keys.Length];

                for (var rotationIndex = 0; rotationIndex < keys.Length; rotationIndex++)
                {
                    // For example, colour 0, folder 1 and rotation 1 give
                    // "Animations/Blobbidy/StandardRun/22_5/Dark".
                    var slot = "Animations/Blobbidy/" + folders[folderIndex] + "/" + keys[rotationIndex] + "/" + colours[colourIndex];
                    Animations[colourIndex][folderIndex][rotationIndex] = ChompyAnimation.Animations[slot];
                }
            }

            SpawnFallAnimations[colourIndex] = ChompyAnimation.Animations["Animations/Blobbidy/SpawnFall/" + colours[colourIndex]];
            SpawnLandAnimations[colourIndex] = ChompyAnimation.Animations["Animations/Blobbidy/SpawnLand/" + colours[colourIndex]];
            ChompedAnimations[colourIndex] = ChompyAnimation.Animations["Animations/Blobbidy/Chomped/" + colours[colourIndex]];
        }
    }

    private readonly ServerData<BlobbidyData> data;
    private readonly System.Random random;
    private readonly ResourcePool resourcePool;
    private readonly World world;

    internal BlobbidyEntity(World world, ResourcePool resourcePool) : base(world.GameData)
    {
        this.world = world;
        this.resourcePool = resourcePool;

        this.data = new ServerData<BlobbidyData>(128);

        // The tick count is truncated to an int seed; this generator is used only for the random
        // fall height.
        this.random = new System.Random((int)System.DateTime.Now.Ticks);
    }

    internal void Create(Vector2[] navigationPoints, int type, int chompingTargetType, float meander, float chase, float evade)
    {
        // Server entity

        var server = EntityId.Create(this);
        // The first navigation point is the spawn point, so an empty array throws
        // IndexOutOfRangeException before any data is added.
        var spawnPosition = navigationPoints[0];

        this.world.GameData.Add(server, new PositionData(spawnPosition));
        this.world.GameData.Add(server, new CollisionData(server, CollisionRadius));
        this.world.GameData.Add(server, new VelocityData(server));
        this.world.GameData.Add(server, new MovementControllerData(server));
        this.world.GameData.Add(server, new MovementData(server, meander));
        this.world.GameData.Add(server, new BlobbidyControllerData(server, navigationPoints, ChaseDistance, EvadeStartDistance, EvadeEndDistance, meander, chase, evade));
        this.world.GameData.Add(server, new DirectionData(server));

        // A blobbidy doesn't bite: its chomping data only finds the chompies that hunt it and the ones it targets.
        this.world.GameData.Add(server, new ChompingData(server, 0));
        this.world.GameData.Add(server, new ChompingTargetData(server, chompingTargetType, -1));
        this.world.GameData.Add(server, new ChompingVictimData(server, type));
        this.world.GameData.Add(server, new ChompingDeathData(server));
        this.world.GameData.Add(server, new BlobbidyCollisionData(server, CollisionRadius));
        this.world.GameData.Add(server, new SlowDownData(server));
        this.world.GameData.Add(server, new DisableMovementData(server));
        this.world.GameData.Add(server, new FreezeData(server));
        this.world.GameData.Add(server, new WaveEndDisableMovementData(server));
        this.world.GameData.Add(server, new ChompPauseEffectData(server));
        this.world.GameData.Add(server, new BonusLevelEndDestructionData(server));

        // This is matched by the decrement in OnDestroy, so the count tracks the blobbidies that
        // are still alive.
        this.world.GameData.Get<BlobbidyCountData>(this.world.GameData.WorldEntityId).Data.Count++;

        // Client entity

        var colour = type == 3 ? 0 : 1;

        var graphics = this.world.Client.Get<GraphicsComponent>().Add();

        // The sprite starts on the texture of the fall animation, which is the first animation
        // played.
        graphics.Texture = this.resourcePool.Get<TextureData>(SpawnFallAnimations[colour].TextureName).Texture;
        // Depth is computed here from the landing Y and is recomputed every Update, so the sprite
        // sorts by where it will land.
        graphics.LayerDepth = Layers.LayerDepth(server, 0.4f, spawnPosition.Y, this.resourcePool.ScreenBounds.Height);
        graphics.Offset = Offset;

        var animation = this.world.Client.Get<AnimationComponent>().Add(graphics);

        animation.Animation = SpawnFallAnimations[colour];

        // NextDouble is in [0, 1), so the fall starts between 900 and 1200 above the spawn point;
        // for example, 0.5 starts it 1050 above.
        var falling = new Vector2(spawnPosition.X, spawnPosition.Y - 900 - ((float)this.random.NextDouble() * 300));

        // Add the entity to an ice cube, and to the countdown shown before a bonus level destroys it

        this.world.Client.Get<IceBlockComponent>().Add(server, graphics.Offset, "Animations/PickUps/IceCubeSpawn", "Animations/PickUps/IceCubeDespawn");
        this.world.Client.Get<BonusLevelDestructionTextComponent>().Add(server);

        this.data.Add(server, new BlobbidyData(server, graphics, animation, type, colour, falling));
    }

    /// <summary>
    /// The order matters: the count and client links go first, then the looping animation is
    /// removed so it no longer drives the graphics, and only then are the chomped texture and
    /// one-shot animation applied to the same graphics.
    /// </summary>
    protected override void OnDestroy(EntityId entityId)
    {
        var item = this.data.Get(entityId);

        this.world.GameData.Get<BlobbidyCountData>(this.world.GameData.WorldEntityId).Data.Count--;

        this.world.Client.Get<IceBlockComponent>().Remove(entityId);
        this.world.Client.Get<BonusLevelDestructionTextComponent>().Remove(entityId);

        // The graphics play the chomped animation once, then go.
        this.world.Client.Get<AnimationComponent>().Remove(item.Data.Animation);
        item.Data.Graphics.Texture = this.resourcePool.Get<TextureData>(ChompedAnimations[item.Data.Colour].TextureName).Texture;
        this.world.Client.Get<SinglePlayAnimationComponent>().Create(item.Data.Graphics, ChompedAnimations[item.Data.Colour], 0.0f);

        // This is removed last because item is read by the steps above.
        this.data.Remove(entityId);
    }

    protected override void Update(float elapsedTime)
    {
        foreach (var item in this.data)
        {
            var direction = this.world.GameData.Get<DirectionData>(item.Data.EntityId).Data.Direction;
            // Atan2(-x, -y) + π lies in [0, 2π]; dividing by π/8 gives [0, 16], and % 16 folds 16
            // back to 0. For example, (1, 0) gives -π/2 + π = π/2, which is 4, and (0, -1) gives 0
            // + π, which is 8.
            var yaw = (int)System.Math.Round(((float)System.Math.Atan2(-direction.X, -direction.Y) + (float)System.Math.PI) / ((float)System.Math.PI / 8)) % 16;
            // The blobbidy counts as moving when either acceleration component exceeds 0.05 in
            // size; otherwise the idle animation is shown.
            var isMoving = System.Math.Abs(this.world.GameData.Get<VelocityData>(item.Data.EntityId).Data.Acceleration.X) > 0.05f || System.Math.Abs(this.world.GameData.Get<VelocityData>(item.Data.EntityId).Data.Acceleration.Y) > 0.05f;

            if (item.Data.Spawning)
            {
                if (item.Data.Falling)
                {
                    // Velocity is increased by gravity of 1200 per second squared before the
                    // position moves; at 1/60 s from rest, velocity becomes 20 and the step is
                    // about 0.33.
                    item.Data.SpawningVelocity += 1200 * elapsedTime;

                    item.Data.SpawningPosition.Y += item.Data.SpawningVelocity * elapsedTime;

                    var landPosition = this.world.GameData.Get<PositionData>(item.Data.EntityId).Data.Position;

                    // Once the fall reaches the server position, the sprite snaps to it so no
                    // overshoot is drawn, and the landing animation starts once.
                    if (item.Data.SpawningPosition.Y >= landPosition.Y)
                    {
                        item.Data.Graphics.Position = landPosition;
                        item.Data.Graphics.Texture = this.resourcePool.Get<TextureData>(SpawnLandAnimations[item.Data.Colour].TextureName).Texture;
                        item.Data.Animation.Animation = SpawnLandAnimations[item.Data.Colour];
                        item.Data.Animation.PlayOnce();

                        item.Data.Falling = false;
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
                var animation = isMoving ? RunAnimation : IdleAnimation;
                item.Data.Animation.Animation = Animations[item.Data.Colour][animation][yaw];
                // The texture is fetched every frame so it always matches whichever direction
                // animation was chosen.
                item.Data.Graphics.Texture = this.resourcePool.Get<TextureData>(item.Data.Animation.Animation.TextureName).Texture;
                item.Data.Graphics.Position = this.world.GameData.Get<PositionData>(item.Data.EntityId).Data.Position;
            }

            // Active is written both ways each frame, so the animation resumes as soon as both the
            // chomp pause and the freeze have run out.
            if (this.world.GameData.Get<ChompPauseData>(this.world.GameData.WorldEntityId).Data.TimeRemaining > 0 || this.world.GameData.Get<FreezeData>(item.Data.EntityId).Data.TimeRemaining > 0)
            {
                item.Data.Animation.Active = false;
            }
            else
            {
                item.Data.Animation.Active = true;
            }

            // This uses the server position even while falling, so a falling sprite is layered by
            // its landing row.
            item.Data.Graphics.LayerDepth = Layers.LayerDepth(item.Data.EntityId, 0.4f, this.world.GameData.Get<PositionData>(item.Data.EntityId).Data.Position.Y, this.resourcePool.ScreenBounds.Height);
        }
    }
}
