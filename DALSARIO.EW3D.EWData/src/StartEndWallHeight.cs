using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.EW3D.EWData {
	/// <summary>
	/// The class that define the wall height of a structure
	/// </summary>
	public class StartEndWallHeight : IMESSerialize {
		/// <summary>
		/// The wall height relative to platform or Z0 based
		/// </summary>
		public WallHeightInfo RelativeHeight { get; set; }

		/// <summary>
		/// The absolute wall height
		/// </summary>
		public WallHeightInfo AbsoluteHeight { get; set; }

		/// <summary>
		/// How the wall height at start/end is defined
		/// </summary>
		public SlopeStartHeightConfig SlopeStartHeight { get; set; }

		#region constructors

		/// <summary>
		/// Default constructor to a non valid Start end wall height
		/// </summary>
		public StartEndWallHeight() : this(SlopeStartHeightConfig.UseNeigbor, new WallHeightInfo(), new WallHeightInfo()) { }

		/// <summary>
		/// Constructor for a relative height type defined start end wall height
		/// </summary>
		/// <param name="relativeWallHeight1">The relative wallheight at start</param>
		/// <param name="relativeWallHeight2">the relative wallheight at end</param>
		public StartEndWallHeight(double relativeWallHeight1, double relativeWallHeight2) : this(SlopeStartHeightConfig.UseRelativeHeight, new WallHeightInfo(relativeWallHeight1, relativeWallHeight2), new WallHeightInfo()) { }

		/// <summary>
		/// Constructor to a specific SlopeStartHeightConfig
		/// </summary>
		/// <param name="slopeStartHeight"></param>
		public StartEndWallHeight(SlopeStartHeightConfig slopeStartHeight, WallHeightInfo relHeight, WallHeightInfo absHeight) {
			// A default-constructed instance is serializable because both height objects are
			// always created, even when unused by the chosen config.
			SlopeStartHeight = slopeStartHeight;
			RelativeHeight = relHeight;
			AbsoluteHeight = absHeight;
		}

		#endregion

		#region serialization

		/// <summary>
		/// Version 1 stored a single height, so it is applied to both start and end and the mode
		/// falls back to UseNeigbor.
		/// </summary>
		private void DeserializeVer1(BinaryReader reader) {
			var wale = reader.ReadDouble();
			RelativeHeight = new WallHeightInfo(wale, wale);
			AbsoluteHeight = new WallHeightInfo();
			SlopeStartHeight = SlopeStartHeightConfig.UseNeigbor;
		}

		private void DeserializeVer2(BinaryReader reader) {
			// The boolean stored by version 2 is read and dropped so the reader stays aligned; the
			// mode is then reset to UseNeigbor.
			reader.ReadBoolean();
			RelativeHeight.Deserialize(reader);
			AbsoluteHeight.Deserialize(reader);
			SlopeStartHeight = SlopeStartHeightConfig.UseNeigbor;
		}

		private void DeserializeVer3(BinaryReader reader) {
			// From version 3 the mode is stored as its int value, so reordering
			// SlopeStartHeightConfig members would change what old files mean.
			SlopeStartHeight = (SlopeStartHeightConfig)reader.ReadInt32();
			// Deserializes into the existing height objects, so they must be non-null before
			// reading; every constructor guarantees this.
			RelativeHeight.Deserialize(reader);
			AbsoluteHeight.Deserialize(reader);
		}

		/// <summary>
		/// Deserialize from a byte stream
		/// </summary>
		/// <param name="reader"></param>
		public void Deserialize(BinaryReader reader) {
			// Each stream begins with an int version tag; unknown versions throw rather than read
			// misaligned data.
			switch (reader.ReadInt32()) {
				case 1: DeserializeVer1(reader); break;
				case 2: DeserializeVer2(reader); break;
				case 3: DeserializeVer3(reader); break;
				default:
					throw new System.NotImplementedException();
			}
		}

		/// <summary>
		/// Export to a binary writer
		/// </summary>
		/// <param name="writer"></param>
		public void Serialize(BinaryWriter writer) {
			// Always writes the newest layout; a new format needs a bumped tag here and a matching
			// read branch.
			var version = 3;
			writer.Write(version);
			writer.Write((int)SlopeStartHeight);
			RelativeHeight.Serialize(writer);
			AbsoluteHeight.Serialize(writer);
		}

		#endregion
	}
}
