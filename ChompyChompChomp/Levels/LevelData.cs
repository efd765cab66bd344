/*
 * Turns one level asset, fetched from the content manager as a raw byte array, into usable fields:
 * two texture names, a hat name, an array of LevelBlock values and three integer lists for
 * pick-up, navigation and spawn points. Load reads the bytes in a fixed order: background string,
 * foreground string, block pairs, pick-up list, navigation list, spawn list, hat string. Whatever
 * writes the asset must use that same order. Every LevelBlock is built against the shared static
 * LevelCoordinates table. The instance fields stay null until Load runs and are set back to null
 * by Unload.
 */
using System.IO;
using LorlaZa.SandwichFramework.Resources;
using Microsoft.Xna.Framework;

namespace LorlaZa.ChompyChompChomp.Levels {
	/// <summary>
	/// This is the loaded level to be used per frame.
	/// </summary>
	sealed class LevelData : Resource {
		/// <summary>
		/// This is how the game spaces out the blocks.
		/// </summary>
		public static readonly Vector2[] LevelCoordinates = new Vector2[] {
			new Vector2(0,0), new Vector2(101,0), new Vector2(155,0), new Vector2(209,0), new Vector2(263,0), new Vector2(317,0), new Vector2(371,0), new Vector2(425,0), new Vector2(479,0), new Vector2(533,0), new Vector2(587,0), new Vector2(641,0), new Vector2(694,0), new Vector2(748,0), new Vector2(802,0), new Vector2(856,0), new Vector2(910,0), new Vector2(964,0), new Vector2(1018,0), new Vector2(1072,0), new Vector2(1126,0), new Vector2(1180,0), new Vector2(1280, 0),
			new Vector2(0,122), new Vector2(101,122), new Vector2(155,122), new Vector2(209,122), new Vector2(263,122), new Vector2(317,122), new Vector2(371,122), new Vector2(425,122), new Vector2(479,122), new Vector2(533,122), new Vector2(587,122), new Vector2(641,122), new Vector2(694,122), new Vector2(748,122), new Vector2(802,122), new Vector2(856,122), new Vector2(910,122), new Vector2(964,122), new Vector2(1018,122), new Vector2(1072,122), new Vector2(1126,122), new Vector2(1180,122), new Vector2(1280, 122),
			new Vector2(0,161), new Vector2(101,161), new Vector2(155,161), new Vector2(209,161), new Vector2(263,161), new Vector2(317,161), new Vector2(371,161), new Vector2(425,161), new Vector2(479,161), new Vector2(533,161), new Vector2(587,161), new Vector2(641,161), new Vector2(694,161), new Vector2(748,161), new Vector2(802,161), new Vector2(856,161), new Vector2(910,161), new Vector2(964,161), new Vector2(1018,161), new Vector2(1072,161), new Vector2(1126,161), new Vector2(1180,161), new Vector2(1280, 161),
			new Vector2(0,199), new Vector2(101,199), new Vector2(155,199), new Vector2(209,199), new Vector2(263,199), new Vector2(317,199), new Vector2(371,199), new Vector2(425,199), new Vector2(479,199), new Vector2(533,199), new Vector2(587,199), new Vector2(641,199), new Vector2(694,199), new Vector2(748,199), new Vector2(802,199), new Vector2(856,199), new Vector2(910,199), new Vector2(964,199), new Vector2(1018,199), new Vector2(1072,199), new Vector2(1126,199), new Vector2(1180,199), new Vector2(1280, 199),
			new Vector2(0,237), new Vector2(101,237), new Vector2(155,237), new Vector2(209,237), new Vector2(263,237), new Vector2(317,237), new Vector2(371,237), new Vector2(425,237), new Vector2(479,237), new Vector2(533,237), new Vector2(587,237), new Vector2(641,237), new Vector2(694,237), new Vector2(748,237), new Vector2(802,237), new Vector2(856,237), new Vector2(910,237), new Vector2(964,237), new Vector2(1018,237), new Vector2(1072,237), new Vector2(1126,237), new Vector2(1180,237), new Vector2(1280, 237),
			new Vector2(0,275), new Vector2(101,275), new Vector2(155,275), new Vector2(209,275), new Vector2(263,275), new Vector2(317,275), new Vector2(371,275), new Vector2(425,275), new Vector2(479,275), new Vector2(533,275), new Vector2(587,275), new Vector2(641,275), new Vector2(694,275), new Vector2(748,275), new Vector2(802,275), new Vector2(856,275), new Vector2(910,275), new Vector2(964,275), new Vector2(1018,275), new Vector2(1072,275), new Vector2(1126,275), new Vector2(1180,275), new Vector2(1280, 275),
			new Vector2(0,313), new Vector2(101,313), new Vector2(155,313), new Vector2(209,313), new Vector2(263,313), new Vector2(317,313), new Vector2(371,313), new Vector2(425,313), new Vector2(479,313), new Vector2(533,313), new Vector2(587,313), new Vector2(641,313), new Vector2(694,313), new Vector2(748,313), new Vector2(802,313), new Vector2(856,313), new Vector2(910,313), new Vector2(964,313), new Vector2(1018,313), new Vector2(1072,313), new Vector2(1126,313), new Vector2(1180,313), new Vector2(1280, 313),
			new Vector2(0,351), new Vector2(101,351), new Vector2(155,351), new Vector2(209,351), new Vector2(263,351), new Vector2(317,351), new Vector2(371,351), new Vector2(425,351), new Vector2(479,351), new Vector2(533,351), new Vector2(587,351), new Vector2(641,351), new Vector2(694,351), new Vector2(748,351), new Vector2(802,351), new Vector2(856,351), new Vector2(910,351), new Vector2(964,351), new Vector2(1018,351), new Vector2(1072,351), new Vector2(1126,351), new Vector2(1180,351), new Vector2(1280, 351),
			new Vector2(0,389), new Vector2(101,389), new Vector2(155,389), new Vector2(209,389), new Vector2(263,389), new Vector2(317,389), new Vector2(371,389), new Vector2(425,389), new Vector2(479,389), new Vector2(533,389), new Vector2(587,389), new Vector2(641,389), new Vector2(694,389), new Vector2(748,389), new Vector2(802,389), new Vector2(856,389), new Vector2(910,389), new Vector2(964,389), new Vector2(1018,389), new Vector2(1072,389), new Vector2(1126,389), new Vector2(1180,389), new Vector2(1280, 389),
			new Vector2(0,427), new Vector2(101,427), new Vector2(155,427), new Vector2(209,427), new Vector2(263,427), new Vector2(317,427), new Vector2(371,427), new Vector2(425,427), new Vector2(479,427), new Vector2(533,427), new Vector2(587,427), new Vector2(641,427), new Vector2(694,427), new Vector2(748,427), new Vector2(802,427), new Vector2(856,427), new Vector2(910,427), new Vector2(964,427), new Vector2(1018,427), new Vector2(1072,427), new Vector2(1126,427), new Vector2(1180,427), new Vector2(1280, 427),
			new Vector2(0,465), new Vector2(101,465), new Vector2(155,465), new Vector2(209,465), new Vector2(263,465), new Vector2(317,465), new Vector2(371,465), new Vector2(425,465), new Vector2(479,465), new Vector2(533,465), new Vector2(587,465), new Vector2(641,465), new Vector2(694,465), new Vector2(748,465), new Vector2(802,465), new Vector2(856,465), new Vector2(910,465), new Vector2(964,465), new Vector2(1018,465), new Vector2(1072,465), new Vector2(1126,465), new Vector2(1180,465), new Vector2(1280, 465),
			new Vector2(0,503), new Vector2(101,503), new Vector2(155,503), new Vector2(209,503), new Vector2(263,503), new Vector2(317,503), new Vector2(371,503), new Vector2(425,503), new Vector2(479,503), new Vector2(533,503), new Vector2(587,503), new Vector2(641,503), new Vector2(694,503), new Vector2(748,503), new Vector2(802,503), new Vector2(856,503), new Vector2(910,503), new Vector2(964,503), new Vector2(1018,503), new Vector2(1072,503), new Vector2(1126,503), new Vector2(1180,503), new Vector2(1280, 503),
			new Vector2(0,542), new Vector2(101,542), new Vector2(155,542), new Vector2(209,542), new Vector2(263,542), new Vector2(317,542), new Vector2(371,542), new Vector2(425,542), new Vector2(479,542), new Vector2(533,542), new Vector2(587,542), new Vector2(641,542), new Vector2(694,542), new Vector2(748,542), new Vector2(802,542), new Vector2(856,542), new Vector2(910,542), new Vector2(964,542), new Vector2(1018,542), new Vector2(1072,542), new Vector2(1126,542), new Vector2(1180,542), new Vector2(1280, 542),
			new Vector2(0,580), new Vector2(101,580), new Vector2(155,580), new Vector2(209,580), new Vector2(263,580), new Vector2(317,580), new Vector2(371,580), new Vector2(425,580), new Vector2(479,580), new Vector2(533,580), new Vector2(587,580), new Vector2(641,580), new Vector2(694,580), new Vector2(748,580), new Vector2(802,580), new Vector2(856,580), new Vector2(910,580), new Vector2(964,580), new Vector2(1018,580), new Vector2(1072,580), new Vector2(1126,580), new Vector2(1180,580), new Vector2(1280, 580),
			new Vector2(0,618), new Vector2(101,618), new Vector2(155,618), new Vector2(209,618), new Vector2(263,618), new Vector2(317,618), new Vector2(371,618), new Vector2(425,618), new Vector2(479,618), new Vector2(533,618), new Vector2(587,618), new Vector2(641,618), new Vector2(694,618), new Vector2(748,618), new Vector2(802,618), new Vector2(856,618), new Vector2(910,618), new Vector2(964,618), new Vector2(1018,618), new Vector2(1072,618), new Vector2(1126,618), new Vector2(1180,618), new Vector2(1280, 618),
			new Vector2(0,659), new Vector2(101,659), new Vector2(155,659), new Vector2(209,659), new Vector2(263,659), new Vector2(317,659), new Vector2(371,659), new Vector2(425,659), new Vector2(479,659), new Vector2(533,659), new Vector2(587,659), new Vector2(641,659), new Vector2(694,659), new Vector2(748,659), new Vector2(802,659), new Vector2(856,659), new Vector2(910,659), new Vector2(964,659), new Vector2(1018,659), new Vector2(1072,659), new Vector2(1126,659), new Vector2(1180,659), new Vector2(1280, 659),
			new Vector2(0,720), new Vector2(101,720), new Vector2(155,720), new Vector2(209,720), new Vector2(263,720), new Vector2(317,720), new Vector2(371,720), new Vector2(425,720), new Vector2(479,720), new Vector2(533,720), new Vector2(587,720), new Vector2(641,720), new Vector2(694,720), new Vector2(748,720), new Vector2(802,720), new Vector2(856,720), new Vector2(910,720), new Vector2(964,720), new Vector2(1018,720), new Vector2(1072,720), new Vector2(1126,720), new Vector2(1180,720), new Vector2(1280, 720),
			new Vector2(128, 142), new Vector2(182, 142), new Vector2(236, 142), new Vector2(290, 142), new Vector2(344, 142), new Vector2(398, 142), new Vector2(452, 142), new Vector2(506, 142), new Vector2(560, 142), new Vector2(614, 142), new Vector2(668, 142), new Vector2(721, 142), new Vector2(775, 142), new Vector2(829, 142), new Vector2(883, 142), new Vector2(937, 142), new Vector2(991, 142), new Vector2(1045, 142), new Vector2(1099, 142), new Vector2(1153, 142), 
			new Vector2(128, 180), new Vector2(182, 180), new Vector2(236, 180), new Vector2(290, 180), new Vector2(344, 180), new Vector2(398, 180), new Vector2(452, 180), new Vector2(506, 180), new Vector2(560, 180), new Vector2(614, 180), new Vector2(668, 180), new Vector2(721, 180), new Vector2(775, 180), new Vector2(829, 180), new Vector2(883, 180), new Vector2(937, 180), new Vector2(991, 180), new Vector2(1045, 180), new Vector2(1099, 180), new Vector2(1153, 180), 
			new Vector2(128, 218), new Vector2(182, 218), new Vector2(236, 218), new Vector2(290, 218), new Vector2(344, 218), new Vector2(398, 218), new Vector2(452, 218), new Vector2(506, 218), new Vector2(560, 218), new Vector2(614, 218), new Vector2(668, 218), new Vector2(721, 218), new Vector2(775, 218), new Vector2(829, 218), new Vector2(883, 218), new Vector2(937, 218), new Vector2(991, 218), new Vector2(1045, 218), new Vector2(1099, 218), new Vector2(1153, 218), 
			new Vector2(128, 256), new Vector2(182, 256), new Vector2(236, 256), new Vector2(290, 256), new Vector2(344, 256), new Vector2(398, 256), new Vector2(452, 256), new Vector2(506, 256), new Vector2(560, 256), new Vector2(614, 256), new Vector2(668, 256), new Vector2(721, 256), new Vector2(775, 256), new Vector2(829, 256), new Vector2(883, 256), new Vector2(937, 256), new Vector2(991, 256), new Vector2(1045, 256), new Vector2(1099, 256), new Vector2(1153, 256), 
			new Vector2(128, 294), new Vector2(182, 294), new Vector2(236, 294), new Vector2(290, 294), new Vector2(344, 294), new Vector2(398, 294), new Vector2(452, 294), new Vector2(506, 294), new Vector2(560, 294), new Vector2(614, 294), new Vector2(668, 294), new Vector2(721, 294), new Vector2(775, 294), new Vector2(829, 294), new Vector2(883, 294), new Vector2(937, 294), new Vector2(991, 294), new Vector2(1045, 294), new Vector2(1099, 294), new Vector2(1153, 294), 
			new Vector2(128, 332), new Vector2(182, 332), new Vector2(236, 332), new Vector2(290, 332), new Vector2(344, 332), new Vector2(398, 332), new Vector2(452, 332), new Vector2(506, 332), new Vector2(560, 332), new Vector2(614, 332), new Vector2(668, 332), new Vector2(721, 332), new Vector2(775, 332), new Vector2(829, 332), new Vector2(883, 332), new Vector2(937, 332), new Vector2(991, 332), new Vector2(1045, 332), new Vector2(1099, 332), new Vector2(1153, 332), 
			new Vector2(128, 370), new Vector2(182, 370), new Vector2(236, 370), new Vector2(290, 370), new Vector2(344, 370), new Vector2(398, 370), new Vector2(452, 370), new Vector2(506, 370), new Vector2(560, 370), new Vector2(614, 370), new Vector2(668, 370), new Vector2(721, 370), new Vector2(775, 370), new Vector2(829, 370), new Vector2(883, 370), new Vector2(937, 370), new Vector2(991, 370), new Vector2(1045, 370), new Vector2(1099, 370), new Vector2(1153, 370), 
			new Vector2(128, 408), new Vector2(182, 408), new Vector2(236, 408), new Vector2(290, 408), new Vector2(344, 408), new Vector2(398, 408), new Vector2(452, 408), new Vector2(506, 408), new Vector2(560, 408), new Vector2(614, 408), new Vector2(668, 408), new Vector2(721, 408), new Vector2(775, 408), new Vector2(829, 408), new Vector2(883, 408), new Vector2(937, 408), new Vector2(991, 408), new Vector2(1045, 408), new Vector2(1099, 408), new Vector2(1153, 408), 
			new Vector2(128, 446), new Vector2(182, 446), new Vector2(236, 446), new Vector2(290, 446), new Vector2(344, 446), new Vector2(398, 446), new Vector2(452, 446), new Vector2(506, 446), new Vector2(560, 446), new Vector2(614, 446), new Vector2(668, 446), new Vector2(721, 446), new Vector2(775, 446), new Vector2(829, 446), new Vector2(883, 446), new Vector2(937, 446), new Vector2(991, 446), new Vector2(1045, 446), new Vector2(1099, 446), new Vector2(1153, 446), 
			new Vector2(128, 484), new Vector2(182, 484), new Vector2(236, 484), new Vector2(290, 484), new Vector2(344, 484), new Vector2(398, 484), new Vector2(452, 484), new Vector2(506, 484), new Vector2(560, 484), new Vector2(614, 484), new Vector2(668, 484), new Vector2(721, 484), new Vector2(775, 484), new Vector2(829, 484), new Vector2(883, 484), new Vector2(937, 484), new Vector2(991, 484), new Vector2(1045, 484), new Vector2(1099, 484), new Vector2(1153, 484), 
			new Vector2(128, 523), new Vector2(182, 523), new Vector2(236, 523), new Vector2(290, 523), new Vector2(344, 523), new Vector2(398, 523), new Vector2(452, 523), new Vector2(506, 523), new Vector2(560, 523), new Vector2(614, 523), new Vector2(668, 523), new Vector2(721, 523), new Vector2(775, 523), new Vector2(829, 523), new Vector2(883, 523), new Vector2(937, 523), new Vector2(991, 523), new Vector2(1045, 523), new Vector2(1099, 523), new Vector2(1153, 523), 
			new Vector2(128, 561), new Vector2(182, 561), new Vector2(236, 561), new Vector2(290, 561), new Vector2(344, 561), new Vector2(398, 561), new Vector2(452, 561), new Vector2(506, 561), new Vector2(560, 561), new Vector2(614, 561), new Vector2(668, 561), new Vector2(721, 561), new Vector2(775, 561), new Vector2(829, 561), new Vector2(883, 561), new Vector2(937, 561), new Vector2(991, 561), new Vector2(1045, 561), new Vector2(1099, 561), new Vector2(1153, 561), 
			new Vector2(128, 599), new Vector2(182, 599), new Vector2(236, 599), new Vector2(290, 599), new Vector2(344, 599), new Vector2(398, 599), new Vector2(452, 599), new Vector2(506, 599), new Vector2(560, 599), new Vector2(614, 599), new Vector2(668, 599), new Vector2(721, 599), new Vector2(775, 599), new Vector2(829, 599), new Vector2(883, 599), new Vector2(937, 599), new Vector2(991, 599), new Vector2(1045, 599), new Vector2(1099, 599), new Vector2(1153, 599), 
			new Vector2(128, 639), new Vector2(182, 639), new Vector2(236, 639), new Vector2(290, 639), new Vector2(344, 639), new Vector2(398, 639), new Vector2(452, 639), new Vector2(506, 639), new Vector2(560, 639), new Vector2(614, 639), new Vector2(668, 639), new Vector2(721, 639), new Vector2(775, 639), new Vector2(829, 639), new Vector2(883, 639), new Vector2(937, 639), new Vector2(991, 639), new Vector2(1045, 639), new Vector2(1099, 639), new Vector2(1153, 639)
		};

