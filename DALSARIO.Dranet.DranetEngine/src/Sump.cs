/*
 * A drainage sump node identified by its Mark. Equality and hashing use only Mark, and setting
 * GroundLevel raises PropertyChanged. Serialize writes version 4: position, mark, ground level and
 * depth below invert. Streams of versions 1 to 3 are still read, and their thickness values are
 * read and discarded. Thickness, FloorThickness, FixedSize and Size are never written.
 */
using System.ComponentModel;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities;

namespace DALSARIO.Dranet.DranetEngine
{
	public class Sump : IGravityNode, Utilities.Interface.IMESSerialize
	{
		public int Version => 4;

		public override bool Equals(object obj)
		{
			// Comparing with null or an object of another type returns false.
			var b = obj as Sump;
			if (b == null)
				return false;
			// Sumps with the same Mark are equal even at different positions.
			return Mark == b.Mark;
		}

		public override int GetHashCode()
		{
			// The hash comes from Mark, so changing Mark while the sump sits in a hash set or
			// dictionary makes it unfindable.
			return Mark.GetHashCode();
		}

		public override string ToString()
		{
			// Mark followed by the position formatted by PointD with the "0.00" format.
			return Mark + ":" + Position.ToString("0.00");
		}

		public PointD Position { get; set; }

		public double DepthBelowInvert { get; set; }

		public string Mark { get; set; }

		private double _groundLevel;

		public double GroundLevel
		{
			get { return _groundLevel; }
			set
			{
				_groundLevel = value;
				// Raised on every assignment, even when the value does not change.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(GroundLevel)));
			}
		}
		public double Thickness { get; set; }
		public double FloorThickness { get; set; }

		public double FixedSize { get; set; }
		public double Size { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;


		public Sump() : this("")
		{ }

		public Sump(string mark)
		{
			Mark = mark;
		}



		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			Serialize4(writer);
		}

		void Serialize4(BinaryWriter writer)
		{
			Position.Serialize(writer);
			writer.Write(Mark);
			writer.Write(GroundLevel);
			writer.Write(DepthBelowInvert);
		}

		void Deserialize4(BinaryReader reader)
		{
			//Version 4, no thickness.
			var p = new PointD();
			p.Deserialize(reader);
			Position = p;
			Mark = reader.ReadString();
			GroundLevel = reader.ReadDouble();
			DepthBelowInvert = reader.ReadDouble();

		}

		void Deserialize3(BinaryReader reader)
		{
			Deserialize2(reader);
			// Version 3 adds DepthBelowInvert after the version 2 fields.
			DepthBelowInvert = reader.ReadDouble();
		}

		void Deserialize2(BinaryReader reader)
		{
			Deserialize1(reader);
			// This extra double is read only to advance the stream past it.
			var thick = reader.ReadDouble();
		}

		void Deserialize1(BinaryReader reader)
		{
			var p = new PointD();
			p.Deserialize(reader);
			Position = p;
			Mark = reader.ReadString();
			GroundLevel = reader.ReadDouble();
			// The thickness is read and dropped so the next field starts at the right byte.
			var thick = reader.ReadDouble();
		}

		public void Deserialize(BinaryReader reader)
		{
			var version = reader.ReadInt32();
			switch (version)
			{
				case 1:
					Deserialize1(reader);
					break;
				case 2:
					Deserialize2(reader);
					break;
				case 3:
					Deserialize3(reader);
					break;
				case 4:
					Deserialize4(reader);
					break;
				default:
					// Unknown versions throw SerializeVersionNotFound before anything is read.
					throw new SerializeVersionNotFound(version);
			}
		}
	}
}
