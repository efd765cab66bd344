/*
 * Keeps multiplayer state in step between peers, once per frame. Update first checks for remote
 * players who left, then fades a "has left the game" notice in and out. It sends position packets
 * for locally controlled players and host-driven AI at about 15 Hz, and on the host it broadcasts
 * all scores every quarter second. It then drains incoming packets and hands each one to the
 * matching component; the host also turns stored-pickup requests into broadcast activations.
 * Finally it interpolates remote players' positions. Every loop uses the Data index as the player
 * number, and Initialise must run before Update because it creates the shared overlay sprite.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.OldComponents.ArtificialIntelligence;
using LorlaZa.ChompyChompChomp.OldComponents.Chomping;
using LorlaZa.ChompyChompChomp.OldComponents.Movement;
using LorlaZa.ChompyChompChomp.OldComponents.PickUps;
using LorlaZa.ChompyChompChomp.OldComponents.Scoring;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.OldComponents.Network
{
    internal sealed class NetworkComponent : Component<NetworkData>
    {
        /// <summary>
        /// One fifteenth of a second, about 0.0667 s. Besides pacing position sends, receivers use
        /// this same length as the window over which a new remote position is blended in.
        /// </summary>
        private const float PositionUpdateInterval = 1.0f/15;
        /// <summary>
        /// The host sends one score packet every 0.25 s, which is four times a second.
        /// </summary>
        private const float ScoreUpdateInterval = 0.25f;
        private readonly ArtificialIntelligenceComponent artificialIntelligence;
        private readonly ScreenTransition changeLevel;
        private readonly ChompingComponent chomping;
        private readonly Graphics2DComponent graphics;
        private readonly MovementComponent movement;
        private readonly PickUpsComponent pickUps;
        private readonly Position2DComponent position;
        /// <summary>
        /// Only the host draws from this generator. It sends the drawn value to clients, so every
        /// peer activates a pickup with the same number.
        /// </summary>
        private readonly Random random;
        private readonly ScoringComponent scoring;
        private readonly ScreenBounds screenBounds;
        private readonly ChompyChompChompSettings settings;
        private readonly TextComponent text;
        /// <summary>
        /// Handle of the one overlay sprite, shared by all notifications; only one notification is
        /// shown at a time.
        /// </summary>
        private int notificationOverlay;
        /// <summary>
        /// Gives each host-approved pickup activation an instance id, which is sent to clients with
        /// it.
        /// </summary>
        private short pickUpId;
        /// <summary>
        /// Carries leftover time between frames so that send intervals average out to the constant.
        /// </summary>
        private float timeSinceLastPositionSend;
        private float timeSinceLastScoreSend;
        
        internal NetworkComponent(ChompyChompChompSettings settings, ScreenBounds screenBounds, ScreenTransition changeLevel,
                                  Position2DComponent position, Graphics2DComponent graphics, MovementComponent movement,
                                  TextComponent text, ArtificialIntelligenceComponent artificialIntelligence,
                                  ChompingComponent chomping, PickUpsComponent pickUps, ScoringComponent scoring)
        {
            this.settings = settings;
            this.screenBounds = screenBounds;
            this.changeLevel = changeLevel;
            this.position = position;
            this.graphics = graphics;
            this.movement = movement;
            this.text = text;
            this.artificialIntelligence = artificialIntelligence;
            this.chomping = chomping;
            this.pickUps = pickUps;
            this.scoring = scoring;
            random = new Random((int) DateTime.Now.Ticks);
        }

        internal override void Initialise()
        {
            base.Initialise();

            // The counters are reset here so each new session starts from zero rather than from
            // the values of a previous run.
            pickUpId = 0;
            timeSinceLastPositionSend = 0;
            timeSinceLastScoreSend = 0;
            // The overlay sits at 80% of screen height, the same spot where Add places each
            // notification text. It stays hidden until a notification is running.
            notificationOverlay = graphics.Add("Textures/NotificationOverlay",
                                               new Vector2(screenBounds.Centre.X, screenBounds.Height*0.8f), 0.2f);

            graphics.SetVisible(notificationOverlay, false);
        }

        internal int Add(int positionId, int movementId, int chompingId, int scoringId, LocalNetworkGamer gamer,
                         bool computerControlled)
        {
            // The text starts as fifteen spaces followed by the message. CheckIfPlayersLeft later
            // replaces it with the gamertag and appends the message again.
            int notificationText = text.Add("Fonts/MenuFont", new string(' ', 15) + " has left the game",
                                            new Vector2(screenBounds.Centre.X, screenBounds.Height*0.8f),
                                            new Vector2(0.4f));

            text.SetVisible(notificationText, false);
            text.SetLayerDepth(notificationText, 0.15f);

            // The returned index is used everywhere as the player number: as packet player numbers
            // and as the PlayerSettings index in CheckIfPlayersLeft. Players must therefore be
            // added in player order.
            return AddComponentData(new NetworkData(positionId, movementId, chompingId, scoringId, gamer, computerControlled,
                                                    notificationText));
        }

        internal void Update(float elapsedTime)
        {
            NetworkData[] data = Data;
            int numberOfItems = NumberOfItems;

            // This runs before the notification loop, so a player who has just left gets
            // NotificationTime 3 and becomes visible in this same frame.
            CheckIfPlayersLeft();

            bool noneShown = true;
            int dataIndex;

            // The loop stops at the first notification still showing. Later notifications keep
            // their time, unchanged, until that one expires, so leave notices play one after
            // another rather than overlapping.
            for (dataIndex = 0; noneShown && dataIndex < numberOfItems; dataIndex++)
            {
                if (data[dataIndex].NotificationTime > 0)
                {
                    data[dataIndex].NotificationTime -= elapsedTime;

                    // When a notification expires, noneShown stays true. The loop then moves on,
                    // and the next pending notification can start in the same frame.
                    if (data[dataIndex].NotificationTime <= 0)
                    {
                        data[dataIndex].NotificationTime = 0;
                        text.SetVisible(data[dataIndex].NotificationText, false);
                        graphics.SetVisible(notificationOverlay, false);
                    }
                    else
                    {
                        noneShown = false;
                        text.SetVisible(data[dataIndex].NotificationText, true);
                        graphics.SetVisible(notificationOverlay, true);

                        // NotificationTime counts down from 3, which gives three phases. Above 2.5
                        // it fades in: at 2.8 the alpha is (3 − 2.8) / 0.5 = 0.4. Below 0.5 it
                        // fades out: at 0.2 the alpha is 0.2 / 0.5 = 0.4. In between it is fully
                        // opaque.
                        if (data[dataIndex].NotificationTime < 0.5f)
                        {
                            float alpha = data[dataIndex].NotificationTime/0.5f;
                            graphics.SetAlpha(notificationOverlay, alpha);
                            text.SetAlpha(data[dataIndex].NotificationText, alpha);
                        }
                        else if (data[dataIndex].NotificationTime > 2.5f)
                        {
                            float alpha = (3 - data[dataIndex].NotificationTime)/0.5f;
                            graphics.SetAlpha(notificationOverlay, alpha);
                            text.SetAlpha(data[dataIndex].NotificationText, alpha);
                        }
                        else
                        {
                            graphics.SetAlpha(notificationOverlay, 1);
                            text.SetAlpha(data[dataIndex].NotificationText, 1);
                        }
                    }
                }
            }

            timeSinceLastPositionSend += elapsedTime;

            if (timeSinceLastPositionSend >= PositionUpdateInterval)
            {
                // Subtracting the interval, rather than zeroing the timer, keeps the remainder.
                // For example, 0.07 s accumulated leaves about 0.0033 s towards the next send.
                timeSinceLastPositionSend -= PositionUpdateInterval;

                for (byte playerNumber = 0; playerNumber < numberOfItems; playerNumber++)
                {
                    // Only send from our game if we are local. Send from host if we are controlled by an AI.
                    if (data[playerNumber].Gamer != null || (settings.NetworkManager.Session.IsHost && data[playerNumber].ComputerControlled))
                    {
                        // Packet layout: type byte, player number byte, smoothing flag, packed
                        // position as a uint, packed input acceleration as a uint. The
                        // UpdatePosition reader below reads the fields in exactly this order.
                        // HalfVector2 stores each component as a 16-bit float, so precision is
                        // reduced on the wire.
                        settings.NetworkManager.PacketWriter.Write((byte) NetworkPacketType.UpdatePosition);
                        settings.NetworkManager.PacketWriter.Write(playerNumber);
                        settings.NetworkManager.PacketWriter.Write(position[data[playerNumber].PositionId].SmoothingFlag);
                        settings.NetworkManager.PacketWriter.Write(
                            new HalfVector2(position[data[playerNumber].PositionId].CurrentPosition).PackedValue);
                        settings.NetworkManager.PacketWriter.Write(
                            new HalfVector2(movement[data[playerNumber].MovementId].InputAcceleration).PackedValue);
                        // Each qualifying player's position goes out as its own packet, sent
                        // InOrder.
                        settings.NetworkManager.SendToClients(SendDataOptions.InOrder);
                    }
                }
            }

            // Only the host sends scores, so every peer shows the host's values.
            if (settings.NetworkManager.Session.IsHost)
            {
                timeSinceLastScoreSend += elapsedTime;

                if (timeSinceLastScoreSend >= ScoreUpdateInterval)
                {
                    timeSinceLastScoreSend -= ScoreUpdateInterval;
                    // Layout: one type byte, then one triple per player of ScoringId byte, score
                    // as a 16-bit value, and multiplier index byte. The receiver has no count
                    // field; it reads triples until the reader is exhausted.
                    settings.NetworkManager.PacketWriter.Write((byte) NetworkPacketType.UpdateScore);

                    for (dataIndex = 0; dataIndex < numberOfItems; dataIndex++)
                    {
                        settings.NetworkManager.PacketWriter.Write((byte) data[dataIndex].ScoringId);
                        settings.NetworkManager.PacketWriter.Write((short) scoring[data[dataIndex].ScoringId].Score);
                        settings.NetworkManager.PacketWriter.Write((byte) scoring[data[dataIndex].ScoringId].ScoreMultiplierIndex);
                    }

                    settings.NetworkManager.SendToClients(SendDataOptions.InOrder);
                }
            }

            foreach (LocalNetworkGamer localNetworkGamer in settings.NetworkManager.Session.LocalGamers)
            {
                // All pending data for each local gamer is drained in this frame, so no packets
                // wait over to the next frame.
                while (localNetworkGamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    localNetworkGamer.ReceiveData(settings.NetworkManager.PacketReader, out sender);
                    // The leading type byte selects the branch. Each branch must read the same
                    // field widths, in the same order, that the sender wrote.
                    var packetType = (NetworkPacketType) settings.NetworkManager.PacketReader.ReadByte();

                    if (packetType == NetworkPacketType.UpdatePosition)
                    {
                        HalfVector2 position = new HalfVector2();
                        var playerNumber = settings.NetworkManager.PacketReader.ReadByte();
                        var smoothingFlag = settings.NetworkManager.PacketReader.ReadBoolean();

                        // If the incoming smoothing flag differs from the local one, the rest of
                        // the packet is ignored and the position is left unchanged.
                        if (this.position[data[playerNumber].PositionId].SmoothingFlag == smoothingFlag)
                        {
                            position.PackedValue = settings.NetworkManager.PacketReader.ReadUInt32();
                            Vector2 currentPosition = position.ToVector2();
                            // The old point is where the player currently is on screen, and the
                            // new point is the received position. Setting CurrentSmoothing to one
                            // full interval makes the loop at the end of Update blend from old to
                            // new over the next 1/15 s.
                            this.position.SetSmoothingOldPosition(data[playerNumber].PositionId,
                                                                  this.position[data[playerNumber].PositionId].
                                                                      CurrentPosition);
                            this.position.SetSmoothingNewPosition(data[playerNumber].PositionId, currentPosition);
                            data[playerNumber].CurrentSmoothing = PositionUpdateInterval;
                            // The same HalfVector2 is reused to unpack the second packed field,
                            // the input acceleration.
                            position.PackedValue = settings.NetworkManager.PacketReader.ReadUInt32();
                            movement.SetInputAcceleration(data[playerNumber].MovementId, position.ToVector2());
                        }
                    }
                    else if (packetType == NetworkPacketType.SpawnPickUp)
                    {
                        var pickUpType = settings.NetworkManager.PacketReader.ReadByte();
                        var coordinateIndex = settings.NetworkManager.PacketReader.ReadInt16();
                        var pickUpInstanceId = settings.NetworkManager.PacketReader.ReadInt16();
                        pickUps.SpawnPickUp(pickUpType, coordinateIndex, pickUpInstanceId);
                    }
                    else if (packetType == NetworkPacketType.PickUpItem)
                    {
                        var playerId = settings.NetworkManager.PacketReader.ReadByte();
                        var pickUpInstanceId = settings.NetworkManager.PacketReader.ReadInt32();
                        pickUps.PickUpPickUp(playerId, pickUpInstanceId);
                    }
                    else if (packetType == NetworkPacketType.UpdateScore)
                    {
                        // A score packet holds one triple per player with no count, so the loop
                        // runs until the reader's position reaches its length.
                        while (settings.NetworkManager.PacketReader.Position < settings.NetworkManager.PacketReader.Length)
                        {
                            var scoreId = settings.NetworkManager.PacketReader.ReadByte();
                            short score = settings.NetworkManager.PacketReader.ReadInt16();
                            byte scoreMultiplierIndex = settings.NetworkManager.PacketReader.ReadByte();
                            scoring.UpdateScore(scoreId, score, scoreMultiplierIndex);
                        }
                    }
                    else if (packetType == NetworkPacketType.Chomped)
                    {
                        var chompingId = settings.NetworkManager.PacketReader.ReadByte();
                        var targetId = settings.NetworkManager.PacketReader.ReadByte();
                        short spawnPointIndex = settings.NetworkManager.PacketReader.ReadInt16();
                        chomping.Chomped(chompingId, targetId, spawnPointIndex);
                    }
                    else if (packetType == NetworkPacketType.ChangeLevel)
                    {
                        changeLevel.Transition();
                    }
                    else if (packetType == NetworkPacketType.DelayedActivatePickUp)
                    {
                        // These fields are read in the order the host writes them in the
                        // ActivateStoredPickUp handler below.
                        var playerId = settings.NetworkManager.PacketReader.ReadByte();
                        short entityId = settings.NetworkManager.PacketReader.ReadInt16();
                        var storedPickUp = settings.NetworkManager.PacketReader.ReadByte();
                        HalfVector2 position = new HalfVector2();
                        position.PackedValue = settings.NetworkManager.PacketReader.ReadUInt32();
                        Vector2 currentPosition = position.ToVector2();
                        float randomNumber = settings.NetworkManager.PacketReader.ReadSingle();
                        uint activationData = settings.NetworkManager.PacketReader.ReadUInt32();
                        pickUps.ActivateStoredPickUp(playerId, entityId, storedPickUp, currentPosition,
                                                     randomNumber, activationData);
                    }
                    else if (packetType == NetworkPacketType.RemoveInBubble)
                    {
                        var playerId = settings.NetworkManager.PacketReader.ReadByte();
                        var entityId = settings.NetworkManager.PacketReader.ReadInt16();
                        pickUps.InBubble(playerId, entityId);
                    }

                    // This check stands apart from the chain above and applies only on the host.
                    // Clients send this request type and the host decides whether it goes ahead.
                    if (settings.NetworkManager.Session.IsHost && packetType == NetworkPacketType.ActivateStoredPickUp)
                    {
                        var playerNumber = settings.NetworkManager.PacketReader.ReadByte();
                        var packedPosition = settings.NetworkManager.PacketReader.ReadUInt32();

                        // A negative StoredPickUp is taken to mean there is nothing to activate,
                        // and then the request is dropped.
                        if (pickUps[playerNumber].StoredPickUp >= 0)
                        {
                            var activationData = pickUps.ActivationData(playerNumber);
                            // The random number and the activation data are fixed once, here on
                            // the host, and sent to everyone so all peers apply the same outcome.
                            var randomNumber = (float) random.NextDouble();
                            // Post-increment, so the first activation gets id 0.
                            var thisPickUpId = pickUpId++;
                            settings.NetworkManager.PacketWriter.Write((byte) NetworkPacketType.DelayedActivatePickUp);
                            settings.NetworkManager.PacketWriter.Write(playerNumber);
                            settings.NetworkManager.PacketWriter.Write(thisPickUpId);
                            settings.NetworkManager.PacketWriter.Write((byte) pickUps[playerNumber].StoredPickUp);
                            settings.NetworkManager.PacketWriter.Write(packedPosition);
                            settings.NetworkManager.PacketWriter.Write(randomNumber);
                            settings.NetworkManager.PacketWriter.Write(activationData);
                            // This packet goes Reliable, unlike the InOrder position and score
                            // packets.
                            settings.NetworkManager.SendToClients(SendDataOptions.Reliable);

                            HalfVector2 position = new HalfVector2();
                            position.PackedValue = packedPosition;
                            Vector2 currentPosition = position.ToVector2();
                            // The host applies the same values directly, because this code does
                            // not process its own broadcast through the receive loop.
                            pickUps.ActivateStoredPickUp(playerNumber, thisPickUpId, pickUps[playerNumber].StoredPickUp,
                                                         currentPosition, randomNumber, activationData);
                        }
                    }
                }
            }

            // Smoothing applies only to players driven from elsewhere: those with no local gamer,
            // and not AI players that this host runs itself.
            for (dataIndex = 0; dataIndex < numberOfItems; dataIndex++)
            {
                if (data[dataIndex].Gamer == null)
                {
                    if (!settings.NetworkManager.Session.IsHost || !data[dataIndex].ComputerControlled)
                    {
                        // The countdown is clamped at zero, so a long frame cannot push it
                        // negative.
                        data[dataIndex].CurrentSmoothing -= elapsedTime;

                        if (data[dataIndex].CurrentSmoothing < 0)
                        {
                            data[dataIndex].CurrentSmoothing = 0;
                        }

                        if (data[dataIndex].CurrentSmoothing > 0)
                        {
                            // The blend amount runs from 1 down to 0 as time passes. Because Lerp
                            // goes from the new point towards the old one, it starts at the old
                            // position and ends at the new. With 0.0333 s left, the amount is 0.5,
                            // which gives the midpoint.
                            Vector2 position = Vector2.Lerp(this.position[data[dataIndex].PositionId].SmoothingNewPosition,
                                                            this.position[data[dataIndex].PositionId].SmoothingOldPosition,
                                                            data[dataIndex].CurrentSmoothing/PositionUpdateInterval);
                            this.position.SetPosition(data[dataIndex].PositionId, position);
                        }
                        else
                        {
                            // Once the window has passed, the player is held exactly at the last
                            // received position.
                            this.position.SetPosition(data[dataIndex].PositionId,
                                                      this.position[data[dataIndex].PositionId].SmoothingNewPosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns any remote player who has left into an AI player and queues the notification
        /// naming them. Data is indexed with the PlayerSettings index, so both must list players in
        /// the same order.
        /// </summary>
        private void CheckIfPlayersLeft()
        {
            for (var playerId = 0; playerId < settings.PlayerSettings.Length; playerId++)
            {
                PlayerSettings playerSetting = settings.PlayerSettings[playerId];

                if (playerSetting.NetworkGamer != null && !playerSetting.NetworkGamer.IsLocal &&
                    playerSetting.NetworkGamer.HasLeftSession)
                {
                    Data[playerId].ComputerControlled = true;
                    // The AI is activated by the gamer's Id, not by playerId.
                    artificialIntelligence.Activate(playerSetting.NetworkGamer.Id);
                    // Three seconds matches the 2.5 and 0.5 thresholds used for fading in Update.
                    Data[playerId].NotificationTime = 3;
                    text.SetText(Data[playerId].NotificationText, playerSetting.NetworkGamer.Gamertag);
                    text.Append(Data[playerId].NotificationText, " has left the game");
                    // Initialise is called only after the gamertag has been copied into the text,
                    // because that step still needs the gamer.
                    playerSetting.Initialise(null, null);
                }
            }
        }
    }
}
