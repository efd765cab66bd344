/*
 * Keeps two 20-row high-score tables, one for one-player games and one for two-player games, as
 * parallel arrays with the best score at index 0. Adding a score inserts it with empty names and
 * records its row in NewScoreIndex for the name setters to use. Save and Load handle all rows of
 * both tables in one interleaved format.
 */
using System.IO;

namespace LorlaZa.ChompyChompChomp.Settings
{
	class LeaderBoard
	{
		internal const int NumberOfItems = 20;

		/// <summary>
		/// Row of the last score added to either table, or -1 when that score did not qualify; both
		/// Add methods share it, so read it before the next add.
		/// </summary>
		internal int NewScoreIndex;
		internal readonly int[] OnePlayerScores = new int[NumberOfItems];
		internal readonly string[] OnePlayerNames = new string[NumberOfItems];
		internal readonly int[] TwoPlayerScores = new int[NumberOfItems];
		internal readonly string[] TwoPlayerFirstNames = new string[NumberOfItems];
		internal readonly string[] TwoPlayerSecondNames = new string[NumberOfItems];
		internal LeaderBoard()
		{
			for (int i = 0; i < NumberOfItems; i++)
			{
				OnePlayerScores[i] = 0;
				TwoPlayerScores[i] = 0;
				OnePlayerNames[i] = string.Empty;
				TwoPlayerFirstNames[i] = string.Empty;
				TwoPlayerSecondNames[i] = string.Empty;
			}
		}

		internal void AddOnePlayerScore(int score)
		{
			NewScoreIndex = -1;
			for (int i = 0; i < NumberOfItems; i++)
			{
				// The comparison is strict, so a new score goes below equal ones: adding 300 to
				// 500, 300, 300, 0 lands at index 3, and a score of 0 or less never enters a table
				// of zeros.
				if (score > OnePlayerScores[i])
				{
					// Shifts rows down from the bottom up, which drops the last row.
					for (int j = NumberOfItems - 1; j > i; j--)
					{
						OnePlayerScores[j] = OnePlayerScores[j - 1];
						OnePlayerNames[j] = OnePlayerNames[j - 1];
					}
					OnePlayerScores[i] = score;
					OnePlayerNames[i] = string.Empty;
					NewScoreIndex = i;
					// Ends the outer loop after the first insert.
					i = NumberOfItems;
				}
			}
		}

		internal void AddTwoPlayerScore(int score)
		{
			NewScoreIndex = -1;
			for (int i = 0; i < NumberOfItems; i++)
			{
				if (score > TwoPlayerScores[i])
				{
					for (int j = NumberOfItems - 1; j > i; j--)
					{
						TwoPlayerScores[j] = TwoPlayerScores[j - 1];
						TwoPlayerFirstNames[j] = TwoPlayerFirstNames[j - 1];
						TwoPlayerSecondNames[j] = TwoPlayerSecondNames[j - 1];
					}
					TwoPlayerScores[i] = score;
					TwoPlayerFirstNames[i] = string.Empty;
					TwoPlayerSecondNames[i] = string.Empty;
					NewScoreIndex = i;
					i = NumberOfItems;
				}
			}
		}

		internal void AddOnePlayerName(int index, string name)
		{
			OnePlayerNames[index] = name;
		}

		internal void AddTwoPlayerFirstName(int index, string name)
		{
			TwoPlayerFirstNames[index] = name;
		}

		internal void AddTwoPlayerSecondName(int index, string name)
		{
			TwoPlayerSecondNames[index] = name;
		}

		/// <summary>
		/// Each row writes the one-player score and name, then the two-player score and both names;
		/// Load must read in exactly this order.
		/// </summary>
		internal void Save(BinaryWriter binaryWriter)
		{
			for (int i = 0; i < NumberOfItems; i++)
			{
				binaryWriter.Write(OnePlayerScores[i]);
				binaryWriter.Write(OnePlayerNames[i]);
				binaryWriter.Write(TwoPlayerScores[i]);
				binaryWriter.Write(TwoPlayerFirstNames[i]);
				binaryWriter.Write(TwoPlayerSecondNames[i]);
			}
		}

		internal void Load(BinaryReader binaryReader)
		{
			for (int i = 0; i < NumberOfItems; i++)
			{
				OnePlayerScores[i] = binaryReader.ReadInt32();
				OnePlayerNames[i] = binaryReader.ReadString();
				TwoPlayerScores[i] = binaryReader.ReadInt32();
				TwoPlayerFirstNames[i] = binaryReader.ReadString();
				TwoPlayerSecondNames[i] = binaryReader.ReadString();
			}
		}
	}
}
