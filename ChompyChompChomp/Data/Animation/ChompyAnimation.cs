/*
 * Builds, once per process, a table from string keys to AnimationResource values, each holding a
 * texture path, a frame width and height, a per-frame timing value and a rectangle marking the
 * region of the texture that the animation uses. The static constructor fills the shared
 * Animations dictionary before the class is first touched. Three nested loops generate the
 * orientation-dependent player, Blobbidy and QueenBlobbidy entries from the parallel tables
 * declared above the constructor. A long run of single Add calls then registers fixed-size sheets
 * for effects, pickups, spotlights and the Start/End sets. Callers look entries up by the exact
 * key strings built here, so their spelling, including orientation folders such as "22_5", is part
 * of the contract. In each loop, every table is read at the same index as its name array, so those
 * arrays must stay in step.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace LorlaZa.ChompyChompChomp.Data.Animation
{
	/// <summary>
	/// Has no instance state. All data lives in static readonly fields, which are set by field
	/// initializers and then completed by the static constructor. With no access modifier, this
	/// top-level class is internal to its assembly.
	/// </summary>
	static class ChompyAnimation
	{
		/// <summary>
		/// Sixteen directions, 22.5 degrees apart, so the loops produce folder names from "0" to
		/// "337_5". Each animation block in FrameSizes must hold at least this many entries, or the
		/// player pass throws IndexOutOfRangeException inside the static constructor.
		/// </summary>
		private const int NumberOfOrientations = 16;

		#region Animation data

		/// <summary>
		/// The registry that the static constructor fills. Player keys look like
		/// "Animations/Players/StandardRun/45/Orange". Readonly fixes only the reference, so any
		/// code in the assembly can still change the contents. Add throws ArgumentException on a
		/// repeated key, and because that would happen inside the static constructor, every key
		/// registered below must be unique.
		/// </summary>
		internal static readonly Dictionary<string, AnimationResource> Animations = new Dictionary<string, AnimationResource>();

		/// <summary>
		/// Each element of the array is the number of frames of animation for each animation.
		/// </summary>
		private static readonly int[][] AnimationDimensions = new[]
                                                      	{
                                                      		new[] {6, 1}, //StandardIdle
                                                      		new[] {12, 1}, //StandardRun
                                                      		new[] {12, 1},//ChompRun
                                                      		new[] {6, 1},//FearIdle
                                                      		new[] {12, 1},//FearRun
                                                      		new[] {5, 1},//BigChomp
                                                      	};

		/// <summary>
		/// Drives the player pass. Position i selects row i of AnimationDimensions, FrameRates and
		/// FrameSizes, and the text becomes a folder in both the texture path and the key. Each
		/// AnimationDimensions row is {columns, rows}: the first value multiplies the frame width
		/// and the second the frame height, so {12, 1} with 122-pixel frames gives a 1464-pixel
		/// strip. Reordering or extending this array without the same change to those three tables
		/// pairs wrong sizes or throws.
		/// </summary>
		private static readonly string[] AnimationTypeNames = new []
		                                                      	{
		                                                      		"StandardIdle",
		                                                      		"StandardRun",
		                                                      		"ChompRun",
		                                                      		"FearIdle",
		                                                      		"FearRun",
		                                                      		"BigChomp",
		                                                      	}; 

		/// <summary>
		/// Read by position through BlobbidyAnimationTypeNames in the Blobbidy pass, so row i pairs
		/// with name i and with BlobbidyFrameRates[i]. Frames there are always 72 by 72, so {12, 1}
		/// gives an 864 by 72 region.
		/// </summary>
		private static readonly int[][] BlobbidyAnimationDimensions = new[]
                                                      	{
                                                      		new[] {6, 1}, //StandardIdle
                                                      		new[] {12, 1}, //StandardRun
															new[] {5, 1}, //BigChomp
															new[] {16, 1}, //Lander
															new[] {6, 1}, //Jumper
															new[] {16, 1}, //Lander
                                                      	};

		/// <summary>
		/// Paired by index with BlobbidyAnimationTypeNames in the QueenBlobbidy pass, where every
		/// frame is 144 by 144, so {6, 1} yields an 864 by 144 region.
		/// </summary>
		private static readonly int[][] QueenBlobbidyAnimationDimensions = new[]
                                                      	{
                                                      		new[] {6, 1}, //StandardIdle
															new[] {6, 1}, //StandardRun
															new[] {5, 1}, //BigChomp
                                                      	};

		/// <summary>
		/// Shared by the Blobbidy and QueenBlobbidy passes. A name added here needs a matching row
		/// in BlobbidyAnimationDimensions, BlobbidyFrameRates and QueenBlobbidyAnimationDimensions,
		/// plus a texture folder of that name under both texture roots.
		/// </summary>
		private static readonly string[] BlobbidyAnimationTypeNames = new[]
		                                                      	{
		                                                      		"StandardIdle",
		                                                      		"StandardRun",
																	"BigChomp",
		                                                      	}; 

		/// <summary>
		/// Key suffixes for the two Blobbidy variants. Index i also selects the i-th 72-pixel band
		/// of a shared texture, so "Dark" reads from y = 0 and "Light" from y = 72.
		/// </summary>
		private static readonly string[] BlobbidyPlayerNames = new []
		                                                      	{
		                                                      		"Dark",
		                                                      		"Light",
		                                                      	};

		/// <summary>
		/// Passed unchanged to AnimationResource. As floats, the two values equal 1/15 and 1/30, so
		/// the run animations get half the value of the idle and BigChomp ones.
		/// </summary>
		private static readonly float[] FrameRates = new[]
		                                             	{
		                                             		0.0666666675f,//StandardIdle
		                                             		0.0333333351f,//StandardRun
		                                             		0.0333333351f,//ChompRun
		                                             		0.0666666675f,//FearIdle
		                                             		0.0333333351f,//FearRun
		                                             		0.0666666675f,//BigChomp
		                                             	};

		/// <summary>
		/// Indexed like BlobbidyAnimationTypeNames and read only by the Blobbidy pass; the
		/// QueenBlobbidy pass uses one fixed value instead.
		/// </summary>
		private static readonly float[] BlobbidyFrameRates = new[]
		                                             	{
		                                             		0.0666666675f,//StandardIdle
		                                             		0.0333333351f,//StandardRun
		                                             		0.0666666675f,//BigChomp
		                                             	};

		/// <summary>
		/// Indexed as [animation][orientation][0 = width, 1 = height]. The animation index follows
		/// AnimationTypeNames, and orientation index i matches the folder named i × 22.5. Player
		/// frame sizes change with direction, so both the region width and each player's vertical
		/// offset depend on orientation. For example, StandardIdle at index 8 has 78-pixel-high
		/// frames, so Blue's band starts at y = 78 there, not at 88.
		/// </summary>
		private static readonly int[][][] FrameSizes = new[]
                                                {
                                                	new[] //StandardIdle
                                                	{
                                                		new[] {98, 88}, //N
                                                		new[] {116, 90},
                                                		new[] {122, 88},
                                                		new[] {112, 88},
                                                		new[] {88, 88},
                                                		new[] {112, 88}, //E
                                                		new[] {122, 88},
                                                		new[] {118, 88},
                                                		new[] {98, 78}, //S
                                                		new[] {116, 90},
                                                		new[] {122, 88},
                                                		new[] {112, 88},
                                                		new[] {88, 88}, //W
                                                		new[] {112, 88},
                                                		new[] {122, 88},
                                                		new[] {118, 88},
                                                	},
                                                	new[] // StandardRun
                                                	{
                                                		new[] {98, 98}, //N
                                                		new[] {116, 100},
                                                		new[] {122, 108},
                                                		new[] {112, 108},
                                                		new[] {88, 98},
                                                		new[] {112, 98}, //E
                                                		new[] {122, 88},
                                                		new[] {118, 88},
                                                		new[] {98, 88}, //S
                                                		new[] {116, 90},
                                                		new[] {122, 88},
                                                		new[] {112, 88},
                                                		new[] {88, 98}, //W
                                                		new[] {112, 98},
                                                		new[] {122, 98},
                                                		new[] {118, 98},          
                                                	},
                                                	new[] //ChompRun
                                                	{
                                                		new[] {98, 98}, //N
                                                		new[] {116, 100},
                                                		new[] {122, 108},
                                                		new[] {112, 108},
                                                		new[] {88, 98},
                                                		new[] {112, 98}, //E
                                                		new[] {122, 88},
                                                		new[] {118, 88},
                                                		new[] {98, 88}, //S
                                                		new[] {116, 90},
                                                		new[] {122, 88},
                                                		new[] {112, 88},
                                                		new[] {88, 98}, //W
                                                		new[] {112, 98},
                                                		new[] {122, 98},
                                                		new[] {118, 98},
                                                	},
                                                	new[] //FearIdle
                                                	{
                                                		new[] {98, 88}, //N
                                                		new[] {116, 90},
                                                		new[] {122, 88},
                                                		new[] {112, 88},
                                                		new[] {88, 88},
                                                		new[] {112, 88}, //E
                                                		new[] {122, 88},
                                                		new[] {118, 88},
                                                		new[] {98, 78}, //S
                                                		new[] {116, 90},
                                                		new[] {122, 88},
                                                		new[] {112, 88},
                                                		new[] {88, 88}, //W
                                                		new[] {112, 88},
                                                		new[] {122, 88},
                                                		new[] {118, 88},
                                                	},
                                                	new[] //FearRun
                                                	{
                                                		new[] {98, 98}, //N
                                                		new[] {116, 100},
                                                		new[] {122, 108},
                                                		new[] {112, 108},
                                                		new[] {88, 98},
                                                		new[] {112, 98}, //E
                                                		new[] {122, 88},
                                                		new[] {118, 88},
                                                		new[] {98, 88}, //S
                                                		new[] {116, 90},
                                                		new[] {122, 88},
                                                		new[] {112, 88},
                                                		new[] {88, 98}, //W
                                                		new[] {112, 98},
                                                		new[] {122, 98},
                                                		new[] {118, 98},                
                                                	},
                                                	new[] //BigChomp
                                                	{
                                                		new[] {98, 118}, //N
                                                		new[] {128, 128},
                                                		new[] {128, 128},
                                                		new[] {118, 128},
                                                		new[] {108, 128},
                                                		new[] {118, 128}, //E
                                                		new[] {128, 128},
                                                		new[] {118, 128},
                                                		new[] {98, 128}, //S
                                                		new[] {128, 128},
                                                		new[] {128, 128},
                                                		new[] {118, 128},
                                                		new[] {108, 128}, //W
                                                		new[] {118, 128},
                                                		new[] {128, 128},
                                                		new[] {118, 128},          
                                                	},
                                                };

		/// <summary>
		/// Key suffixes for the four players. Index i also picks the i-th horizontal band of a
		/// shared sheet. The band height comes from the frame height in the orientation pass, and
		/// from a fixed stride on the Spawn and Chomped sheets.
		/// </summary>
		private static readonly string[] PlayerNames = new[]
		                                         	{
		                                         		"Red",
		                                         		"Blue",
		                                         		"Orange",
		                                         		"Purple",
		                                         	};


		/// <summary>
		/// Runs once, after the field initializers above and before the first use of any static
		/// member. The order of Add calls does not affect lookups. A duplicate key or an index
		/// mismatch throws here, and every later access to the class then fails with
		/// TypeInitializationException.
		/// </summary>
		static ChompyAnimation()
		{
			// First pass registers the player animations: 16 orientations × 6 types × 4 players =
			// 384 entries.
			for (var orientationIndex = 0; orientationIndex < NumberOfOrientations; orientationIndex++)
			{
				// Invariant culture keeps '.' as the decimal separator on every locale, and the
				// replace turns it into '_'. Index 1 gives 22.5, written "22_5"; index 2 gives 45,
				// written "45" with no decimal part; index 15 gives "337_5".
				var orientationName = (orientationIndex*22.5f).ToString(CultureInfo.InvariantCulture).Replace('.', '_');

				for (var animationIndex = 0; animationIndex < AnimationTypeNames.Length; animationIndex++)
				{
					// The texture path leaves out the player name, so all four players of one
					// animation and orientation share a texture and differ only by the rectangle's
					// Y offset.
					var texturePath = "Textures/Players/" + AnimationTypeNames[animationIndex] + "/" + orientationName;

					// Iterates in PlayerNames order, which must match the top-to-bottom order of
					// the bands in each texture.
					for (var playerIndex = 0; playerIndex < PlayerNames.Length; playerIndex++)
					{
						// Key layout: type, then orientation folder, then player name. Lookups
						// elsewhere must rebuild exactly this string.
						var animationPath = "Animations/Players/" + AnimationTypeNames[animationIndex] + "/" +
						                    orientationName + "/" + PlayerNames[playerIndex];

						// Frame size depends on animation and orientation only, never on the
						// player.
						var frameWidth = FrameSizes[animationIndex][orientationIndex][0];
						var frameHeight = FrameSizes[animationIndex][orientationIndex][1];

						// Timing depends on the animation type only, so all orientations and
						// players of one type share it.
						var frameRate = FrameRates[animationIndex];
						// Region inside the shared texture: x = 0, y = frameHeight × playerIndex,
						// width = columns × frameWidth, height = rows × frameHeight. For
						// StandardRun, orientation 2 ("45"), Orange (index 2): the frame is 122 ×
						// 108, so the rectangle is (0, 216, 1464, 108).
						var size =
							new Rectangle(0, frameHeight*playerIndex, AnimationDimensions[animationIndex][0]*frameWidth,
							              AnimationDimensions[animationIndex][1]*frameHeight);

						// Add is used rather than the indexer, so a repeated key throws instead of
						// silently replacing an earlier entry.
						Animations.Add(animationPath, new AnimationResource(texturePath, frameWidth, frameHeight, frameRate, size));
					}
				}
			}

            // Second pass registers Blobbidy animations: 16 orientations × 3 types × 2 variants =
            // 96 entries, all with 72 × 72 frames.
            for (var orientationIndex = 0; orientationIndex < NumberOfOrientations; orientationIndex++)
            {
                // Uses the same naming as the player pass, so both sets of keys share orientation
                // folders such as "22_5".
                var orientationName = (orientationIndex * 22.5f).ToString(CultureInfo.InvariantCulture).Replace('.', '_');

                for (var animationIndex = 0; animationIndex < BlobbidyAnimationTypeNames.Length; animationIndex++)
                {
                    // Texture shared by Dark and Light; only the rectangle's Y offset tells them
                    // apart.
                    var texturePath = "Textures/Blobbidy/" + BlobbidyAnimationTypeNames[animationIndex] + "/" + orientationName;

                    for (var playerIndex = 0; playerIndex < BlobbidyPlayerNames.Length; playerIndex++)
                    {
                        // Key ends with the variant name, for example
                        // "Animations/Blobbidy/BigChomp/90/Dark".
                        var animationPath = "Animations/Blobbidy/" + BlobbidyAnimationTypeNames[animationIndex] + "/" +
                                            orientationName + "/" + BlobbidyPlayerNames[playerIndex];

                        var frameRate = BlobbidyFrameRates[animationIndex];
                        // Fixed 72-pixel stride. StandardRun for Light (index 1) gives (0, 72,
                        // 864, 72), and BigChomp for Dark gives (0, 0, 360, 72).
                        var size = new Rectangle(0, 72 * playerIndex, BlobbidyAnimationDimensions[animationIndex][0] * 72, BlobbidyAnimationDimensions[animationIndex][1] * 72);

                        // Frame size is passed as the same fixed 72 used in the rectangle, so the
                        // two must change together.
                        Animations.Add(animationPath, new AnimationResource(texturePath, 72, 72, frameRate, size));
                    }
                }
            }

			// Third pass registers QueenBlobbidy: one entry per orientation and type (16 × 3 =
			// 48), with no variant suffix and a single band starting at y = 0.
			for (var orientationIndex = 0; orientationIndex < NumberOfOrientations; orientationIndex++)
			{
				var orientationName = (orientationIndex * 22.5f).ToString(CultureInfo.InvariantCulture).Replace('.', '_');

				for (var animationIndex = 0; animationIndex < BlobbidyAnimationTypeNames.Length; animationIndex++)
				{
					// Reuses the Blobbidy type names, so the queen's texture folders must carry
					// the same names.
					var texturePath = "Textures/QueenBlobbidy/" + BlobbidyAnimationTypeNames[animationIndex] + "/" + orientationName;
					// With no suffix, the key ends at the orientation folder, for example
					// "Animations/QueenBlobbidy/StandardIdle/0".
					var animationPath = "Animations/QueenBlobbidy/" + BlobbidyAnimationTypeNames[animationIndex] + "/" +
                                            orientationName;

                    // Width comes from QueenBlobbidyAnimationDimensions at the same index;
                    // StandardIdle gives 6 × 144 = 864. The height is one 144-pixel row.
                    var size = new Rectangle(0, 0, QueenBlobbidyAnimationDimensions[animationIndex][0] * 144, QueenBlobbidyAnimationDimensions[animationIndex][1] * 144);
                    // Every queen entry gets the same timing value regardless of type, unlike the
                    // table-driven values of the other two passes.
                    Animations.Add(animationPath, new AnimationResource(texturePath, 144, 144, 0.0666666675f, size));
				}
			}
			
			// From here on, each entry is registered explicitly, and its rectangle covers the
			// whole sheet, which divides evenly into frames. Here 864 × 224 with 144 × 224 frames
			// is one row of 6.
			var spawnFall = "Textures/QueenBlobbidy/SpawnFall";
			var spawnFallAnimationPath = "Animations/QueenBlobbidy/SpawnFall";
			var spawnFallSize = new Rectangle(0, 0, 864, 224);
			Animations.Add(spawnFallAnimationPath, new AnimationResource(spawnFall, 144, 224, 0.0333333351f, spawnFallSize));
			
			// 1152 × 448 with 144 × 224 frames is a grid of 8 columns by 2 rows.
			var spawnLand = "Textures/QueenBlobbidy/SpawnLand";
			var spawnLandAnimationPath = "Animations/QueenBlobbidy/SpawnLand";
			var spawnLandSize = new Rectangle(0, 0, 1152, 448);
			Animations.Add(spawnLandAnimationPath, new AnimationResource(spawnLand, 144, 224, 0.0333333351f, spawnLandSize));
			
			// 1152 × 288 with 144 × 144 frames gives 8 columns by 2 rows.
			var despawnAnticipation = "Textures/QueenBlobbidy/DespawnAnticipation";
			var despawnAnticipationAnimationPath = "Animations/QueenBlobbidy/DespawnAnticipation";
			var despawnAnticipationSize = new Rectangle(0, 0, 1152, 288);
			Animations.Add(despawnAnticipationAnimationPath, new AnimationResource(despawnAnticipation, 144, 144, 0.0333333351f, despawnAnticipationSize));
			
			// 864 × 144 gives one row of 6 frames at 144 × 144.
			var despawnJump = "Textures/QueenBlobbidy/DespawnJump";
			var despawnJumpAnimationPath = "Animations/QueenBlobbidy/DespawnJump";
			var despawnJumpSize = new Rectangle(0, 0, 864, 144);
			Animations.Add(despawnJumpAnimationPath, new AnimationResource(despawnJump, 144, 144, 0.0333333351f, despawnJumpSize));
			
			// Per-player one-shot sheets. Each texture is shared by all four players, and the loop
			// index sets the Y offset of that player's band. The stride is fixed per sheet, not
			// taken from the frame height.
			for (var i = 0; i < PlayerNames.Length; i++)
			{
				// Each band is 256 high and holds two rows of 108 × 128 frames, 15 per row since
				// 1620 / 108 = 15. Purple (index 3) starts at y = 768.
				var spawn = "Textures/Player/Spawn";
				var spawnAnimationPath = "Animations/Player/Spawn/" + PlayerNames[i];
				var spawnSize = new Rectangle(0, 256 * i, 1620, 256);
				Animations.Add(spawnAnimationPath, new AnimationResource(spawn, 108, 128, 0.0333333351f, spawnSize));
			
				// Bands of 320 pixels hold 192 × 160 frames in 8 columns by 2 rows; Blue starts at
				// y = 320.
				var chomped = "Textures/Player/Chomped";
				var chompedAnimationPath = "Animations/Player/Chomped/" + PlayerNames[i];
				var chompedSize = new Rectangle(0, 320 * i, 1536, 320);
				Animations.Add(chompedAnimationPath, new AnimationResource(chomped, 192, 160, 0.0333333351f, chompedSize));
			
				// One 256-pixel row of 112-wide frames, so each player gets 1792 / 112 = 16
				// frames.
				var chomped01 = "Textures/Player/ChompedBits01";
				var chomped01AnimationPath = "Animations/Player/ChompedBits01/" + PlayerNames[i];
				var chomped01Size = new Rectangle(0, 256 * i, 1792, 256);
				Animations.Add(chomped01AnimationPath, new AnimationResource(chomped01, 112, 256, 0.0666666675f, chomped01Size));
			
				// Same layout, stride and timing as ChompedBits01, with its own texture and key.
				var chomped02 = "Textures/Player/ChompedBits02";
				var chomped02AnimationPath = "Animations/Player/ChompedBits02/" + PlayerNames[i];
				var chomped02Size = new Rectangle(0, 256 * i, 1792, 256);
				Animations.Add(chomped02AnimationPath, new AnimationResource(chomped02, 112, 256, 0.0666666675f, chomped02Size));
			}

            // Blobbidy one-shot sheets, one band per variant at a 72-pixel stride, so Light reads
            // from y = 72.
            for (var i = 0; i < BlobbidyPlayerNames.Length; i++)
            {
                // Frames here are 112 × 72, wider than in the orientation pass, giving 1792 / 112
                // = 16 frames per band.
                var blobbidyChomped = "Textures/Blobbidy/Chomped";
				var blobbidyChompedAnimationPath = "Animations/Blobbidy/Chomped/" + BlobbidyPlayerNames[i];
                var blobbidyChompedSize = new Rectangle(0, 72 * i, 1792, 72);
                Animations.Add(blobbidyChompedAnimationPath, new AnimationResource(blobbidyChomped, 112, 72, 0.0333333351f, blobbidyChompedSize));

                // 432 / 72 gives 6 frames per variant.
                var blobbidySpawnFall = "Textures/Blobbidy/SpawnFall";
                var blobbidySpawnFallAnimationPath = "Animations/Blobbidy/SpawnFall/" + BlobbidyPlayerNames[i];
                var blobbidySpawnFallSize = new Rectangle(0, 72 * i, 432, 72);
                Animations.Add(blobbidySpawnFallAnimationPath, new AnimationResource(blobbidySpawnFall, 72, 72, 0.0666666675f, blobbidySpawnFallSize));

                // 1152 / 72 gives 16 frames per variant.
                var blobbidySpawnLand = "Textures/Blobbidy/SpawnLand";
                var blobbidySpawnLandAnimationPath = "Animations/Blobbidy/SpawnLand/" + BlobbidyPlayerNames[i];
                var blobbidySpawnLandSize = new Rectangle(0, 72 * i, 1152, 72);
                Animations.Add(blobbidySpawnLandAnimationPath, new AnimationResource(blobbidySpawnLand, 72, 72, 0.0333333351f, blobbidySpawnLandSize));
            }

			// Spotlight sheets have no per-player bands, so y stays 0 and the rectangle is the
			// full grid: 2048 × 368 with 256 × 92 frames is 8 columns by 4 rows, or 32 cells.
			var spotlight = "Textures/Spotlight/Spotlight";
			var spotlightAnimationPath = "Animations/Spotlight/Spotlight";
			var spotlightSize = new Rectangle(0, 0, 2048, 368);
			Animations.Add(spotlightAnimationPath, new AnimationResource(spotlight, 256, 92, 0.0333333351f, spotlightSize));

			// Same 8 × 4 grid and frame size as Spotlight.
			var spotlightChange = "Textures/Spotlight/SpotlightChange";
			var spotlightChangeAnimationPath = "Animations/Spotlight/SpotlightChange";
			var spotlightChangeSize = new Rectangle(0, 0, 2048, 368);
			Animations.Add(spotlightChangeAnimationPath, new AnimationResource(spotlightChange, 256, 92, 0.0333333351f, spotlightChangeSize));

			// Half the width of the other spotlight sheets: 4 columns by 4 rows.
			var spotlightEnd = "Textures/Spotlight/SpotlightEnd";
			var spotlightEndAnimationPath = "Animations/Spotlight/SpotlightEnd";
			var spotlightEndSize = new Rectangle(0, 0, 1024, 368);
			Animations.Add(spotlightEndAnimationPath, new AnimationResource(spotlightEnd, 256, 92, 0.0333333351f, spotlightEndSize));

			// 768 × 512 with 192 × 64 frames gives 4 columns by 8 rows.
			var levelEndDisc = "Textures/Spotlight/LevelEndDisc";
			var levelEndDiscAnimationPath = "Animations/Spotlight/LevelEndDisc";
			var levelEndDiscSize = new Rectangle(0, 0, 768, 512);
			Animations.Add(levelEndDiscAnimationPath, new AnimationResource(levelEndDisc, 192, 64, 0.0333333351f, levelEndDiscSize));

			// Shares the disc's grid, so both sheets hold the same number of cells.
			var levelEndDiscSparkles = "Textures/Spotlight/LevelEndDiscSparkles";
			var levelEndDiscSparklesAnimationPath = "Animations/Spotlight/LevelEndDiscSparkles";
			var levelEndDiscSparklesSize = new Rectangle(0, 0, 768, 512);
			Animations.Add(levelEndDiscSparklesAnimationPath, new AnimationResource(levelEndDiscSparkles, 192, 64, 0.0333333351f, levelEndDiscSparklesSize));

			// 256 × 256 with 64 × 64 frames is 4 × 4. Its timing value 0.0625 is exactly 1/16, the
			// only one here not equal to the 1/15 or 1/30 pair.
			var timerClock = "Textures/Timer/TimerClock";
			var timerClockAnimationPath = "Animations/Timer/TimerClock";
			var timerClockSize = new Rectangle(0, 0, 256, 256);
			Animations.Add(timerClockAnimationPath, new AnimationResource(timerClock, 64, 64, 0.0625f, timerClockSize));

			// Each pickup sheet from here through Poison is 512 × 256 with 64 × 64 frames, an 8 ×
			// 4 grid, and uses the larger of the two common timing values.
			var multiplier0 = "Textures/PickUps/Multipliers/Multiplier0";
			var multiplier0AnimationPath = "Animations/PickUps/Multipliers/Multiplier0";
			var multiplier0Size = new Rectangle(0, 0, 512, 256);
			Animations.Add(multiplier0AnimationPath, new AnimationResource(multiplier0, 64, 64, 0.0666666675f, multiplier0Size));

			var multiplier1 = "Textures/PickUps/Multipliers/Multiplier1";
			var multiplier1AnimationPath = "Animations/PickUps/Multipliers/Multiplier1";
			var multiplier1Size = new Rectangle(0, 0, 512, 256);
			Animations.Add(multiplier1AnimationPath, new AnimationResource(multiplier1, 64, 64, 0.0666666675f, multiplier1Size));

			var multiplier2 = "Textures/PickUps/Multipliers/Multiplier2";
			var multiplier2AnimationPath = "Animations/PickUps/Multipliers/Multiplier2";
			var multiplier2Size = new Rectangle(0, 0, 512, 256);
			Animations.Add(multiplier2AnimationPath, new AnimationResource(multiplier2, 64, 64, 0.0666666675f, multiplier2Size));

			var multiplier3 = "Textures/PickUps/Multipliers/Multiplier3";
			var multiplier3AnimationPath = "Animations/PickUps/Multipliers/Multiplier3";
			var multiplier3Size = new Rectangle(0, 0, 512, 256);
			Animations.Add(multiplier3AnimationPath, new AnimationResource(multiplier3, 64, 64, 0.0666666675f, multiplier3Size));

			// Key and texture differ here: the key is "Animations/PickUps/BonusPoints" while the
			// texture is Cupcake0, so searching keys by texture name will not find it.
			var points = "Textures/PickUps/Points/Cupcake0";
			var pointsAnimationPath = "Animations/PickUps/BonusPoints";
			var pointsSize = new Rectangle(0, 0, 512, 256);
			Animations.Add(pointsAnimationPath, new AnimationResource(points, 64, 64, 0.0666666675f, pointsSize));

			var attractRepel = "Textures/PickUps/AttractRepel";
			var attractRepelAnimationPath = "Animations/PickUps/AttractRepel";
			var attractRepelSize = new Rectangle(0, 0, 512, 256);
			Animations.Add(attractRepelAnimationPath, new AnimationResource(attractRepel, 64, 64, 0.0666666675f, attractRepelSize));

			var freeze = "Textures/PickUps/Freeze";
			var freezeAnimationPath = "Animations/PickUps/Freeze";
			var freezeSize = new Rectangle(0, 0, 512, 256);
			Animations.Add(freezeAnimationPath, new AnimationResource(freeze, 64, 64, 0.0666666675f, freezeSize));

			var speedBoost = "Textures/PickUps/SpeedBoost";
			var speedBoostAnimationPath = "Animations/PickUps/SpeedBoost";
			var speedBoostSize = new Rectangle(0, 0, 512, 256);
			Animations.Add(speedBoostAnimationPath, new AnimationResource(speedBoost, 64, 64, 0.0666666675f, speedBoostSize));

			var invincibility = "Textures/PickUps/Invincibility";
			var invincibilityAnimationPath = "Animations/PickUps/Invincibility";
			var invincibilitySize = new Rectangle(0, 0, 512, 256);
			Animations.Add(invincibilityAnimationPath, new AnimationResource(invincibility, 64, 64, 0.0666666675f, invincibilitySize));

			// Key and texture differ again: the key uses TimeBonus while the texture folder is
			// Time.
			var timeBonus = "Textures/PickUps/Time";
			var timeBonusAnimationPath = "Animations/PickUps/TimeBonus";
			var timeBonusSize = new Rectangle(0, 0, 512, 256);
			Animations.Add(timeBonusAnimationPath, new AnimationResource(timeBonus, 64, 64, 0.0666666675f, timeBonusSize));

			var poison = "Textures/PickUps/Poison";
			var poisonAnimationPath = "Animations/PickUps/Poison";
			var poisonSize = new Rectangle(0, 0, 512, 256);
			Animations.Add(poisonAnimationPath, new AnimationResource(poison, 64, 64, 0.0666666675f, poisonSize));

			// 1024 × 512 with 128 × 128 frames gives 8 columns by 4 rows.
			var powerUpSpawn = "Textures/PickUps/SpawnEffects/PowerUpSpawn";
			var powerUpSpawnAnimationPath = "Animations/PickUps/SpawnEffects/PowerUpSpawn";
			var powerUpSpawnSize = new Rectangle(0, 0, 1024, 512);
			Animations.Add(powerUpSpawnAnimationPath, new AnimationResource(powerUpSpawn, 128, 128, 0.0333333351f, powerUpSpawnSize));

			// Same 8 × 4 grid as PowerUpSpawn.
			var powerUpDespawn = "Textures/PickUps/SpawnEffects/PowerUpDespawn";
			var powerUpDespawnAnimationPath = "Animations/PickUps/SpawnEffects/PowerUpDespawn";
			var powerUpDespawnSize = new Rectangle(0, 0, 1024, 512);
			Animations.Add(powerUpDespawnAnimationPath, new AnimationResource(powerUpDespawn, 128, 128, 0.0333333351f, powerUpDespawnSize));
        
			// 1152 × 256 with 128 × 128 frames gives 9 columns by 2 rows.
			var powerUpExplode = "Textures/PickUps/SpawnEffects/PowerUpExplode";
			var powerUpExplodeAnimationPath = "Animations/PickUps/SpawnEffects/PowerUpExplode";
			var powerUpExplodeSize = new Rectangle(0, 0, 1152, 256);
			Animations.Add(powerUpExplodeAnimationPath, new AnimationResource(powerUpExplode, 128, 128, 0.0333333351f, powerUpExplodeSize));
        
			// 448 × 224 with 112 × 112 frames is 4 × 2.
			var iceCubeSpawn = "Textures/PickUps/IceCubeSpawn";
			var iceCubeSpawnAnimationPath = "Animations/PickUps/IceCubeSpawn";
			var iceCubeSpawnSize = new Rectangle(0, 0, 448, 224);
			Animations.Add(iceCubeSpawnAnimationPath, new AnimationResource(iceCubeSpawn, 112, 112, 0.0666666675f, iceCubeSpawnSize));
        
			// 224 × 224 with 112 × 112 frames is 2 × 2.
			var iceCubeDespawn = "Textures/PickUps/IceCubeDespawn";
			var iceCubeDespawnAnimationPath = "Animations/PickUps/IceCubeDespawn";
			var iceCubeDespawnSize = new Rectangle(0, 0, 224, 224);
			Animations.Add(iceCubeDespawnAnimationPath, new AnimationResource(iceCubeDespawn, 112, 112, 0.0666666675f, iceCubeDespawnSize));
        
			// Frames are twice the normal ice cube size at 224, giving the same 4 × 2 grid as
			// IceCubeSpawn.
			var iceCubeQueenSpawn = "Textures/PickUps/IceCubeQueenSpawn";
			var iceCubeQueenSpawnAnimationPath = "Animations/PickUps/IceCubeQueenSpawn";
			var iceCubeQueenSpawnSize = new Rectangle(0, 0, 896, 448);
			Animations.Add(iceCubeQueenSpawnAnimationPath, new AnimationResource(iceCubeQueenSpawn, 224, 224, 0.0666666675f, iceCubeQueenSpawnSize));
        
			// A 2 × 2 grid like IceCubeDespawn, at double the frame size.
			var iceCubeQueenDespawn = "Textures/PickUps/IceCubeQueenDespawn";
			var iceCubeQueenDespawnAnimationPath = "Animations/PickUps/IceCubeQueenDespawn";
			var iceCubeQueenDespawnSize = new Rectangle(0, 0, 448, 448);
			Animations.Add(iceCubeQueenDespawnAnimationPath, new AnimationResource(iceCubeQueenDespawn, 224, 224, 0.0666666675f, iceCubeQueenDespawnSize));
        
			// 384 × 256 with 128 × 128 frames is 3 × 2.
			var dizzy = "Textures/PickUps/DizzyStars";
			var dizzyAnimationPath = "Animations/PickUps/DizzyStars";
			var dizzySize = new Rectangle(0, 0, 384, 256);
			Animations.Add(dizzyAnimationPath, new AnimationResource(dizzy, 128, 128, 0.0666666675f, dizzySize));

            // From here the key and texture path are the same bare string with no folder prefix,
            // so lookups use the asset name itself. Names come in sets of four (Start, End,
            // Shadow_Start, Shadow_End) sharing one size. Here 900 × 360 with 180 × 120 frames is
            // 5 columns by 3 rows.
            var animationStart1x1a = "1x1a_Start";
            var animationStart1x1aPath = "1x1a_Start";
            var animationStart1x1aSize = new Rectangle(0, 0, 900, 360);
            Animations.Add(animationStart1x1aPath, new AnimationResource(animationStart1x1a, 180, 120, 0.0333333351f, animationStart1x1aSize));

            var animationEnd1x1a = "1x1a_End";
            var animationEnd1x1aPath = "1x1a_End";
            var animationEnd1x1aSize = new Rectangle(0, 0, 900, 360);
            Animations.Add(animationEnd1x1aPath, new AnimationResource(animationEnd1x1a, 180, 120, 0.0333333351f, animationEnd1x1aSize));

            var animationShadowStart1x1a = "1x1a_Shadow_Start";
            var animationShadowStart1x1aPath = "1x1a_Shadow_Start";
            var animationShadowStart1x1aSize = new Rectangle(0, 0, 900, 360);
            Animations.Add(animationShadowStart1x1aPath, new AnimationResource(animationShadowStart1x1a, 180, 120, 0.0333333351f, animationShadowStart1x1aSize));

            var animationShadowEnd1x1a = "1x1a_Shadow_End";
            var animationShadowEnd1x1aPath = "1x1a_Shadow_End";
            var animationShadowEnd1x1aSize = new Rectangle(0, 0, 900, 360);
            Animations.Add(animationShadowEnd1x1aPath, new AnimationResource(animationShadowEnd1x1a, 180, 120, 0.0333333351f, animationShadowEnd1x1aSize));

            // 800 × 420 with 160 × 140 frames is again 5 × 3. Every set in this run keeps a 5 × 3
            // grid, and only the frame size changes.
            var animationStart1x2a = "1x2a_Start";
            var animationStart1x2aPath = "1x2a_Start";
            var animationStart1x2aSize = new Rectangle(0, 0, 800, 420);
            Animations.Add(animationStart1x2aPath, new AnimationResource(animationStart1x2a, 160, 140, 0.0333333351f, animationStart1x2aSize));

            var animationEnd1x2a = "1x2a_End";
            var animationEnd1x2aPath = "1x2a_End";
            var animationEnd1x2aSize = new Rectangle(0, 0, 800, 420);
            Animations.Add(animationEnd1x2aPath, new AnimationResource(animationEnd1x2a, 160, 140, 0.0333333351f, animationEnd1x2aSize));

            var animationShadowStart1x2a = "1x2a_Shadow_Start";
            var animationShadowStart1x2aPath = "1x2a_Shadow_Start";
            var animationShadowStart1x2aSize = new Rectangle(0, 0, 800, 420);
            Animations.Add(animationShadowStart1x2aPath, new AnimationResource(animationShadowStart1x2a, 160, 140, 0.0333333351f, animationShadowStart1x2aSize));

            var animationShadowEnd1x2a = "1x2a_Shadow_End";
            var animationShadowEnd1x2aPath = "1x2a_Shadow_End";
            var animationShadowEnd1x2aSize = new Rectangle(0, 0, 800, 420);
            Animations.Add(animationShadowEnd1x2aPath, new AnimationResource(animationShadowEnd1x2a, 160, 140, 0.0333333351f, animationShadowEnd1x2aSize));

            // 750 / 150 = 5 columns and 600 / 200 = 3 rows.
            var animationStart1x3a = "1x3a_Start";
            var animationStart1x3aPath = "1x3a_Start";
            var animationStart1x3aSize = new Rectangle(0, 0, 750, 600);
            Animations.Add(animationStart1x3aPath, new AnimationResource(animationStart1x3a, 150, 200, 0.0333333351f, animationStart1x3aSize));

            var animationEnd1x3a = "1x3a_End";
            var animationEnd1x3aPath = "1x3a_End";
            var animationEnd1x3aSize = new Rectangle(0, 0, 750, 600);
            Animations.Add(animationEnd1x3aPath, new AnimationResource(animationEnd1x3a, 150, 200, 0.0333333351f, animationEnd1x3aSize));

            var animationShadowStart1x3a = "1x3a_Shadow_Start";
            var animationShadowStart1x3aPath = "1x3a_Shadow_Start";
            var animationShadowStart1x3aSize = new Rectangle(0, 0, 750, 600);
            Animations.Add(animationShadowStart1x3aPath, new AnimationResource(animationShadowStart1x3a, 150, 200, 0.0333333351f, animationShadowStart1x3aSize));

            var animationShadowEnd1x3a = "1x3a_Shadow_End";
            var animationShadowEnd1x3aPath = "1x3a_Shadow_End";
            var animationShadowEnd1x3aSize = new Rectangle(0, 0, 750, 600);
            Animations.Add(animationShadowEnd1x3aPath, new AnimationResource(animationShadowEnd1x3a, 150, 200, 0.0333333351f, animationShadowEnd1x3aSize));

            // 1000 / 200 = 5 columns and 300 / 100 = 3 rows.
            var animationStart2x1a = "2x1a_Start";
            var animationStart2x1aPath = "2x1a_Start";
            var animationStart2x1aSize = new Rectangle(0, 0, 1000, 300);
            Animations.Add(animationStart2x1aPath, new AnimationResource(animationStart2x1a, 200, 100, 0.0333333351f, animationStart2x1aSize));

            var animationEnd2x1a = "2x1a_End";
            var animationEnd2x1aPath = "2x1a_End";
            var animationEnd2x1aSize = new Rectangle(0, 0, 1000, 300);
            Animations.Add(animationEnd2x1aPath, new AnimationResource(animationEnd2x1a, 200, 100, 0.0333333351f, animationEnd2x1aSize));

            var animationShadowStart2x1a = "2x1a_Shadow_Start";
            var animationShadowStart2x1aPath = "2x1a_Shadow_Start";
            var animationShadowStart2x1aSize = new Rectangle(0, 0, 1000, 300);
            Animations.Add(animationShadowStart2x1aPath, new AnimationResource(animationShadowStart2x1a, 200, 100, 0.0333333351f, animationShadowStart2x1aSize));

            var animationShadowEnd2x1a = "2x1a_Shadow_End";
            var animationShadowEnd2x1aPath = "2x1a_Shadow_End";
            var animationShadowEnd2x1aSize = new Rectangle(0, 0, 1000, 300);
            Animations.Add(animationShadowEnd2x1aPath, new AnimationResource(animationShadowEnd2x1a, 200, 100, 0.0333333351f, animationShadowEnd2x1aSize));

            // 1150 / 230 = 5 columns and 450 / 150 = 3 rows.
            var animationStart2x2a = "2x2a_Start";
            var animationStart2x2aPath = "2x2a_Start";
            var animationStart2x2aSize = new Rectangle(0, 0, 1150, 450);
            Animations.Add(animationStart2x2aPath, new AnimationResource(animationStart2x2a, 230, 150, 0.0333333351f, animationStart2x2aSize));

            var animationEnd2x2a = "2x2a_End";
            var animationEnd2x2aPath = "2x2a_End";
            var animationEnd2x2aSize = new Rectangle(0, 0, 1150, 450);
            Animations.Add(animationEnd2x2aPath, new AnimationResource(animationEnd2x2a, 230, 150, 0.0333333351f, animationEnd2x2aSize));

            var animationShadowStart2x2a = "2x2a_Shadow_Start";
            var animationShadowStart2x2aPath = "2x2a_Shadow_Start";
            var animationShadowStart2x2aSize = new Rectangle(0, 0, 1150, 450);
            Animations.Add(animationShadowStart2x2aPath, new AnimationResource(animationShadowStart2x2a, 230, 150, 0.0333333351f, animationShadowStart2x2aSize));

            var animationShadowEnd2x2a = "2x2a_Shadow_End";
            var animationShadowEnd2x2aPath = "2x2a_Shadow_End";
            var animationShadowEnd2x2aSize = new Rectangle(0, 0, 1150, 450);
            Animations.Add(animationShadowEnd2x2aPath, new AnimationResource(animationShadowEnd2x2a, 230, 150, 0.0333333351f, animationShadowEnd2x2aSize));

            // 1350 / 270 = 5 columns and 720 / 240 = 3 rows.
            var animationStart2x3a = "2x3a_Start";
            var animationStart2x3aPath = "2x3a_Start";
            var animationStart2x3aSize = new Rectangle(0, 0, 1350, 720);
            Animations.Add(animationStart2x3aPath, new AnimationResource(animationStart2x3a, 270, 240, 0.0333333351f, animationStart2x3aSize));

            var animationEnd2x3a = "2x3a_End";
            var animationEnd2x3aPath = "2x3a_End";
            var animationEnd2x3aSize = new Rectangle(0, 0, 1350, 720);
            Animations.Add(animationEnd2x3aPath, new AnimationResource(animationEnd2x3a, 270, 240, 0.0333333351f, animationEnd2x3aSize));

            var animationShadowStart2x3a = "2x3a_Shadow_Start";
            var animationShadowStart2x3aPath = "2x3a_Shadow_Start";
            var animationShadowStart2x3aSize = new Rectangle(0, 0, 1350, 720);
            Animations.Add(animationShadowStart2x3aPath, new AnimationResource(animationShadowStart2x3a, 270, 240, 0.0333333351f, animationShadowStart2x3aSize));

            var animationShadowEnd2x3a = "2x3a_Shadow_End";
            var animationShadowEnd2x3aPath = "2x3a_Shadow_End";
            var animationShadowEnd2x3aSize = new Rectangle(0, 0, 1350, 720);
            Animations.Add(animationShadowEnd2x3aPath, new AnimationResource(animationShadowEnd2x3a, 270, 240, 0.0333333351f, animationShadowEnd2x3aSize));

            // 1400 / 280 = 5 columns and 420 / 140 = 3 rows.
            var animationStart3x1a = "3x1a_Start";
            var animationStart3x1aPath = "3x1a_Start";
            var animationStart3x1aSize = new Rectangle(0, 0, 1400, 420);
            Animations.Add(animationStart3x1aPath, new AnimationResource(animationStart3x1a, 280, 140, 0.0333333351f, animationStart3x1aSize));

            var animationEnd3x1a = "3x1a_End";
            var animationEnd3x1aPath = "3x1a_End";
            var animationEnd3x1aSize = new Rectangle(0, 0, 1400, 420);
            Animations.Add(animationEnd3x1aPath, new AnimationResource(animationEnd3x1a, 280, 140, 0.0333333351f, animationEnd3x1aSize));

            var animationShadowStart3x1a = "3x1a_Shadow_Start";
            var animationShadowStart3x1aPath = "3x1a_Shadow_Start";
            var animationShadowStart3x1aSize = new Rectangle(0, 0, 1400, 420);
            Animations.Add(animationShadowStart3x1aPath, new AnimationResource(animationShadowStart3x1a, 280, 140, 0.0333333351f, animationShadowStart3x1aSize));

            var animationShadowEnd3x1a = "3x1a_Shadow_End";
            var animationShadowEnd3x1aPath = "3x1a_Shadow_End";
            var animationShadowEnd3x1aSize = new Rectangle(0, 0, 1400, 420);
            Animations.Add(animationShadowEnd3x1aPath, new AnimationResource(animationShadowEnd3x1a, 280, 140, 0.0333333351f, animationShadowEnd3x1aSize));

            // 1650 / 330 = 5 columns and 570 / 190 = 3 rows.
            var animationStart3x2a = "3x2a_Start";
            var animationStart3x2aPath = "3x2a_Start";
            var animationStart3x2aSize = new Rectangle(0, 0, 1650, 570);
            Animations.Add(animationStart3x2aPath, new AnimationResource(animationStart3x2a, 330, 190, 0.0333333351f, animationStart3x2aSize));

            var animationEnd3x2a = "3x2a_End";
            var animationEnd3x2aPath = "3x2a_End";
            var animationEnd3x2aSize = new Rectangle(0, 0, 1650, 570);
            Animations.Add(animationEnd3x2aPath, new AnimationResource(animationEnd3x2a, 330, 190, 0.0333333351f, animationEnd3x2aSize));

            var animationShadowStart3x2a = "3x2a_Shadow_Start";
            var animationShadowStart3x2aPath = "3x2a_Shadow_Start";
            var animationShadowStart3x2aSize = new Rectangle(0, 0, 1650, 570);
            Animations.Add(animationShadowStart3x2aPath, new AnimationResource(animationShadowStart3x2a, 330, 190, 0.0333333351f, animationShadowStart3x2aSize));

            var animationShadowEnd3x2a = "3x2a_Shadow_End";
            var animationShadowEnd3x2aPath = "3x2a_Shadow_End";
            var animationShadowEnd3x2aSize = new Rectangle(0, 0, 1650, 570);
            Animations.Add(animationShadowEnd3x2aPath, new AnimationResource(animationShadowEnd3x2a, 330, 190, 0.0333333351f, animationShadowEnd3x2aSize));

            // 1400 / 280 = 5 columns and 630 / 210 = 3 rows, the same width as 3x1a but with
            // taller frames.
            var animationStart3x3a = "3x3a_Start";
            var animationStart3x3aPath = "3x3a_Start";
            var animationStart3x3aSize = new Rectangle(0, 0, 1400, 630);
            Animations.Add(animationStart3x3aPath, new AnimationResource(animationStart3x3a, 280, 210, 0.0333333351f, animationStart3x3aSize));

            var animationEnd3x3a = "3x3a_End";
            var animationEnd3x3aPath = "3x3a_End";
            var animationEnd3x3aSize = new Rectangle(0, 0, 1400, 630);
            Animations.Add(animationEnd3x3aPath, new AnimationResource(animationEnd3x3a, 280, 210, 0.0333333351f, animationEnd3x3aSize));

            var animationShadowStart3x3a = "3x3a_Shadow_Start";
            var animationShadowStart3x3aPath = "3x3a_Shadow_Start";
            var animationShadowStart3x3aSize = new Rectangle(0, 0, 1400, 630);
            Animations.Add(animationShadowStart3x3aPath, new AnimationResource(animationShadowStart3x3a, 280, 210, 0.0333333351f, animationShadowStart3x3aSize));

            var animationShadowEnd3x3a = "3x3a_Shadow_End";
            var animationShadowEnd3x3aPath = "3x3a_Shadow_End";
            var animationShadowEnd3x3aSize = new Rectangle(0, 0, 1400, 630);
            Animations.Add(animationShadowEnd3x3aPath, new AnimationResource(animationShadowEnd3x3a, 280, 210, 0.0333333351f, animationShadowEnd3x3aSize));

            // 1550 / 310 = 5 columns and 690 / 230 = 3 rows. A new set added here must follow the
            // same bare-name scheme and use keys not already registered above.
            var animationStart4x4a = "4x4a_Start";
            var animationStart4x4aPath = "4x4a_Start";
            var animationStart4x4aSize = new Rectangle(0, 0, 1550, 690);
            Animations.Add(animationStart4x4aPath, new AnimationResource(animationStart4x4a, 310, 230, 0.0333333351f, animationStart4x4aSize));

            var animationEnd4x4a = "4x4a_End";
            var animationEnd4x4aPath = "4x4a_End";
            var animationEnd4x4aSize = new Rectangle(0, 0, 1550, 690);
            Animations.Add(animationEnd4x4aPath, new AnimationResource(animationEnd4x4a, 310, 230, 0.0333333351f, animationEnd4x4aSize));

            var animationShadowStart4x4a = "4x4a_Shadow_Start";
            var animationShadowStart4x4aPath = "4x4a_Shadow_Start";
            var animationShadowStart4x4aSize = new Rectangle(0, 0, 1550, 690);
            Animations.Add(animationShadowStart4x4aPath, new AnimationResource(animationShadowStart4x4a, 310, 230, 0.0333333351f, animationShadowStart4x4aSize));

            // The dictionary is complete after this last Add, and nothing else in the class
            // modifies it.
            var animationShadowEnd4x4a = "4x4a_Shadow_End";
            var animationShadowEnd4x4aPath = "4x4a_Shadow_End";
            var animationShadowEnd4x4aSize = new Rectangle(0, 0, 1550, 690);
            Animations.Add(animationShadowEnd4x4aPath, new AnimationResource(animationShadowEnd4x4a, 310, 230, 0.0333333351f, animationShadowEnd4x4aSize));
		}

		#endregion

	}
}
