using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using LorlaZa.SandwichFramework.Input;
using LorlaZa.SandwichFramework.Input.XBox;
namespace LorlaZa.ChompyChompChomp.Settings
{
	/// <summary>
	///   Represents a player configuration for the game
	/// </summary>
	sealed class PlayerSettings
	{
		/// <summary>
		///   The name for a computer player
		/// </summary>
		internal readonly string ComputerPlayerName;

		/// <summary>
		///   The default name for a human player
		/// </summary>
		internal readonly string HumanPlayerName;
		internal int[] Chomped;

		/// <summary>
		///   The network gamer associated with this player, or null for a local player
		/// </summary>
		internal NetworkGamer NetworkGamer;
		internal int Score;
		internal int Wins;

		/// <summary>
		///   Performs initialization for the player settings
		/// </summary>
		/// <param name="humanPlayerName">
		///   The default name to be used for a human player
		/// </param>
		/// <param name="computerPlayerName">
		///   The name to be used for a computer player
		/// </param>
		internal PlayerSettings(string humanPlayerName, string computerPlayerName)
		{
			HumanPlayerName = humanPlayerName;
			ComputerPlayerName = computerPlayerName;
			Chomped = new int[4];
			// Name is empty rather than null until Initialise runs.
			Name = string.Empty;
		}

		/// <summary>
		///   The player name
		/// </summary>
		internal string Name { get; private set; }

		/// <summary>
		///   The player input device, or null for non-local players
		/// </summary>
		internal InputDevice InputDevice { get; private set; }

		/// <summary>
		/// Set only by Initialise; until then it holds the enum's default value.
		/// </summary>
		internal PlayerType PlayerType { get; private set; }

		/// <summary>
		///   Performs initialization for the player settings using the specified network gamer, or input device
		/// </summary>
		/// <param name="gamer">
		///   The network gamer to initialize a player for
		/// </param>
		/// <param name="inputDevice">
		///   The input device to be the associated with the player, or null for a computer player
		/// </param>
		internal void Initialise(NetworkGamer gamer, InputDevice inputDevice)
		{
			NetworkGamer = gamer;
			InputDevice = inputDevice;
			// An input device takes precedence over a network gamer: with both given, the player
			// is Local and named from the device.
			if (inputDevice != null)
			{
				// if this is an Xbox 360 controller, use the name associated with the related gamer tag
				XBoxGamePad xBoxGamePad = inputDevice as XBoxGamePad;
                // Devices that are not Xbox pads, and pads with no signed-in gamer, fall back to
                // HumanPlayerName.
                SignedInGamer xboxGamer = xBoxGamePad != null ? Gamer.SignedInGamers[xBoxGamePad.PlayerIndex] : null;
				Name = xboxGamer != null ? xboxGamer.Gamertag : HumanPlayerName;
				PlayerType = PlayerType.Local;
			}
			else if (gamer != null)
			{
				// if it is a network gamer, use the gamer tag
				Name = gamer.Gamertag;
				PlayerType = PlayerType.Remote;
			}
			else
			{
				// otherwise it is a computer player
				Name = ComputerPlayerName;
				// Reached only when both gamer and inputDevice are null.
				PlayerType = PlayerType.Computer;
			}
		}
	}
}
