/*
 * Stores the slope ratios for cut, fill and slope-in, together with an auto-slope mode and a slope
 * direction, and writes them in a version 3 layout. Each older reader calls the one before it and
 * then reads what its version added: version 2 adds two enum ints, and version 3 adds the slope-in
 * ratio.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.EW3D.EWData
{
	public struct CutFillRatio : IMESSerialize
	{
		public double CutRatio;
		public double FillRatio;
		public double SlopeInRatio;
		public AutoSlope AutoSlope;
		public Direction SlopeDirection;

		public CutFillRatio(double cutRatio, double fillRatio, double slopeInRatio, AutoSlope autoSlope, Direction slopeDirection)
		{
			SlopeInRatio = slopeInRatio;
			CutRatio = cutRatio;
			FillRatio = fillRatio;
			this.AutoSlope = autoSlope;
			SlopeDirection = slopeDirection;
		}

		public void Serialize(BinaryWriter writer)
		{
			var ver = 3;
			writer.Write(ver);
			writer.Write(CutRatio);
			writer.Write(FillRatio);
			writer.Write((int)AutoSlope);
			writer.Write((int)SlopeDirection);
			writer.Write(SlopeInRatio);
		}

		public void Deserialize(BinaryReader reader)
		{
			// These defaults cover fields an older layout lacks. SlopeInRatio copies the default
			// 1.5 here, so versions 1 and 2 keep 1.5 even after the stored cut ratio replaces
			// CutRatio. Version 1 leaves AutoSlope and SlopeDirection as they were before the
			// call.
			CutRatio = 1.5;
			FillRatio = 2;
			SlopeInRatio = CutRatio;
			var ver = reader.ReadInt32();
			switch (ver)
			{
				case 1:
					deserialize1(reader);
					break;
				case 2:
					deserialize2(reader);
					break;
				case 3:
					deserialize3(reader);
					break;
				default:
					throw new SerializeVersionNotFound(ver);
			}
		}

		private void deserialize3(BinaryReader reader)
		{
			deserialize2(reader);
			SlopeInRatio = reader.ReadDouble();
		}

		private void deserialize2(BinaryReader reader)
		{
			deserialize1(reader);
			AutoSlope = (AutoSlope)reader.ReadInt32();
			SlopeDirection = (Direction)reader.ReadInt32();
			// A stored Boundary direction is read as Out, with auto slope switched off.
			if (SlopeDirection == Direction.Boundary)
			{
				SlopeDirection = Direction.Out;
				AutoSlope = AutoSlope.No;
			}
		}

		private void deserialize1(BinaryReader reader)
		{
			CutRatio = reader.ReadDouble();
			FillRatio = reader.ReadDouble();
		}
	}
}
