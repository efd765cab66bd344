/*
 * Holds the game's settings as plain fields, which the constructor fills through SetDefaults;
 * SetDefaults can be called again later to reset them all.
 */
using System;
using LorlaZa.ChompyChompChomp.Settings.Configuration;

namespace LorlaZa.ChompyChompChomp.Settings
{
	sealed class GameConfiguration
	{
		internal const int NumberOfPickUps = 9;

		internal DifficultySetting Difficulty;
		internal GameModeSetting GameMode;
		internal MultiplayerGameModeSetting MultiplayerGameMode;
		internal MultiplayerNetworkModeSetting MultiplayerNetworkMode;
		/// <summary>
		/// One flag per pick-up kind, all true by default; the array is readonly, so SetDefaults
		/// refills it in place and any held reference to it sees the reset.
		/// </summary>
		internal readonly bool[] PickUps = new bool[NumberOfPickUps];
		internal PickUpSpeedSetting PickUpSpeed;
		internal int PointsLimit;
		internal bool SeenHelpScreen;
		internal bool SpawnInvincible;
		internal TimeSpan TimeLimit;

		internal GameConfiguration()
		{
			SetDefaults();
		}

		internal void SetDefaults()
		{
			Difficulty = DifficultySetting.Normal;
			GameMode = GameModeSetting.Evade;
			MultiplayerGameMode = MultiplayerGameModeSetting.TimeLimit;
			MultiplayerNetworkMode = MultiplayerNetworkModeSetting.Local;
			for (int i = 0; i < NumberOfPickUps; i++)
				PickUps[i] = true;
			PickUpSpeed = PickUpSpeedSetting.NotFrantic;
			PointsLimit = 100;
			SeenHelpScreen = false;
			SpawnInvincible = true;
			TimeLimit = TimeSpan.FromMinutes(2.0);
		}
	}
}
