/*
 * Runs a pooled bubble pick-up: a player fires a bubble in the direction they face, it flies and
 * bounces off walls, and an eligible player it touches is trapped, made fearful and dragged along
 * until it pops. Add grows the pool of slots, each with its own position, two animated sprites,
 * movement and collision. Activate recycles the next slot round-robin, ModifyDirection catches
 * players, ModifyAcceleration freezes captives, and Update counts down, bounces, pops and keeps
 * bubble and captive together. The arrays bubbles and bubblePlayerAffected are indexed in step,
 * and -1 in the latter means the bubble holds nobody. In a network session only the host or the
 * player's own local machine decides captures and captive positions, and the host sends each
 * capture to clients.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.OldComponents.ChompyAnimation;
using LorlaZa.ChompyChompChomp.OldComponents.Collision;
using LorlaZa.ChompyChompChomp.OldComponents.FloatyStuff;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Sound;


namespace LorlaZa.ChompyChompChomp.OldComponents.PickUps.PickUpTypes
{
    internal sealed class Bubble : PickUp
    {
        /// <summary>
        /// A free bubble pops once its wall-hit count goes above this, so the second counted hit
        /// pops it; see the grace period in Update.
        /// </summary>
        const int BouncesBeforePop = 1;
        const float BubbleFloatSpeed = 125f;
        const float BubbleFloatTime = 3f;
        /// <summary>
        /// Grace period in seconds after firing: while TimeLeft stays above 5 - 0.5 = 4.5, extra
        /// wall hits are clamped back to BouncesBeforePop, so early bounces can't pop the bubble.
        /// </summary>
        const float BubbleMinimumShootTime = 0.5f;
        const float BubbleShootSpeed = 800f;
        const float BubbleShootTime = 5f;
        /// <summary>
        /// Radius handed to the collision component for wall tests; catching players uses the 120
        /// by 120 Bounds square instead.
        /// </summary>
        const float CollisionRadius = 25f;
        const int HalfHeight = 60;
        const int HalfWidth = 60;
        /// <summary>
        /// Number of pool slots each Add call appends.
        /// </summary>
        const int InstancesPerPlayer = 10;

        readonly SpriteSheetAnimationComponent animation;
        readonly ChompyAnimationComponent chompyAnimation;
        readonly CollisionComponent collision;
        readonly FloatyStuffComponent floatyStuff;
        readonly Graphics2DComponent graphics;

        readonly string icon;

        readonly MovementComponent movement;
        readonly Position2DComponent position;
        /// <summary>
        /// Multiplier turning a screen Y into a layer-depth offset, so sprites lower on screen get
        /// a smaller depth value.
        /// </summary>
        readonly float positionOffset;
        readonly ScoringComponent scoring;
        readonly ChompyChompChompSettings settings;
        readonly SoundComponent sound;

        /// <summary>
        /// Per slot, the id of the player held by that bubble, or -1 while it holds nobody; kept
        /// the same length as bubbles.
        /// </summary>
        int[] bubblePlayerAffected;

        /// <summary>
        /// Pool of bubble slots; inactive slots keep their component ids so Activate can reuse
        /// them.
        /// </summary>
        PoolData[] bubbles;
        /// <summary>
        /// Next slot Activate will use; it wraps modulo the pool length, so a new shot takes the
        /// oldest slot even if that bubble is still active.
        /// </summary>
        int bubblesIndex;

        int popSound;
        int spawnSound;

        internal Bubble(ChompyChompChompSettings settings, float positionOffset, Position2DComponent position,
                        Graphics2DComponent graphics, SoundComponent sound, MovementComponent movement,
                        CollisionComponent collision, SpriteSheetAnimationComponent animation,
                        FloatyStuffComponent floatyStuff, ScoringComponent scoring,
                        ChompyAnimationComponent chompyAnimation)
        {
            this.settings = settings;
            this.positionOffset = positionOffset;

            this.position = position;
            this.graphics = graphics;
            this.sound = sound;
            this.movement = movement;
            this.collision = collision;
            this.animation = animation;
            this.floatyStuff = floatyStuff;
            this.scoring = scoring;
            this.chompyAnimation = chompyAnimation;

            DisplayTexture = "Textures/PickUps/Bubble";
            icon = "Textures/PickUps/Icons/BubbleIcon";
        }

        public string DisplayTexture { get; private set; }

        public bool IsPoison { get { return false; } }

        public PickUpFlags PickUpFlags
        {
            get { return PickUpFlags.ModifyAcceleration | PickUpFlags.ModifyDirection | PickUpFlags.Update; }
        }

        /// <summary>
        /// Launches the next pool slot from currentPosition along the direction packed by
        /// ActivationData. Needs at least one prior Add, because the slot index wraps modulo the
        /// pool length. Every player's remaining time for this pick-up is first set to the 5 second
        /// shoot time; PlayerAffectedByBubble later raises it to at least 3.
        /// </summary>
        public void Activate(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId,
                             Vector2 currentPosition, float randomNumber, uint activationData, short entityId)
        {
            for (int i = 0; i < totalPickUpsData; i++) data[i].ActivePickupsTimeRemaining[pickUpId] = BubbleShootTime;

            // activationData holds two half-precision floats packed into a uint; unpacking and
            // normalising gives a unit shoot direction.
            HalfVector2 halfVector = new HalfVector2 {PackedValue = activationData};
            Vector2 direction = Vector2.Normalize(halfVector.ToVector2());

            // A shot straight along one axis gets a small component on the other axis from
            // randomNumber / 10, and the vector isn't renormalised. Example: direction (0, -1)
            // with randomNumber 0.5 becomes (0.05, -1).
            if (direction.X == 0)
                direction.X = randomNumber / 10;
            else if (direction.Y == 0)
                direction.Y = randomNumber / 10;

            movement.SetInputAcceleration(bubbles[bubblesIndex].MovementId, direction);
            movement.SetVelocity(bubbles[bubblesIndex].MovementId, direction);
            movement.SetDefaultPixelsPerSecond(bubbles[bubblesIndex].MovementId, BubbleShootSpeed);

            // Previous and current position both start at the shooter; Update later compares the
            // previous positions of bubble and captive.
            position.SetPreviousPosition(graphics[bubbles[bubblesIndex].GraphicsId].PositionId, currentPosition);
            position.SetPosition(graphics[bubbles[bubblesIndex].GraphicsId].PositionId, currentPosition);

            collision.SetCollisions(bubbles[bubblesIndex].CollisionId, false, false);
            // Capture area is a 120 by 120 square centred on the bubble, built from the half
            // sizes.
            bubbles[bubblesIndex].Bounds = new Rectangle(-HalfWidth, -HalfHeight, HalfWidth * 2, HalfHeight * 2);

            bubbles[bubblesIndex].TimeLeft = BubbleShootTime;
            bubbles[bubblesIndex].CreatingPlayer = playerId;
            // CheckAnimation marks the spawn phase: the spawn sprite shows and the creator can't
            // be caught until Update ends it.
            bubbles[bubblesIndex].CheckAnimation = true;
            bubbles[bubblesIndex].AnimationStarted = false;
            bubbles[bubblesIndex].AnimationFinished = false;
            bubbles[bubblesIndex].Active = true;
            // CustomData counts wall hits for this flight, so it starts at zero.
            bubbles[bubblesIndex].CustomData = 0;
            bubbles[bubblesIndex].EntityId = entityId;

            // Depth offset grows with Y, plus a tiny per-slot term to separate bubbles at the same
            // Y. Example: slot 3 adds 3 / 100000 = 0.00003 to the offset.
            float layerOffset = currentPosition.Y * positionOffset + bubblesIndex / 100000f;

            int graphicsId = bubbles[bubblesIndex].GraphicsId;
            graphics.SetLayerDepth(graphicsId, 0.4f - layerOffset);
            graphics.SetVisible(graphicsId, true);

            // Restarts the animation on GraphicsId2 at frame 0; Update watches its frame to decide
            // when the spawn phase ends.
            animation.SetCurrentFrame(bubbles[bubblesIndex].GraphicsId2, 0);
            graphics.SetLayerDepth(bubbles[bubblesIndex].GraphicsId3, 0.4f - layerOffset);

            // -1 marks the recycled slot as holding nobody.
            bubblePlayerAffected[bubblesIndex] = -1;
            bubblesIndex = (bubblesIndex + 1) % bubbles.Length;

            sound.Play(spawnSound);
        }

        /// <summary>
        /// Packs the player's current movement direction into two half floats in one uint, which
        /// Activate decodes; half precision loses some of the value's detail.
        /// </summary>
        public uint ActivationData(PickUpsData[] data, int playerId)
        {
            HalfVector2 halfVector = new HalfVector2(movement[data[playerId].MovementId].Direction);

            return halfVector.PackedValue;
        }

        /// <summary>
        /// Grows both parallel arrays by ten slots and creates each slot's position, two sprites
        /// with animations, movement and collision, all sharing one position id. Old entries are
        /// copied first, so slot indexes already handed out stay valid; after n calls there are 10n
        /// slots.
        /// </summary>
        public void Add(PickUpsData[] data, int playerId)
        {
            int previousBubblesLength = bubbles.Length;
            int previousBubblePlayerAffectedLength = bubblePlayerAffected.Length;

            PoolData[] newBubbles = new PoolData[previousBubblesLength + InstancesPerPlayer];
            Array.Copy(bubbles, newBubbles, previousBubblesLength);
            bubbles = newBubbles;

            int[] newBubblePlayerAffected = new int[previousBubblePlayerAffectedLength + InstancesPerPlayer];
            Array.Copy(bubblePlayerAffected, newBubblePlayerAffected, previousBubblePlayerAffectedLength);
            bubblePlayerAffected = newBubblePlayerAffected;

            for (int i = 0; i < InstancesPerPlayer; i++)
            {
                int newPositionId = position.Add(Vector2.Zero);

                // Both sprites are drawn 39 pixels above the shared position and start hidden;
                // Activate and Update decide which one shows.
                int newGraphicsId = graphics.Add("Textures/PickUps/BubbleSpawn", newPositionId, 0.3f);
                graphics.SetOffset(newGraphicsId, new Vector2(0, -39));
                int newAnimationId = animation.Add(newGraphicsId, 1 / 60f, 144,
                                                   144);
                graphics.SetVisible(newGraphicsId, false);

                int newGraphicsId2 = graphics.Add("Textures/PickUps/BubbleEffect", newPositionId, 0.3f);
                graphics.SetOffset(newGraphicsId2, new Vector2(0, -39));
                int newAnimationId2 = animation.Add(newGraphicsId2, 1 / 30f, 144,
                                                    144);
                graphics.SetVisible(newGraphicsId2, false);

                int newMovementId = movement.Add(newPositionId, BubbleShootSpeed);
                int newCollisionId = collision.Add(newPositionId, newMovementId, CollisionRadius);

                bubbles[previousBubblesLength + i] = new PoolData(newGraphicsId, newAnimationId, newGraphicsId2,
                                                                  newAnimationId2, newMovementId,
                                                                  newCollisionId);
            }

            spawnSound = sound.Add("Audio/Effects/BubbleForm", 2);
            popSound = sound.Add("Audio/Effects/BubbleBurst", 2);
        }

        public void Deactivate(PickUpsData[] data, int playerId)
        {
        }

        public void Initialise()
        {
            // Empties the pool; Add must run before Activate can be used.
            bubbles = new PoolData[0];
            bubblePlayerAffected = new int[0];
            bubblesIndex = 0;
        }

        /// <summary>
        /// Freezes each captive: for every active bubble holding this player, the player's input
        /// and applied acceleration are zeroed, so they can't steer.
        /// </summary>
        public void ModifyAcceleration(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            for (int i = 0; i < bubbles.Length; i++)
            {
                if (bubbles[i].Active && bubblePlayerAffected[i] == playerId)
                {
                    movement.SetInputAcceleration(data[playerId].MovementId, Vector2.Zero);
                    movement.SetAcceleration(data[playerId].MovementId, Vector2.Zero);
                }
            }
        }

        /// <summary>
        /// Checks whether this player is caught by a free bubble, then steers the player if a
        /// bubble already holds them. A catch needs the player strictly inside the bubble's Bounds
        /// and not already in another active bubble; during the spawn phase the bubble's own
        /// creator can't be caught.
        /// </summary>
        public void ModifyDirection(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            for (int i = 0; i < bubbles.Length; i++)
            {
                if (bubbles[i].Active)
                {
                    int bubblesPositionId = graphics[bubbles[i].GraphicsId].PositionId;
                    Vector2 bubblesPosition = position[bubblesPositionId].CurrentPosition;

                    // Only a bubble holding nobody can catch; the shooter is immune until the
                    // spawn phase ends.
                    if (bubblePlayerAffected[i] < 0)
                        if (bubbles[i].CheckAnimation == false || bubbles[i].CreatingPlayer != playerId)
                        {
                            // A catch is decided here only when there's no network session, the
                            // player is local, or this machine is host and the player is remote.
                            Vector2 playerPosition = position[data[playerId].PositionId].CurrentPosition;

                            // Strict bounds test around the bubble centre. Example: a bubble at
                            // (200, 300) with the 60 half sizes catches a player whose X is in
                            // (140, 260) and Y in (240, 360); a player exactly on an edge isn't
                            // caught.
                            if (playerPosition.X > bubblesPosition.X + bubbles[i].Bounds.Left
                                && playerPosition.X < bubblesPosition.X + bubbles[i].Bounds.Right
                                && playerPosition.Y > bubblesPosition.Y + bubbles[i].Bounds.Top
                                && playerPosition.Y < bubblesPosition.Y + bubbles[i].Bounds.Bottom)
                                if (!settings.NetworkManager.InSession
                                    || settings.PlayerSettings[playerId].PlayerType == PlayerType.Local
                                    || (settings.NetworkManager.Session.IsHost
                                        && settings.PlayerSettings[playerId].PlayerType == PlayerType.Remote))
                                {
                                    // A player already held by another active bubble can't be
                                    // caught a second time.
                                    bool notInBubble = true;

                                    for (int j = 0; j < bubbles.Length; j++)
                                        if (bubbles[j].Active && bubblePlayerAffected[j] == playerId)
                                            notInBubble = false;

                                    if (notInBubble)
                                    {
                                        PlayerAffectedByBubble(data, totalPickUpsData, playerId, pickUpId,
                                                               bubbles[i].EntityId);

                                        // In a session the catch is sent reliably to clients as a
                                        // packet type byte, the player id as a byte, then the
                                        // bubble's entity id.
                                        if (settings.NetworkManager.InSession)
                                        {
                                            settings.NetworkManager.PacketWriter.Write((byte)PacketData.BubbleAffectedPlayer);
                                            settings.NetworkManager.PacketWriter.Write((byte)playerId);
                                            settings.NetworkManager.PacketWriter.Write(bubbles[i].EntityId);
                                            settings.NetworkManager.SendToClients(
                                                SendDataOptions.Reliable);
                                        }
                                    }
                                }
                        }

                    // Every frame a bubble holds this player, they stay fearful and their
                    // direction is pinned to (0, 1).
                    if (bubblePlayerAffected[i] == playerId)
                    {
                        chompyAnimation.SetFear(playerId, true);

                        movement.SetDirection(data[playerId].MovementId, new Vector2(0, 1));
                    }
                }
            }
        }

        public void ModifyMovement(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
        }

        /// <summary>
        /// Stores the pick-up for this player's later use and shows its icon as a floaty graphic
        /// and in scoring.
        /// </summary>
        public void PickedUp(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId)
        {
            data[playerId].StoredPickUp = pickUpId;
            floatyStuff.SpawnFloatyGraphics(data[playerId].FloatyStuffId, icon);
            scoring.PickedUpPickUp(data[playerId].ScoringId, icon);
        }

        /// <summary>
        /// Advances every active bubble once per frame: counts its time down, bounces it off walls,
        /// pops it when time or bounces run out, and otherwise moves it, updates sprite depth and
        /// spawn phase, and keeps any captive and bubble together.
        /// </summary>
        public void Update(PickUpsData[] data, int totalPickUpsData, int pickUpId, float elapsedTime, bool gameFinished)
        {
            for (int i = 0; i < bubbles.Length; i++)
                if (bubbles[i].Active)
                {
                    // A finished game, or a captive whose remaining time for this pick-up has run
                    // out, forces an immediate pop.
                    if (gameFinished ||
                        (bubblePlayerAffected[i] != -1 && data[bubblePlayerAffected[i]].ActivePickupsTimeRemaining[pickUpId] <= 0))
                        bubbles[i].TimeLeft = -1;
                    else
                        bubbles[i].TimeLeft -= elapsedTime;

                    Vector2 acceleration = movement[bubbles[i].MovementId].Acceleration;
                    // hitWalls is read once, so hitting walls on both axes in one frame still adds
                    // only one to the count.
                    int hitWalls = bubbles[i].CustomData;

                    if (collision[bubbles[i].CollisionId].CollidedX)
                    {
                        bubbles[i].CustomData = hitWalls + 1;
                        // Bouncing reverses the acceleration on the axis that hit a wall.
                        acceleration.X = -acceleration.X;
                    }
                    if (collision[bubbles[i].CollisionId].CollidedY)
                    {
                        bubbles[i].CustomData = hitWalls + 1;
                        acceleration.Y = -acceleration.Y;
                    }

                    // Bounce popping applies only to free bubbles; a bubble holding a player pops
                    // only on time.
                    if (bubblePlayerAffected[i] == -1)
                    {
                        // Within the first 0.5 s of flight the count is clamped to 1. Example: two
                        // hits at TimeLeft 4.8 leave it at 1; one more hit at TimeLeft 4.0 makes
                        // it 2 and pops the bubble.
                        if (bubbles[i].TimeLeft > BubbleShootTime - BubbleMinimumShootTime && bubbles[i].CustomData > BouncesBeforePop)
                            bubbles[i].CustomData = BouncesBeforePop;
                        if (bubbles[i].CustomData > BouncesBeforePop) bubbles[i].TimeLeft = -1;
                    }

                    // Popping releases the captive's fear, hides both shown sprites and plays the
                    // burst sound; the slot's captive entry stays in place, but every use of it
                    // also checks Active.
                    if (bubbles[i].TimeLeft <= 0)
                    {
                        if (bubblePlayerAffected[i] != -1) chompyAnimation.SetFear(bubblePlayerAffected[i], false);

                        bubbles[i].Active = false;
                        graphics.SetVisible(bubbles[i].GraphicsId, false);
                        graphics.SetVisible(bubbles[i].GraphicsId3, false);
                        sound.Play(popSound);
                    }
                    else
                    {
                        movement.SetInputAcceleration(bubbles[i].MovementId, acceleration);
                        movement.SetAcceleration(bubbles[i].MovementId, acceleration);

                        int bubblesPositionId = graphics[bubbles[i].GraphicsId].PositionId;

                        // bubblesNewPosition is the movement component's position for this bubble
                        // after elapsedTime, used below for depth and to place the captive.
                        Vector2 bubblesNewPosition = movement.NewPosition(bubbles[i].MovementId,
                                                                          position[bubblesPositionId].CurrentPosition,
                                                                          elapsedTime);

                        float layerOffset = (bubblesNewPosition.Y + 26) * positionOffset + bubblesIndex / 100000f;

                        // During the spawn phase the animation on GraphicsId2 is watched: once
                        // past half its frames it counts as started, and when its frame next falls
                        // back to half or below it has wrapped round, so the spawn sprite is
                        // hidden and GraphicsId3 shown. Example: with 20 frames it starts after
                        // frame 10 and the phase ends when the frame returns to 10 or below.
                        if (bubbles[i].CheckAnimation)
                        {
                            graphics.SetLayerDepth(bubbles[i].GraphicsId, 0.4f - layerOffset);

                            SpriteSheetAnimationData data2 = animation[bubbles[i].GraphicsId2];

                            if (data2.CurrentFrame > animation[bubbles[i].GraphicsId2].NumberOfFrames / 2)
                                bubbles[i].AnimationStarted = true;
                            else if (bubbles[i].AnimationStarted)
                            {
                                bubbles[i].CheckAnimation = false;
                                graphics.SetVisible(bubbles[i].GraphicsId, false);
                                graphics.SetVisible(bubbles[i].GraphicsId3, true);
                                graphics.SetLayerDepth(bubbles[i].GraphicsId3, 0.4f - layerOffset);
                                animation.SetCurrentFrame(bubbles[i].AnimationId, 0);
                            }
                        }
                        else
                            graphics.SetLayerDepth(bubbles[i].GraphicsId3, 0.4f - layerOffset);

                        // Only the machine with authority over the captive (no session, local
                        // player, or host for a remote player) moves them; elsewhere the bubble is
                        // placed on the player's current position instead.
                        if (bubblePlayerAffected[i] != -1)
                            if (!settings.NetworkManager.InSession
                                || settings.PlayerSettings[bubblePlayerAffected[i]].PlayerType == PlayerType.Local
                                || (settings.NetworkManager.Session.IsHost
                                    && settings.PlayerSettings[bubblePlayerAffected[i]].PlayerType == PlayerType.Remote))
                            {
                                int playerPositionId = data[bubblePlayerAffected[i]].PositionId;

                                // Differing previous positions mean the bubble hasn't reached the
                                // captive yet, so it closes in at up to shoot speed per frame;
                                // once within reach the captive is placed on the bubble. Example:
                                // at 1/60 s the step is 800 / 60, about 13.3 pixels, so a 40 pixel
                                // gap closes over about three frames.
                                if (position[playerPositionId].PreviousPosition != position[bubblesPositionId].PreviousPosition)
                                {
                                    Vector2 gap = position[playerPositionId].CurrentPosition - bubblesNewPosition;
                                    float gapLength = gap.Length();
                                    float availableDistance = BubbleShootSpeed * elapsedTime;

                                    if (gapLength > availableDistance)
                                        position.SetPosition(
                                            bubblesPositionId, position[bubblesPositionId].CurrentPosition + gap / gapLength * availableDistance);
                                    else
                                        position.SetPosition(data[bubblePlayerAffected[i]].PositionId, bubblesNewPosition);
                                }
                                else
                                    position.SetPosition(data[bubblePlayerAffected[i]].PositionId, bubblesNewPosition);
                            }
                            else
                                position.SetPosition(bubblesPositionId, position[data[bubblePlayerAffected[i]].PositionId].CurrentPosition);
                    }
                }
        }

        /// <summary>
        /// Marks the first slot whose EntityId equals entityId as holding playerId, slows it to
        /// float speed and gives it 3 s. The search has no upper bound, so the id must belong to
        /// some slot. Each player's remaining time for this pick-up is raised to at least 3 s,
        /// never lowered.
        /// </summary>
        internal void PlayerAffectedByBubble(PickUpsData[] data, int totalPickUpsData, int playerId, int pickUpId,
                                             int entityId)
        {
            int selectedBubble = -1;
            int b = 0;

            while (selectedBubble == -1)
            {
                if (bubbles[b].EntityId == entityId) selectedBubble = b;
                b++;
            }

            bubblePlayerAffected[selectedBubble] = playerId;

            movement.SetDefaultPixelsPerSecond(bubbles[selectedBubble].MovementId, BubbleFloatSpeed);
            bubbles[selectedBubble].TimeLeft = BubbleFloatTime;

            for (int i = 0; i < totalPickUpsData; i++)
                if (data[i].ActivePickupsTimeRemaining[pickUpId] < BubbleFloatTime)
                    data[i].ActivePickupsTimeRemaining[pickUpId] = BubbleFloatTime;
        }

        /// <summary>
        /// True when an active bubble holds playerId; inactive slots are ignored.
        /// </summary>
        internal bool PlayerInBubble(int playerId)
        {
            for (int i = 0; i < bubbles.Length; i++)
                if (bubbles[i].Active && bubblePlayerAffected[i] == playerId)
                    return true;

            return false;
        }
    }
}
