/*
 * Holds a pump design: pumps with their operating level ranges and types, the highest and pumped
 * water levels and a configuration stage. TDH adds the head loss of the matching pump to the lift
 * from a water level. Much of the code migrates older saved formats, where a single pump type
 * stored for the whole design is copied onto every pump.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Parameters.Pump;
using System.Linq;
using System;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
	public class PumpDesignData : ObservableObject, IMESSerializable
    {
        public PumpDesignData()
        {
            Pumps = new PumpsOL();
        }


		public PumpsOL Pumps { get { return Get<PumpsOL>(); } set { Set(value); } }

		public int NumberOfPumps { get { return Pumps.Count(); } }

		public double HighestWaterLevel { get { return Get<double>(); } set { Set(value); } }

		/// <summary>
		/// Adds the head loss of the pump whose range holds il to the lift PumpedWaterLevel − il:
		/// pumped level 20, il 12 and a head loss of 1.5 give 9.5.
		/// </summary>
		public double TDH(double il)
		{
			return PumpedWaterLevel - il + GetPumpHeadLoss(il);
		}

		/// <summary>
		/// Returns the head loss of the first pump, in list order, whose StartLevel to EndLevel
		/// range holds il inclusively. Returns 0 if no pump matches or the matching pump has no
		/// type.
		/// </summary>
		public double GetPumpHeadLoss(double il)
		{
			foreach (PumpOL p in Pumps)
			{
				if (p.StartLevel <= il && il <= p.EndLevel)
				{
					return p.PumpType?.HeadLoss ?? 0;
				}
			}

			return 0;
		}

		public double PumpedWaterLevel { get { return Get<double>(); } set { Set(value); } }

		public PumpConfigStage PumpStage { get { return Get<PumpConfigStage>(); } set { Set(value); } }

		#region IMESSerializable

		public uint Version { get { return 5; } }

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(HighestWaterLevel);
			writer.Write(PumpedWaterLevel);
			writer.Write(PumpStage);
			writer.Write(Pumps);
		}

		/// <summary>
		/// Maps an old rising/falling pair to a range running from the rising start level to the
		/// falling start level.
		/// </summary>
		static PumpOL Convert(PumpPair pp)
		{
			return new PumpOL(pp.Rising.StartLevel, pp.Falling.StartLevel);
		}

		/// <summary>
		/// Handles versions 1 to 3. Versions 1 and 2 begin with the old pair list, which is
		/// converted into the existing Pumps, and an int and a double are skipped. Version 2 adds
		/// PumpStage, and version 3 replaces Pumps with a saved PumpsOL. Every path ends by copying
		/// the single stored pump type onto all pumps.
		/// </summary>
		private void DeserializeVerLessThan3(IMESDeserializer reader, uint version)
		{
			if (version == 1 || version == 2)
			{
				foreach (var pp in reader.ReadObject<Pumps>())
				{
					Pumps.Data.Add(Convert(pp));
				}
			}

			reader.ReadInt32();
			var pumpType = reader.ReadObject<PumpType>();
			reader.ReadDouble();
			HighestWaterLevel = reader.ReadDouble();
			PumpedWaterLevel = reader.ReadDouble();

			if (version == 1)
			{
				SetPumpType(pumpType);
				return;
			}

			PumpStage = reader.ReadEnum<PumpConfigStage>();

			if (version == 2)
			{
				SetPumpType(pumpType);
				return;
			}

			Pumps = reader.ReadObject<PumpsOL>();

			SetPumpType(pumpType);
		}

		private void SetPumpType(PumpType pumpType)
		{
			foreach (var p in Pumps.Data)
			{
				p.PumpType = pumpType;
			}
		}

		private void DeserializeVer4(IMESDeserializer reader)
		{
			var pumpType = reader.ReadObject<PumpType>();

			HighestWaterLevel = reader.ReadDouble();
			PumpedWaterLevel = reader.ReadDouble();
			PumpStage = reader.ReadEnum<PumpConfigStage>();
			Pumps = reader.ReadObject<PumpsOL>();

			SetPumpType(pumpType);
		}

		/// <summary>
		/// Version 5 stores the pump type inside each PumpOL, so nothing is copied here.
		/// </summary>
		public void Deserialize(IMESDeserializer reader, uint version)
		{
			if (version <= 3)
			{
				DeserializeVerLessThan3(reader, version);
				return;
			}

			if (version == 4)
			{
				DeserializeVer4(reader);
				return;
			}

			HighestWaterLevel = reader.ReadDouble();
			PumpedWaterLevel = reader.ReadDouble();
			PumpStage = reader.ReadEnum<PumpConfigStage>();
			Pumps = reader.ReadObject<PumpsOL>();
        }

        #endregion IMESSerializable
    }
}
