/*
 * Holds the settings for an on-site detention check: a location from the region table, a terrain
 * type, two candidate PSD and SSR values and three check flags, with the ARI fixed at one hundred
 * years. UsedPSD and UsedSSR choose between each pair of candidates. Serialization keeps a version
 * switch, so files written before CheckAll existed still load.
 */
using GMap.NET;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD_Simplified;
using System;
using System.Linq;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    public class OSDCheckingMSMA2 : ObservableObject, IOSDChecking, IMESSerializable
    {
        public OSDCheckingMSMA2()
        {
            // The default location is the key of the first entry the region table returns.
            Location = RegionInMalaysia.GetAllLocations().First().Key;
            TerrainType = Terrain.Mild;
        }

        public string Location { get { return Get<string>(); } set { Set(value); } }

        public ARIValues ARI { get { return ARIValues.OneHundredYears; } }

		[Delegator(nameof(Location))]
		public string Region { get { return RegionInMalaysia.ContainsCity(Location); } }

		public Terrain TerrainType { get { return Get<Terrain>(); } set { Set(value); } }

		public double PSD { get { return Get<double>(); } set { Set(value); } }

		public double PSD2 { get { return Get<double>(); } set { Set(value); } }

		/// <summary>
		/// Picks the smaller of PSD and PSD2 and falls back to PSD when PSD2 is NaN: PSD 5 with
		/// PSD2 3 gives 3, and PSD 2 with PSD2 3 gives 2.
		/// </summary>
		[Delegator(nameof(PSD))]
		[Delegator(nameof(PSD2))]
		public double UsedPSD { get { return (!double.IsNaN(PSD2) && !(PSD < PSD2)) ? PSD2 : PSD; } }

		public double SSR { get; set; }

		public double SSR2 { get; set; }

		/// <summary>
		/// Picks the larger of SSR and SSR2, so 4 and 6 give 6.
		/// </summary>
		[Delegator(nameof(SSR))]
		[Delegator(nameof(SSR2))]
		public double UsedSSR { get { return !(SSR < SSR2) ? SSR : SSR2; } }

		public bool CheckAll { get { return Get<bool>(); } set { Set(value); } }

		public bool CheckSSR { get { return Get<bool>(); } set { Set(value); } }

		public bool CheckPSD { get { return Get<bool>(); } set { Set(value); } }

		#region IMESSerializable

		public uint Version { get { return 2; } }

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(Location);
			writer.Write(TerrainType);
			writer.Write(PSD);
			writer.Write(PSD2);
			writer.Write(SSR);
			writer.Write(SSR2);
			writer.Write(CheckPSD);
			writer.Write(CheckSSR);
			writer.Write(CheckAll);
		}

		/// <summary>
		/// Version 1 data ends after CheckSSR, so in that case CheckAll keeps its current value.
		/// </summary>
		public void Deserialize(IMESDeserializer reader, uint version)
		{
			Location = reader.ReadString();
			TerrainType = reader.ReadEnum<Terrain>();
			PSD = reader.ReadDouble();
			PSD2 = reader.ReadDouble();
			SSR = reader.ReadDouble();
			SSR2 = reader.ReadDouble();
			CheckPSD = reader.ReadBoolean();
			CheckSSR = reader.ReadBoolean();

			if (version == 1)
				return;

			CheckAll = reader.ReadBoolean();
		}

		#endregion IMESSerializable
	}
}