		/// <summary>
		/// The coordinates of the level's corners. Used for borders.
		/// </summary>
		public static readonly Vector2[] Corners = new Vector2[] {
			new Vector2(101,122), new Vector2(1180,122), new Vector2(1180,659), new Vector2(101,659)
		};

		/// <summary>
		/// The background texture that is loaded in with the resource.
		/// </summary>
		public string BackgroundTexture;

		/// <summary>
		/// The frontal texture that is loaded in with the resource.
		/// </summary>
		public string ForegroundTexture;

		/// <summary>
		/// The hat the chompies wear in this level (Textures/Players/{Hat}/...).
		/// </summary>
		public string Hat;

		/// <summary>
		/// Contains the level blocks that are loaded in with the resource.
		/// </summary>
		public LevelBlock[] LevelBlocks;

		/// <summary>
		/// Contains the pick up navigation points that are loaded in with the resource.
		/// </summary>
		public int[] NavigationPoints;

		/// <summary>
		/// Contains the pick up points that are loaded in with the resource.
		/// </summary>
		public int[] PickUpPoints;

		/// <summary>
		/// Contains spawn points that are loaded in with the resource.
		/// </summary>
		public int[] SpawnPoints;

		/// <summary>
		/// Creates a LevelData instance.
		/// </summary>
		/// <param name="reader">The reader instance created before.</param>
		public LevelData(BinaryReader reader) {
		}

