/*
 * Describes one pump by the level range it works over and its pump type, serialized as start, end,
 * then type.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.Pump;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    public class PumpOL : ObservableObject, IMESSerializable
	{
		public PumpOL()
            : this(0, 0)
        {

        }

		public PumpOL(double startIL, double endIL)
		{
			StartLevel = startIL;
			EndLevel = endIL;
		}

		public PumpType PumpType { get { return Get<PumpType>(); } set { Set(value); } }

		public double StartLevel { get { return Get<double>(); } set { Set(value); } }

		public double EndLevel { get { return Get<double>(); } set { Set(value); } }

		#region IMESSerializable

		public uint Version { get { return 2; } }

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(StartLevel);
			writer.Write(EndLevel);
			writer.Write(PumpType);
		}

		/// <summary>
		/// Version 1 data has no pump type, so PumpType keeps its current value until
		/// PumpDesignData assigns its own stored type.
		/// </summary>
		public void Deserialize(IMESDeserializer reader, uint version)
		{
			StartLevel = reader.ReadDouble();
			EndLevel = reader.ReadDouble();

			if (version == 1)
				return;

			PumpType = reader.ReadObject<PumpType>();
        }

        #endregion IMESSerializable
	}
}
