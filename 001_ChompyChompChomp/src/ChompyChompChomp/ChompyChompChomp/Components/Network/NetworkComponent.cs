/*
 * Keeps a networked match in step each frame. It shows a fading notice when a remote player leaves
 * and sends player positions and input accelerations 15 times a second. On the host it also sends
 * scores every quarter second and settles requests to use a stored pick-up. It then reads every
 * packet waiting for each local gamer, routes each one by its leading type byte to the position,
 * pick-up, scoring, chomping or level-change code, and finally slides remote players between the
 * last two positions received. The index of each NetworkData entry is sent as the player index, so
 * every peer must add players in the same order. Initialise must run before Update because it
 * creates the overlay graphic.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Net;
using LorlaZa.ChompyChompChomp.Components.ArtificialIntelligence;
using LorlaZa.ChompyChompChomp.Components.Chomping;
using LorlaZa.ChompyChompChomp.Components.Movement;
using LorlaZa.ChompyChompChomp.Components.PickUps;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Position2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework;

namespace LorlaZa.ChompyChompChomp.Components.Network
{
	internal sealed class NetworkComponent : Component<NetworkData>
	{
		/// <summary>
		/// About 0.0667 seconds; it also sets how long each received position is smoothed.
		/// </summary>
		private const float PositionUpdateInterval = 1.0f/15.0f;
		private const float ScoreUpdateInterval = 0.25f;
		private readonly ArtificialIntelligenceComponent artificialIntelligence;
		private readonly ScreenTransition changeLevel;
		private readonly ChompingComponent chomping;
		private readonly Graphics2DComponent graphics;
		private readonly MovementComponent movement;
		private readonly PickUpsComponent pickUps;
		private readonly Position2DComponent position;
		private readonly Random random;
		private readonly ScoringComponent scoring;
		private readonly ScreenBounds screenBounds;
		private readonly ChompyChompChompSettings settings;
		private readonly TextComponent text;
		private int notificationOverlay;
		private float timeSinceLastPositionSend;
		private float timeSinceLastScoreSend;

		internal NetworkComponent(ChompyChompChompSettings settings, ScreenBounds screenBounds, ScreenTransition changeLevel, Position2DComponent position, Graphics2DComponent graphics, MovementComponent movement, TextComponent text, ArtificialIntelligenceComponent artificialIntelligence, ChompingComponent chomping, PickUpsComponent pickUps, ScoringComponent scoring)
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
			// Only the host draws from this. It sends the value in PickUpActivateStored, so every
			// peer uses the same number.
			random = new Random((int) DateTime.Now.Ticks);
		}

		public override void Initialise()
		{
			base.Initialise();
			timeSinceLastPositionSend = 0f;
			timeSinceLastScoreSend = 0f;

			notificationOverlay = graphics.Add("Textures/NotificationOverlay", new Vector2(screenBounds.Centre.X, screenBounds.Height*0.8f), 0.2f);
			graphics.SetVisible(notificationOverlay, false);
		}

		internal int Add(int positionId, int movementId, int chompingId, int scoringId, LocalNetworkGamer gamer, bool computerControlled)
		{
			// Fifteen spaces stand in for the gamertag until CheckIfPlayersLeft sets the real
			// text.
			int notificationText = text.Add("Fonts/MenuFont", new string(' ', 15) + " has left the game", new Vector2(screenBounds.Centre.X, screenBounds.Height*0.8f), new Vector2(0.4f));
			text.SetVisible(notificationText, false);
			text.SetLayerDepth(notificationText, 0.15f);

			NetworkData networkData = new NetworkData(positionId, movementId, chompingId, scoringId, gamer, computerControlled, notificationText);
			return AddComponentData(networkData);
		}

		internal void Update(float elapsedTime)
		{
			NetworkData[] data = Data;
			int totalPlayers = NumberOfItems;

			// handle player left messages
			CheckIfPlayersLeft();

			// process notifications
			bool makeNotificationInvisible = true;
			// The loop stops at the first player whose notice is still running, so only one notice
			// shows at a time and later players' timers wait until it expires.
			for (int i = 0; makeNotificationInvisible && i < totalPlayers; i++)
			{
				if (data[i].NotificationTime > 0f)
				{
					data[i].NotificationTime -= elapsedTime;
					if (data[i].NotificationTime <= 0)
					{
						data[i].NotificationTime = 0f;
						text.SetVisible(data[i].NotificationText, false);
						graphics.SetVisible(notificationOverlay, false);
					}
					else
					{
						makeNotificationInvisible = false;

						text.SetVisible(data[i].NotificationText, true);
						graphics.SetVisible(notificationOverlay, true);

						// A notice lasts 3 seconds. It fades in while above 2.5 (at 2.8, alpha =
						// 0.2/0.5 = 0.4) and fades out below 0.5 (at 0.25, alpha = 0.5).
						if (data[i].NotificationTime < 0.5f)
						{
							float alpha = data[i].NotificationTime/0.5f;
							graphics.SetAlpha(notificationOverlay, alpha);
							text.SetAlpha(data[i].NotificationText, alpha);
						}
						else if (data[i].NotificationTime > 2.5f)
						{
							float alpha = (3f - data[i].NotificationTime)/0.5f;
							graphics.SetAlpha(notificationOverlay, alpha);
							text.SetAlpha(data[i].NotificationText, alpha);
						}
						else
						{
							graphics.SetAlpha(notificationOverlay, 1f);
							text.SetAlpha(data[i].NotificationText, 1f);
						}
					}
				}
			}

			// this player has potentially moved and changed their acceleration, send updated position and acceleration to all players
			timeSinceLastPositionSend += elapsedTime;
			if (timeSinceLastPositionSend >= PositionUpdateInterval)
			{
				// Subtracting instead of zeroing keeps the leftover time, so sends average 15 per
				// second, but a long frame still sends only once.
				timeSinceLastPositionSend -= PositionUpdateInterval;

				for (byte i = 0; i < totalPlayers; i++)
				{
					// && binds tighter than ||: players with a local gamer are sent, plus
					// computer-controlled players only when this machine hosts.
					if (data[i].Gamer != null || settings.NetworkManager.Session.IsHost && data[i].ComputerControlled)
					{
						settings.NetworkManager.PacketWriter.Write((Byte) MultiplayerMessageType.PlayerPositionInfo);
						// The data index goes out as a byte. Packet layout: type, index, smoothing
						// flag, position as packed half-precision UInt32, acceleration as packed
						// UInt32. The receive branch reads in this same order.
						settings.NetworkManager.PacketWriter.Write(i);
						settings.NetworkManager.PacketWriter.Write(position[data[i].PositionId].SmoothingFlag);
						settings.NetworkManager.PacketWriter.Write(new HalfVector2(position[data[i].PositionId].CurrentPosition).PackedValue);
						settings.NetworkManager.PacketWriter.Write(new HalfVector2(movement[data[i].MovementId].InputAcceleration).PackedValue);
						// One send per player, not one packet for all players.
						settings.NetworkManager.SendToClients(SendDataOptions.InOrder);
					}
				}
			}

			// Only if this is the host player.
			if (settings.NetworkManager.Session.IsHost)
			{
				timeSinceLastScoreSend += elapsedTime;
				if (timeSinceLastScoreSend >= ScoreUpdateInterval)
				{
					timeSinceLastScoreSend -= ScoreUpdateInterval;
					settings.NetworkManager.PacketWriter.Write((Byte) MultiplayerMessageType.ScoreInfo);
					// Layout per player: scoring id byte, score cast to Int16, multiplier byte.
					// Clients read exactly totalPlayers entries, so both sides must have the same
					// player count.
					for (int i = 0; i < totalPlayers; i++)
					{
						settings.NetworkManager.PacketWriter.Write((Byte) data[i].ScoringId);
						settings.NetworkManager.PacketWriter.Write((Int16) scoring[data[i].ScoringId].Score);
						settings.NetworkManager.PacketWriter.Write((Byte) scoring[data[i].ScoringId].ScoreMultiplierIndex);
					}
					settings.NetworkManager.SendToClients(SendDataOptions.InOrder);
				}
			}

			// deal with any received events
			foreach (LocalNetworkGamer gamer in settings.NetworkManager.Session.LocalGamers)
			{
				// Drains every pending packet before moving on.
				while (gamer.IsDataAvailable)
				{
					NetworkGamer sender;
					gamer.ReceiveData(settings.NetworkManager.PacketReader, out sender);

					byte messageType = settings.NetworkManager.PacketReader.ReadByte();

					if (messageType == (byte) MultiplayerMessageType.PlayerPositionInfo)
					{
						HalfVector2 packedPosition = new HalfVector2();

						// player index and smoothing flag
						byte playerIndex = settings.NetworkManager.PacketReader.ReadByte();
						bool smoothingFlag = settings.NetworkManager.PacketReader.ReadBoolean();

						// check that the sender is controlling the player - if not then ignore the message
						// It's not a big deal to check this as it'll be overwritten soon by the client that should be controlling the player.
						if (position[data[playerIndex].PositionId].SmoothingFlag == smoothingFlag)
						{
							// position of the player
							packedPosition.PackedValue = settings.NetworkManager.PacketReader.ReadUInt32();
							Vector2 chompyPosition = packedPosition.ToVector2();
							// The old point is where the player is shown now and the new one is
							// the received position. The loop at the end moves from one to the
							// other.
							position.SetSmoothingOldPosition(data[playerIndex].PositionId, position[data[playerIndex].PositionId].CurrentPosition);
							position.SetSmoothingNewPosition(data[playerIndex].PositionId, chompyPosition);
							// Restarts the smoothing countdown at one full send interval.
							data[playerIndex].CurrentSmoothing = PositionUpdateInterval;

							// Acceleration of the player
							packedPosition.PackedValue = settings.NetworkManager.PacketReader.ReadUInt32();
							// The received acceleration lets local movement carry on in the
							// sender's direction between packets.
							movement.SetInputAcceleration(data[playerIndex].MovementId, packedPosition.ToVector2());
						}
					}
					else if (messageType == (byte) MultiplayerMessageType.PickUpSpawnedInfo)
					{
						byte pickUpType = settings.NetworkManager.PacketReader.ReadByte();
						short spawnX = settings.NetworkManager.PacketReader.ReadInt16();
						short spawnY = settings.NetworkManager.PacketReader.ReadInt16();

						pickUps.SpawnPickUp(pickUpType, spawnX, spawnY);
					}
					else if (messageType == (byte) MultiplayerMessageType.PickUpPickedUpInfo)
					{
						byte playerId = settings.NetworkManager.PacketReader.ReadByte();
						int pickUpId = settings.NetworkManager.PacketReader.ReadInt32();

						pickUps.PickUpPickUp(playerId, pickUpId);
					}
					else if (messageType == (byte) MultiplayerMessageType.ScoreInfo)
					{
						short score;
						byte scoreMultiplierIndex;

						for (int i = 0; i < totalPlayers; i++)
						{
							byte scoringId = settings.NetworkManager.PacketReader.ReadByte();
							score = settings.NetworkManager.PacketReader.ReadInt16();
							scoreMultiplierIndex = settings.NetworkManager.PacketReader.ReadByte();

							scoring.UpdateScore(scoringId, score, scoreMultiplierIndex);
						}
					}
					else if (messageType == (byte) MultiplayerMessageType.ChompyChomped)
					{
						byte attackerId = settings.NetworkManager.PacketReader.ReadByte();
						byte defenderId = settings.NetworkManager.PacketReader.ReadByte();
						short score = settings.NetworkManager.PacketReader.ReadInt16();

						chomping.Chomped(attackerId, defenderId, score);
					}
					else if (messageType == (byte) MultiplayerMessageType.ChangeLevel)
					{
						// This message has no payload.
						changeLevel.Transition();
					}
					else if (messageType == (byte) MultiplayerMessageType.PickUpActivateStored)
					{
						// The host supplies the random number and activation data, so each peer
						// applies the same activation.
						HalfVector2 packedPosition = new HalfVector2();

						byte playerId = settings.NetworkManager.PacketReader.ReadByte();
						byte storedPickUpId = settings.NetworkManager.PacketReader.ReadByte();
						packedPosition.PackedValue = settings.NetworkManager.PacketReader.ReadUInt32();
						Vector2 currentPosition = packedPosition.ToVector2();
						float randomNumber = settings.NetworkManager.PacketReader.ReadSingle();
						int activationData = settings.NetworkManager.PacketReader.ReadInt32();

						pickUps.ActivateStoredPickUp(playerId, storedPickUpId, currentPosition, randomNumber, activationData);
					}

					// only processed on the host
					if (settings.NetworkManager.Session.IsHost)
					{
						if (messageType == (byte) MultiplayerMessageType.PickUpActivateStoredRequest)
						{
							byte playerId = settings.NetworkManager.PacketReader.ReadByte();
							// The client's packed position is kept as a raw UInt32 and passed on
							// unchanged.
							uint clientCurrentPosition = settings.NetworkManager.PacketReader.ReadUInt32();

							// A negative StoredPickUp means nothing is stored, and the request is
							// dropped.
							if (pickUps[playerId].StoredPickUp >= 0)
							{
								int activationData = pickUps.ActivationData(playerId);
								float randomNumber = (float) random.NextDouble();

								settings.NetworkManager.PacketWriter.Write((Byte) MultiplayerMessageType.PickUpActivateStored);
								settings.NetworkManager.PacketWriter.Write(playerId);
								settings.NetworkManager.PacketWriter.Write((Byte) pickUps[(playerId)].StoredPickUp);
								settings.NetworkManager.PacketWriter.Write(clientCurrentPosition);
								settings.NetworkManager.PacketWriter.Write(randomNumber);
								settings.NetworkManager.PacketWriter.Write(activationData);
								// Sent Reliable, unlike the InOrder position and score packets.
								settings.NetworkManager.SendToClients(SendDataOptions.Reliable);

								HalfVector2 packedPosition = new HalfVector2();
								packedPosition.PackedValue = clientCurrentPosition;
								Vector2 currentPosition = packedPosition.ToVector2();
								// The host applies the activation itself with the same values it
								// sent.
								pickUps.ActivateStoredPickUp(playerId, pickUps[(playerId)].StoredPickUp, currentPosition, randomNumber, activationData);
							}
						}
					}
				}
			}

			// just smooth player positions for the remainder of the frame
			for (int i = 0; i < totalPlayers; i++)
			{
				// Smooths only players with no local gamer. The host leaves its computer players
				// out because it simulates them; clients smooth those too.
				if (data[i].Gamer == null)
				{
					if (!settings.NetworkManager.Session.IsHost || !data[i].ComputerControlled)
					{
						data[i].CurrentSmoothing -= elapsedTime;
						if (data[i].CurrentSmoothing < 0f)
						{
							data[i].CurrentSmoothing = 0f;
						}

						if (data[i].CurrentSmoothing > 0f)
						{
							Vector2 newPosition;
							// Note the argument order: an amount of 1 gives the old position and 0
							// the new one. Halfway through the 0.0667 s window the amount is 0.5,
							// giving the midpoint.
							newPosition = Vector2.Lerp(position[data[i].PositionId].SmoothingNewPosition, position[data[i].PositionId].SmoothingOldPosition, data[i].CurrentSmoothing/PositionUpdateInterval);
							position.SetPosition(data[i].PositionId, newPosition);
						}
						else
						{
							// When the countdown runs out, the player snaps to the latest received
							// position.
							position.SetPosition(data[i].PositionId, position[data[i].PositionId].SmoothingNewPosition);
						}
					}
				}
			}
		}

		/// <summary>
		/// Assumes PlayerSettings index i matches the NetworkData index i. A remote gamer who left
		/// is handed to the AI and a 3-second notice with their gamertag starts. Their settings are
		/// then reinitialised with nulls.
		/// </summary>
		private void CheckIfPlayersLeft()
		{
			for (int i = 0; i < settings.PlayerSettings.Length; i++)
			{
				PlayerSettings playerSetting = settings.PlayerSettings[i];
				if (playerSetting.NetworkGamer != null && !playerSetting.NetworkGamer.IsLocal && playerSetting.NetworkGamer.HasLeftSession)
				{
					Data[i].ComputerControlled = true;
					artificialIntelligence.Activate(playerSetting.NetworkGamer.Id);
					Data[i].NotificationTime = 3f;
					text.SetText(Data[i].NotificationText, playerSetting.NetworkGamer.Gamertag);
					text.Append(Data[i].NotificationText, " has left the game");

					playerSetting.Initialise(null, null);
				}
			}
		}
	}
}
