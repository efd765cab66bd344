using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.SpriteSheetAnimation;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.ChompyChompChomp.Settings.Configuration;
using LorlaZa.SandwichFramework;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Resources;
using System.Collections.Generic;
using System.Threading;
namespace LorlaZa.ChompyChompChomp.Screens
{
	/// <summary>
	///   The screen displayed when loading the play instance of the simulation
	/// </summary>
	sealed class ChompyLoadingScreen : LoadingScreen
	{
		readonly SpriteSheetAnimationComponent animation;

		/// <summary>
		///   The graphics component
		/// </summary>
		readonly Graphics2DComponent graphics;

		/// <summary>
		///   The text entity that will display the animated dots
		/// </summary>
		readonly int loadingDots;

		/// <summary>
		///   List containing player has told us they are ready
		/// </summary>
		readonly Dictionary<byte, bool> readyPlayers;

		readonly ScreenTransition sessionEnded;

		bool notReady;
		bool once;



		/// <summary>
		///   The settings the simulation is using
		/// </summary>
		readonly ChompyChompChompSettings settings;

		/// <summary>
		///   The text component
		/// </summary>
		readonly TextComponent text;


		/// <summary>
		///   The current amount of dots to display
		/// </summary>
		int dots;


		float time;
		int multiplayerLoadingScreen;
		int singlePlayerLoadingScreen;

		/// <summary>
		///   Performs initialization for the loading screen
		/// </summary>
		/// <param name="resourcePool">
		///   The resource pool to be used with the screen
		/// </param>
		/// <param name="settings">
		///   The settings to be used with the screen
		/// </param>
		internal ChompyLoadingScreen(ResourcePool resourcePool, ChompyChompChompSettings settings, ScreenTransition sessionEnded)
		{
			this.settings = settings;
			this.sessionEnded = sessionEnded;

			graphics = new Graphics2DComponent(resourcePool);
			text = new TextComponent(resourcePool);
			animation = new SpriteSheetAnimationComponent(graphics);

			Vector2 scale = new Vector2(0.8f);
			Vector2 position = new Vector2(resourcePool.ScreenBounds.Width * 0.78f, (resourcePool.ScreenBounds.Height) * 0.85f);
			SpriteFontData spriteFont = resourcePool.Get<SpriteFontData>("Fonts/White");
			text.Add("Fonts/White", "Loading", position, scale);
			// Positions act as text centres. Adding half of each string's width plus the font
			// spacing puts "..." just right of "Loading".
			Vector2 dotsPosition = new Vector2(position.X + spriteFont.MeasureString("Loading", scale).X / 2 + spriteFont.MeasureString("...", scale).X / 2 + spriteFont.Spacing * scale.X, position.Y);
			loadingDots = text.Add("Fonts/White", "...", dotsPosition, new Vector2(0.8f), true);
			multiplayerLoadingScreen = graphics.Add("Textures/MultiplayerLoadingInstructions", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.4f), 0.4f);
			singlePlayerLoadingScreen = graphics.Add("Textures/SinglePlayerLoadingInstructions", new Vector2(resourcePool.ScreenBounds.Centre.X, resourcePool.ScreenBounds.Height * 0.4f), 0.4f);
			graphics.SetVisible(multiplayerLoadingScreen, false);
			graphics.SetVisible(singlePlayerLoadingScreen, false);

			// create a loading animation
			int animationGraphics = graphics.Add("Textures/LoadingAnimation", new Vector2(resourcePool.ScreenBounds.Width * 0.78f, resourcePool.ScreenBounds.Height * 0.745f), 0.8f);
			animation.Add(animationGraphics, 1f / 15, 236, 114);
			readyPlayers = new Dictionary<byte, bool>(4);
		}

