/*
 * Holds the height limits, berm length and three drain settings that bound automatic slopes, and
 * writes them to a binary stream in the version 3 layout. Deserialize reads a leading version
 * number and sends the rest of the stream to one of three readers. The older readers rebuild
 * values their layout lacks: version 1 turns one stored drain value into drains for all three
 * slope kinds and reuses the cut limit for slope-in. Version 2 is version 1 plus a slope-in
 * height. LegacyVDrainHandling is set to true before reading, so only version 3 data can turn it
 * off.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.EW3D.EWData
{
	public struct AutoSlopeLimitingInfo : IMESSerialize
	{
		public double CutMaxHeight;
		public double FillMaxHeight;
		public double SlopeInMaxHeight;
		public double BermLength; //for getting more smooth transition between slopes
		public ISlopeDrain SlopeOutCutDrain;
		public ISlopeDrain SlopeOutFillDrain;
		public ISlopeDrain SlopeInDrain;

		public bool LegacyVDrainHandling;

		/// <summary>
		/// Gives every slope kind a NoneDrain by delegating to the five-argument form.
		/// </summary>
		public AutoSlopeLimitingInfo(double cutMaxHeight, double fillMaxHeight, double slopeInHeight, double bermLength) 
			:this(cutMaxHeight, fillMaxHeight, slopeInHeight, bermLength, new NoneDrain())
		{ }

		/// <summary>
		/// Passes the one drain argument for cut, fill and slope-in, and sets legacy V-drain
		/// handling to true.
		/// </summary>
		public AutoSlopeLimitingInfo(double cutMaxHeight, double fillMaxHeight, double slopeInHeight, double bermLength, ISlopeDrain slopeDrain)
			: this(cutMaxHeight, fillMaxHeight, slopeInHeight, bermLength, true, slopeDrain, slopeDrain, slopeDrain)
		{ }

		public AutoSlopeLimitingInfo(double cutMaxHeight, double fillMaxHeight, double slopeInHeight, double bermLength,
			bool legacyVDrainHandling,
			ISlopeDrain slopeOutCutDrain, ISlopeDrain slopeOutFillDrain, ISlopeDrain slopeInDrain)
		{
			this.FillMaxHeight = fillMaxHeight;
			CutMaxHeight = cutMaxHeight;
			SlopeInMaxHeight = slopeInHeight;
			SlopeOutCutDrain = slopeOutCutDrain;
			SlopeOutFillDrain = slopeOutFillDrain;
			SlopeInDrain = slopeInDrain;
			BermLength = bermLength;
			LegacyVDrainHandling = legacyVDrainHandling;
		}

		public void Serialize(BinaryWriter writer)
		{
			// The version tag must match a case in Deserialize, and this field order (cut, fill,
			// berm, slope-in, flag, then three drains) is what DeserializeVer3 reads back, so both
			// must change together.
			writer.Write(3);
			writer.Write(CutMaxHeight);
			writer.Write(FillMaxHeight);
			writer.Write(BermLength);
			writer.Write(SlopeInMaxHeight);
			writer.Write(LegacyVDrainHandling);
			SerializeHelper.SerializeWithType(SlopeOutCutDrain, writer);
			SerializeHelper.SerializeWithType(SlopeOutFillDrain, writer);
			SerializeHelper.SerializeWithType(SlopeInDrain, writer);
		}

		public void Deserialize(BinaryReader reader)
		{
			// Versions 1 and 2 carry no flag, so it keeps this value unless DeserializeVer3
			// overwrites it.
			LegacyVDrainHandling = true;
			var version = reader.ReadInt32();
			switch (version)
			{
				case 1:
					this.DeserializeVer1(reader);
					break;
				case 2:
					this.DeserializeVer2(reader);
					break;
				case 3:
					this.DeserializeVer3(reader);
					break;
				default:
					// An unknown version throws before any field is read.
					throw new SerializeVersionNotFound(version);
			}
		}

		private void DeserializeVer3(BinaryReader reader)
		{
			this.CutMaxHeight = reader.ReadDouble();
			this.FillMaxHeight = reader.ReadDouble();
			this.BermLength = reader.ReadDouble();
			this.SlopeInMaxHeight = reader.ReadDouble();
			LegacyVDrainHandling = reader.ReadBoolean();
			this.SlopeOutCutDrain = SerializeHelper.DeserializeWithType<ISlopeDrain>(reader);
			this.SlopeOutFillDrain = SerializeHelper.DeserializeWithType<ISlopeDrain>(reader);
			this.SlopeInDrain = SerializeHelper.DeserializeWithType<ISlopeDrain>(reader);
		}
		/// <summary>
		/// Version 1 stores one double where the drains now are: 0.0 means no drain on any slope,
		/// and any other value becomes a V drain with that value as both of its first two arguments
		/// and 1, 1 after. For example, 0.5 gives three separate VSlopeDrain(0.5, 0.5, 1, 1)
		/// objects.
		/// </summary>
		private void DeserializeVer1(BinaryReader reader)
		{
			this.CutMaxHeight = reader.ReadDouble();
			this.FillMaxHeight = reader.ReadDouble();
			this.BermLength = reader.ReadDouble();
			var slopeDrain = reader.ReadDouble();
			if (slopeDrain==0.0)
            {
				SlopeOutCutDrain = new NoneDrain();
				SlopeOutFillDrain = new NoneDrain();
				SlopeInDrain = new NoneDrain();
            } else 
			{
				SlopeOutCutDrain = new VSlopeDrain(slopeDrain, slopeDrain, 1, 1);
				SlopeOutFillDrain = new VSlopeDrain(slopeDrain, slopeDrain, 1, 1);
				SlopeInDrain = new VSlopeDrain(slopeDrain, slopeDrain, 1, 1);
			}
			// The version 1 layout has no slope-in limit, so it falls back to the cut limit;
			// DeserializeVer2 overwrites it right after.
			this.SlopeInMaxHeight = this.CutMaxHeight;
		}

		private void DeserializeVer2(BinaryReader reader)
		{
			// The version 2 layout is the version 1 layout followed by one double for the slope-in
			// height.
			DeserializeVer1(reader);
			this.SlopeInMaxHeight = reader.ReadDouble();
		}
	}
}
