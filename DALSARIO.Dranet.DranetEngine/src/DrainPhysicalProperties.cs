/*
 * Holds the Manning coefficient source for drains and stores it in a versioned binary format.
 * Writing always uses version 2: a presence flag, then the coefficient object with its type.
 * Reading also accepts version 1, which held a single number and becomes a uniform coefficient.
 */
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.Materials;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine
{
	public class DrainPhysicalProperties:IMESSerialize
	{
		public int Version => 2;
		public IManningCoefficient ManningCoeffs { get; set; }

		public double ManningCoefficient(Drain dr)
		{
			return ManningCoeffs.Value(dr);
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			if (Version == 2)
			{
				Serialize2(writer);
			}
			else
			{
				throw new SerializeVersionNotFound(Version);
			}
		}

		private void Serialize2(BinaryWriter writer)
		{
			// The flag lets a null coefficient round-trip; on reading, false leaves ManningCoeffs
			// unchanged rather than setting it to null.
			writer.Write(ManningCoeffs != null);
			if (ManningCoeffs != null)
			{
				SerializeHelper.SerializeWithType(ManningCoeffs, writer);
			}
		}

		private void Deserialize1(BinaryReader reader)
		{
			var coeff = reader.ReadDouble();
			ManningCoeffs = new ManningCoefficientUniform(coeff);
		}
		
		private void Deserialize2(BinaryReader reader)
		{
			bool isManningCoeffsOK = reader.ReadBoolean();
			if (isManningCoeffsOK)
			{
				ManningCoeffs = SerializeHelper.DeserializeWithType<IManningCoefficient>(reader);
			}
		}
		
		public void Deserialize(BinaryReader reader)
		{
			// The version written by Serialize is read here first and picks the layout; any other
			// value throws.
			var version = reader.ReadInt32();
			switch (version)
			{
				case 1:
					Deserialize1(reader);
					break;
				case 2:
					Deserialize2(reader);
					break;
				default:
					throw new SerializeVersionNotFound(version);
			}
			
		}
	}
}