		/// <summary>
		///   Updates the screen after loading
		/// </summary>
		/// <param name="elapsedTime">
		///   The amount of simulation time that has passed
		/// </param>
		/// <returns>
		///   True, if the screen has completed initialization, otherwise false
		/// </returns>
		internal override bool AfterLoadUpdate(float elapsedTime)
		{
			// read the network (this only proceeds if a network session has been created)
			NetworkSessionState sessionState = settings.NetworkManager.InSession ? settings.NetworkManager.Session.SessionState : NetworkSessionState.Ended;
			// With no session the state reads as Ended, so single-player loading finishes at once.
			// Only a session in the Playing state goes on to the ready handshake.
			if (sessionState != NetworkSessionState.Playing)
				return true;
			// Update can close the session. When it does, leave through sessionEnded and report
			// the screen as not finished.
			settings.NetworkManager.Update();
			if (!settings.NetworkManager.InSession)
			{
				sessionEnded.Transition();
				return false;
			}

			// Initialise sets once to true, so each machine sends exactly one Ready packet to the
			// host per visit to this screen. The host sends one to itself as well.
			if (once)
			{
				settings.NetworkManager.PacketWriter.Write((byte)Packets.Ready);
				settings.NetworkManager.SendToHost(SendDataOptions.Reliable);
				once = false;
			}

			if (settings.NetworkManager.Session.IsHost)
			{
				if (notReady)
				{
					// The host's own gamer is local on the host machine, so the cast holds only
					// inside this IsHost branch.
					LocalNetworkGamer localGamer = (LocalNetworkGamer)settings.NetworkManager.Session.Host;

					while (localGamer.IsDataAvailable)
					{
						NetworkGamer sender;
						localGamer.ReceiveData(settings.NetworkManager.PacketReader, out sender);
						byte b = settings.NetworkManager.PacketReader.ReadByte();
						if (b == (byte)Packets.Ready)
						{
							// One Ready packet stands for the whole sending machine, so every
							// gamer on that machine is marked ready.
							foreach (NetworkGamer gamer in sender.Machine.Gamers)
							{
								readyPlayers[gamer.Id] = true;
							}
						}
					}

					bool startGame = true;
					float worstTime = 0;
					foreach (NetworkGamer gamer in settings.NetworkManager.Session.AllGamers)
					{
						// One-way latency is taken as half the round trip. worstTime ends as the
						// largest one-way latency among all gamers.
						float time = (float)gamer.RoundtripTime.TotalMilliseconds / 2;
						if (time > worstTime)
						{
							worstTime = time;
						}

						// Only gamers seeded as false in Initialise can hold back the start. A
						// gamer missing from readyPlayers never blocks it.
						foreach (KeyValuePair<byte, bool> element in readyPlayers)
						{
							if (element.Key == gamer.Id && element.Value == false)
							{
								startGame = false;
							}
						}
					}

					if (startGame)
					{
						PacketWriter packetWriter = settings.NetworkManager.PacketWriter;
						foreach (NetworkGamer gamer in settings.NetworkManager.Session.AllGamers)
						{
							// Each gamer's delay is the worst latency minus its own, so all
							// machines start together. For example, a worst of 80 ms and an own of
							// 20 ms gives a 60 ms wait. A negative result is clamped to 0, and the
							// short cast drops fractions of a millisecond.
							float time = worstTime - (float)gamer.RoundtripTime.TotalMilliseconds / 2;
							if (time < 0f)
								time = 0f;

							packetWriter.Write((byte)Packets.StartTime);
							packetWriter.Write((short)time);
							localGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder, gamer);
						}

						notReady = false;
					}
				}
			}

			// The host also receives its own StartTime here. Any packet whose first byte is not
			// StartTime is dropped.
			foreach (LocalNetworkGamer localGamer in settings.NetworkManager.Session.LocalGamers)
			{
				while (localGamer.IsDataAvailable)
				{
					NetworkGamer sender;
					localGamer.ReceiveData(settings.NetworkManager.PacketReader, out sender);
					byte b = settings.NetworkManager.PacketReader.ReadByte();
					if (b == (byte)Packets.StartTime)
					{
						// This blocks the calling thread for the delay the host sent, so play
						// begins at about the same moment on every machine.
						Thread.Sleep(settings.NetworkManager.PacketReader.ReadInt16());
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		///   Draws the screen
		/// </summary>
		/// <param name="spriteBatch">
		///   The sprite batch to draw with
		/// </param>
		protected override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.GraphicsDevice.Clear(Color.Black);
			spriteBatch.Begin();
			graphics.Draw(spriteBatch);
			text.Draw(spriteBatch);
			spriteBatch.End();
		}

		/// <summary>
		///   Initialises variables for the screen
		/// </summary>
		protected override void Initialise()
		{
			// hide the mouse
			PcInput pcInput = Input as PcInput;
			if (pcInput != null)
				pcInput.MenuMode = false;

			// Every gamer in the session starts as not ready each time the screen is entered. With
			// no session the dictionary stays empty.
			readyPlayers.Clear();
			if (settings.NetworkManager.InSession)
			{
				foreach (NetworkGamer gamer in settings.NetworkManager.Session.AllGamers)
				{
					readyPlayers.Add(gamer.Id, false);
				}
			}

			if (settings.GameConfiguration.GameMode == GameModeSetting.Evade)
			{
				graphics.SetVisible(singlePlayerLoadingScreen, true);
				graphics.SetVisible(multiplayerLoadingScreen, false);
			}
			else
			{
				graphics.SetVisible(multiplayerLoadingScreen, true);
				graphics.SetVisible(singlePlayerLoadingScreen, false);
			}

			once = true;
			notReady = true;
		}

		/// <summary>
		///   Updates the screen
		/// </summary>
		/// <param name="elapsedTime">
		///   The amount of time that has passed
		/// </param>
		protected override void Update(float elapsedTime)
		{
			// animate the loading dots
			time += elapsedTime;
			// One dot is added every 0.5 s and the count wraps 0,1,2,3,0. A long frame advances
			// several steps at once.
			while (time > 0.5f)
			{
				time -= 0.5f;
				dots = (dots + 1) % 4;
			}
			// The text is rebuilt from empty every frame, so dots alone decides how many dots
			// show.
			text.SetText(loadingDots, string.Empty);
			for (int i = 0; i < dots; i++)
			{
				text.Append(loadingDots, ".");
			}
			animation.Update(elapsedTime);

			if (settings.NetworkManager.InSession)
			{
				// The session is pumped here too, so a dropped session is noticed during loading
				// as well.
				settings.NetworkManager.Update();
				if (!settings.NetworkManager.InSession)
				{
					sessionEnded.Transition();
				}
			}
		}
	}
}
