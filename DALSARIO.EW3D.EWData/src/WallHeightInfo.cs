/*
 * Holds two wall heights and interpolates linearly between them. It writes version 2, and version
 * 1 data stores a single height used for both ends.
 */
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.EW3D.EWData
{
	public class WallHeightInfo : IMESSerialize
	{
		public double ZLevel1 { get; private set; }
		public double ZLevel2 { get; private set; }

		/// <summary>
		/// t = 0 gives ZLevel1 and t = 1 gives ZLevel2, while values outside 0 to 1 extrapolate.
		/// For example, heights 10 and 14 at t = 0.25 give 11.
		/// </summary>
		public double ZLevel(double t)
		{
			return ZLevel1 + t * (ZLevel2 - ZLevel1);
		}

		public WallHeightInfo() : this(0, 0)
		{ }

		public WallHeightInfo(double zLevel1, double zLevel2)
		{
			ZLevel1 = zLevel1;
			ZLevel2 = zLevel2;
		}

		public void Deserialize(BinaryReader reader)
		{
			var ver = reader.ReadInt32();
			// Any version other than 1 is read as two doubles; an unknown version does not throw.
			if (ver == 1)
			{
				var height = reader.ReadDouble();
				ZLevel1 = height;
				ZLevel2 = height;
			}
			else
			{
				ZLevel1 = reader.ReadDouble();
				ZLevel2 = reader.ReadDouble();
			}

		}

		public void Serialize(BinaryWriter writer)
		{
			var ver = 2;
			writer.Write(ver);
			writer.Write(ZLevel1);
			writer.Write(ZLevel2);
		}
	}
}
