using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.IO;
using System.Linq;


namespace DALSARIO.PondCAD.Project
{
	/// <summary>
	/// Post Development for OSD Method
	/// </summary>
	public sealed class OSDPostDevelopment : BaseOSDDevelopment, IMESSerialize, IMESCopy<OSDPostDevelopment>
	{
		/// <summary>
		/// an input of Overland Flow Path Length in metre
		//The length of the overland flow path is determined by measuring the horizontal distance between the most hydraulicaly distant part of the catchment and the inlet
		//Obtain from plan
		/// </summary>
		public double OverlandFlowPathLength
		{
			// Every input setter calls ResetOutput so cached intensity, discharge and non-custom
			// runoff coefficients are recomputed on next use.
			get { return L; }
			set { L = value; ResetOutput(); }
		}

		/// <summary>
		/// an input of Overland Surface Slope
		//The slope is calculated by dividing the difference of maximum and minimum ground level in metric (m AHD) by the horizontal distance measurement for this overland flow path.
		//Select from plan
		//Enter SLOPE as a dimensionless ratio S (eg obtain surface slope by converting from a %).
		/// </summary>
		public double OverlandSurfaceSlope
		{
			get { return S; }
			// Zero or negative slopes are replaced by 0.001 so the overland travel time
			// calculation always receives a positive slope; the getter then returns 0.001, not the
			// value assigned.
			set { S = value; if (S <= 0) S = 0.001; ResetOutput(); }
		}

		/// <summary>
		/// an input of Manning roughness
		//Use Manning roughness typically 0.3 for grassland and 0.03 to 0.05 for pavement 
		//Manning roughness of 0.05 shall be used for impervious surfaces and 0.15 for pervious surfaces. 
		/// </summary>
		public double ManningRoughness 
		{ 
			get { return n; } 
			set { n = value; ResetOutput(); } 
		}

		/// <summary>
		/// an input of Drainage Length
		/// </summary>
		public double DrainageLength
		{
			get { return L1; }
			set { L1 = value; ResetOutput();  }
		}

		/// <summary>
		/// an input of Drain Velocity
		/// Pipeflow velocity should be assessed using Mannings equation
		/// </summary>
		public double DrainVelocity
		{
			get { return V; }
			set { V = value; ResetOutput();  }
		}

        /// <summary>
        /// an output of Overland Sheet Flow Travel Time
        /// </summary>
        public double OverlandSheetFlowTravelTime
        {
            get
            {
					// Recomputed on every read from the current length, slope and roughness;
					// nothing is cached here.
					OverlandFTC ftc = new OverlandFTC()
					{
						L = this.OverlandFlowPathLength,
						S = this.OverlandSurfaceSlope,
						n = this.ManningRoughness
					};
					ftc.Calculate();
					return ftc.Value;
				}
        }

        /// <summary>
        /// an output of Drain Time
        /// </summary>
        public double DrainTime
        {
            get
            {
					// Recomputed on every read from the current drainage length and velocity.
					PipeFTC ftc = new PipeFTC()
					{
						L = this.DrainageLength,
						V = this.DrainVelocity
					};
					ftc.Calculate();
					return ftc.Value;
				}
        }

        /// <summary>
        /// an output of raw Time of Concentration.
        /// If user doesn't edit the Tc, this value will be used directly.
        /// If user edited the Tc, this value is only shown for reference purpose.
        /// </summary>
        public override double RawTC
        {
            // Raw time of concentration is the sum of drain time and overland travel time, e.g. 5
            // min + 3 min gives 8 min.
            get { return this.DrainTime + this.OverlandSheetFlowTravelTime; }
        }

        /// <summary>
        /// input of Manning roughness
        /// </summary>
        private double n = 0.03;

        /// <summary>
        /// input of Overland Flow Path Length
        /// </summary>
        private double L = 10;

        /// <summary>
        /// input of Overland Surface Slope
        /// </summary>
        private double S = 2;

        /// <summary>
        /// input of Drainage Length
        /// </summary>
        private double L1 = 350;

        /// <summary>
        /// input of Drain Velocity
        /// </summary>
        private double V = 1;

        /// <summary>
        /// to indicate that input is enabled in UI.
        /// </summary>
        public bool InputEnabled { get; set; }

        public OSDPostDevelopment(IOSDProject parent, Engine.IDF.IDFCalculator idfCalc, double defaultImpArea, double defaultPervArea)
			:base(parent, idfCalc)
		{
			// Setting the areas also clears CustomFD and resets outputs; the areas must be in
			// place before the time of concentration is derived below.
			ImperviousCatchmentArea = defaultImpArea;
			PerviousCatchmentArea = defaultPervArea;
			CustomFD = false;
			// Runs after the areas are set so tc starts from the raw value of the default inputs
			// and the IDF calculator is loaded with it.
			GetTimeConcentration();
		}

		public void ResetOutput()
		{
			base.ResetOutput();
		}

		#region Serialization

		public void Serialize(System.IO.BinaryWriter writer)
		{
			// Only version 3 is written; versions 1 and 2 are read-only formats.
			int ver = 3;
			writer.Write(ver);
			this.SerializeVer3(writer);
		}