		/// <summary>
		/// This method loads in resources.
		/// </summary>
		/// <param name="name">The name of the resource, where it is located.</param>
		/// <param name="contentManager">The content manager to load from.</param>
		internal override void Load(string name, ResourceContentManager contentManager) {
			// The whole asset is loaded into memory as bytes first and then parsed through a
			// BinaryReader over a MemoryStream. The using block disposes the reader whether
			// parsing finishes or throws, and disposing the reader also closes the stream. A read
			// past the end of the bytes throws EndOfStreamException. Fields assigned before that
			// point keep their newly read values, and the later fields keep whatever they held
			// before.
			using (BinaryReader br = new BinaryReader(new MemoryStream(contentManager.Load<byte[]>(name)))) {
				// ReadString expects a 7-bit encoded length prefix followed by UTF-8 characters,
				// the layout BinaryWriter.Write(string) produces. The two texture names must
				// therefore be the very first two entries in the asset.
				BackgroundTexture = br.ReadString(); // well set the textures back
				// Reading this second string leaves the reader positioned at the four-byte block
				// count that starts the block section.
				ForegroundTexture = br.ReadString();

				// ReadInt32 consumes four little-endian bytes. The stored count is the number of
				// integers in the block section, not the number of blocks. A stored 10 gives 5
				// blocks, and the loop then reads 10 more integers, or 40 bytes. Integer division
				// drops any remainder, so a stored 7 gives 3 blocks and 6 integers are read. A
				// stored 0 or 1 gives an empty array, and reading moves straight on to the pick-up
				// count. A negative count makes the array allocation throw.
				LevelBlocks = new LevelBlock[br.ReadInt32() / 2]; // divide by two because each block is stored as two values
				// Each pass consumes exactly two integers, so the block section occupies 4 bytes
				// of count plus 8 bytes per block.
				for (int i = 0; i < LevelBlocks.Length; i++) {
					// Within each pair the first integer is always taken as the element position,
					// so the asset must store it before the layer position.
					int elementPosition = br.ReadInt32();
					// The second integer of the pair is passed as the layer position. Swapping the
					// two values in the asset would silently pass them to LevelBlock the other way
					// round, with no error raised here.
					int layerPosition = br.ReadInt32();
					// Every block receives the same static LevelCoordinates array instance, along
					// with its own pair of integers. Nothing in this method checks the two
					// integers against the length of that array, so any range checking is left to
					// LevelBlock.
					LevelBlocks[i] = new LevelBlock(LevelCoordinates, elementPosition, layerPosition); // essentially, build around the LevelCoordinates array
				}

				// Unlike the block section, this count is the number of entries itself: a stored 3
				// means three integers follow, or 12 bytes. A stored 0 creates an empty array. The
				// loop is then skipped and the next four bytes are read as the navigation count.
				PickUpPoints = new int[br.ReadInt32()]; // get the pick up points
				// The loop runs exactly PickUpPoints.Length times, so the bytes consumed here are
				// fixed by the count just read.
				for (int i = 0; i < PickUpPoints.Length; i++) {
					// Values are stored as read, with no range or duplicate check, so two equal
					// entries remain as two separate elements.
					PickUpPoints[i] = br.ReadInt32(); // read them back in
				}

				// Navigation points use the same count-then-values layout as pick-up points. Their
				// position depends on the pick-up count. With 2 pick-up points, the pick-up
				// section takes 4 + 2 × 4 = 12 bytes, so this count starts 12 bytes after the
				// pick-up count.
				NavigationPoints = new int[br.ReadInt32()];
				// A zero count gives an empty array here too, and reading continues at the spawn
				// count.
				for (int i = 0; i < NavigationPoints.Length; i++) {
					// Each entry is one four-byte integer read in sequence, so element i sits 4 ×
					// i bytes after this section's count.
					NavigationPoints[i] = br.ReadInt32();
				}

				// Spawn points are the last of the three integer lists and follow the same layout.
				// For example, a stored 4 reads 16 bytes of values after the 4-byte count.
				SpawnPoints = new int[br.ReadInt32()]; // get our spawn points back
				// If the asset ends before all spawn values are read, EndOfStreamException is
				// thrown here. Hat then keeps its value from before this call.
				for (int i = 0; i < SpawnPoints.Length; i++) {
					// Like the other lists, the values are kept as plain integers, and their
					// meaning is left to the code that reads SpawnPoints.
					SpawnPoints[i] = br.ReadInt32();
				}

				// The hat name is read only after every count and value, so its offset depends on
				// all four counts above. It uses the same length-prefixed string format as the
				// texture names. Any bytes left after this string are not read.
				Hat = br.ReadString(); // the hat is stored last
			}
		}

		/// <summary>
		/// This method unloads resources.
		/// </summary>
		internal override void Unload() {
			// Chained assignment sets all three string fields to null in one statement. The static
			// LevelCoordinates and Corners tables are left alone, because they are readonly and
			// shared by every instance.
			BackgroundTexture = ForegroundTexture = Hat = null;
			// Clearing this reference makes the blocks unreachable from this object. Any other
			// holder of the array or its blocks still keeps them.
			LevelBlocks = null;
			// After Unload, any code that reads these arrays sees null until Load runs again.
			NavigationPoints = null;
			// Load assigns all seven instance fields afresh, so a later Load fully restores this
			// state from the asset bytes.
			PickUpPoints = SpawnPoints = null;
		}
	}
}