		private void SerializeVer3(BinaryWriter writer)
		{
			// Field order here must match DeserializeVer3 exactly; any change needs a new version
			// number.
			writer.Write(this.OverlandFlowPathLength);
			writer.Write(this.OverlandSurfaceSlope);
			writer.Write(this.ManningRoughness);

			writer.Write(this.DrainageLength);
			writer.Write(this.DrainVelocity);

			// tc is written raw and TimeOfConcentration after it; on reading, the property setter
			// replaces a stored zero with RawTC.
			writer.Write(this.tc);
			writer.Write(this.TimeOfConcentration);

			writer.Write((int)this.ARI);
			writer.Write(this.RainfallDepth);
			writer.Write((int)this.RCCImpv);
			writer.Write(this.RCCGraphTypeImp);
			writer.Write((int)this.RCCPerv);
			writer.Write(this.RCCGraphTypePerv);

			writer.Write(this.PerviousCatchmentArea);
			writer.Write(this.RunoffCoeff_Perv);
			writer.Write(this.IsCustomRunoffCoeff_Pre);

			writer.Write(this.ImperviousCatchmentArea);
			writer.Write(this.RunoffCoeff_Impv);
			writer.Write(this.IsCustomRunoffCoeff_Impv);

			writer.Write(this.Coeff_a);
			writer.Write(this.Coeff_b);
			writer.Write(this.Coeff_c);
			writer.Write(this.Coeff_d);

			writer.Write(this.CustomCoefficient);

			// The user intensity is nullable, so it goes through the helper that records whether a
			// value is present.
			SerializeHelper.Serialize(writer, this.userIntensity);

			writer.Write(this.InputEnabled);
        }

        public void Deserialize(System.IO.BinaryReader reader)
		{
			int version = reader.ReadInt32();
			switch (version)
			{
				// An unknown version reads nothing further and leaves all current values as they
				// are.
				default:
					break;
				case 1:
					this.DeserializeVer1(reader);
					break;
				case 2:
					this.DeserializeVer2(reader);
					break;
				case 3:
					DeserializeVer3(reader);
					break;
			}
		}

		private void DeserializeVer3(BinaryReader reader)
		{
			// Assigning through properties runs their side effects, so a stored slope of zero or
			// less comes back as 0.001 and each setter resets outputs.
			this.OverlandFlowPathLength = reader.ReadDouble();
			this.OverlandSurfaceSlope = reader.ReadDouble();
			this.ManningRoughness = reader.ReadDouble();

			this.DrainageLength = reader.ReadDouble();
			this.DrainVelocity = reader.ReadDouble();

			this.tc = reader.ReadDouble();
			this.TimeOfConcentration = reader.ReadDouble();

			this.ARI = (Engine.ARIValues)reader.ReadInt32();
			// Setting RainfallDepth marks the depth as custom, so a loaded depth always counts as
			// custom.
			this.RainfallDepth = reader.ReadDouble();
			this.RCCImpv = (Engine.OSD.RCCValues)reader.ReadInt32();
			this.RCCGraphTypeImp = reader.ReadInt32();
			this.RCCPerv = (Engine.OSD.RCCValues)reader.ReadInt32();
			this.RCCGraphTypePerv = reader.ReadInt32();

			// The area setters clear CustomFD, and the Fd value itself is not stored, so after
			// loading Fd always falls back to OriginalFd.
			this.PerviousCatchmentArea = reader.ReadDouble();
			this.RunoffCoeff_Perv = reader.ReadDouble();
			this.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();

			this.ImperviousCatchmentArea = reader.ReadDouble();
			this.RunoffCoeff_Impv = reader.ReadDouble();
			this.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

			// The coefficient setters set CustomCoefficient to true; the stored flag read just
			// after then overwrites it.
			this.Coeff_a = reader.ReadDouble();
			this.Coeff_b = reader.ReadDouble();
			this.Coeff_c = reader.ReadDouble();
			this.Coeff_d = reader.ReadDouble();

			this.CustomCoefficient = reader.ReadBoolean();

			this.userIntensity = SerializeHelper.DeserializeNullableDouble(reader);

			this.InputEnabled = reader.ReadBoolean();
        }

        private void DeserializeVer1(BinaryReader reader)
		{
			// The first two doubles of version 1 are read only to advance the stream.
			reader.ReadDouble();   // pass it
			reader.ReadDouble();   // pass it
			// Cached results are written straight to the fields, bypassing setters, so no reset
			// clears them.
			this.runoffCImpv = reader.ReadDouble();
			this.runoffCPerv = reader.ReadDouble();
			this.discharge = reader.ReadDouble();
			this.intensity = reader.ReadDouble();
		}

		private void DeserializeVer2(BinaryReader reader)
		{
			// Version 2 has the same layout as version 1.
			DeserializeVer1(reader);
		}
		#endregion

		#region IMESCopy<OSDPostDevelopment> メンバ

		public void CopyTo(OSDPostDevelopment target)
		{
			// Copying is done by the shared Copy helper for this type.
			Utilities.Interface.Copy.CopyObject<OSDPostDevelopment>(this, target);
		}

		public void CopyFrom(OSDPostDevelopment source)
		{
			Utilities.Interface.Copy.CopyObject<OSDPostDevelopment>(source, this);
		}

		#endregion
	}
}
