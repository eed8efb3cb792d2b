/*
 * Holds a whole rational-method detention pond project. This covers the location and coordinates,
 * the catchment area, three storm ARIs with their IDF coefficients, the routing and pond settings,
 * and the pre-development, post-development and sizing objects, which are created with this
 * instance as parent. Changing an ARI refreshes that storm's coefficients from ARI_FCProvider.
 * SetLocation points the provider at the new place and refreshes all three storms. Setting
 * CatchmentArea pushes the total into PreDev and resets the pre- and post-development results.
 * Serialization writes version 104. Deserialization accepts versions 102 to 104, and versions 103
 * and below get a CCF correction on the coefficients.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using FC4UrbanCentre = DALSARIO.PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using static DALSARIO.PondCAD.Engine.DetPond_MSMA2.InflowHydrograph;

namespace DALSARIO.PondCAD.Project
{
    [System.ComponentModel.Description("Det. Pond Rational MSMA 2")]
    public class DetPondProject_MSMA2_Rational : IDetPondProject_MSMA2_Rational, IPMProject, System.ComponentModel.INotifyPropertyChanged, IARIIDF_MSMA2, IDetPond_MSMA2, IMESSerialize, IMESCopy<DetPondProject_MSMA2_Rational>
    {
        public string Name { get; set; } = string.Empty;
                
        /// <summary>
        /// Seven entries each. ResetGraphSetting restores these same defaults: every point shown,
        /// no value shown.
        /// </summary>
        public bool[] GraphShowPoint { get; set; } = new bool[7] { true, true, true, true, true, true, true };

        public bool[] GraphShowValue { get; set; } = new bool[7] { false, false, false, false, false, false, false };

        public DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCoefficient MinorIDFCoeff { get; set; }

        public DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCoefficient MajorIDFCoeff { get; set; }

        public DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCoefficient SecondaryIDFCoeff { get; set; }

        /// <summary>
        /// Defaults to 10, which matches the 10 pervious and 0 impervious area of PreDev's default
        /// catchment.
        /// </summary>
        private double catchmentArea = 10.0;

        /// <summary>
        /// The default ARIs are 2 years for the minor storm, 50 for the major and 100 for the
        /// secondary.
        /// </summary>
        private ARIValues ariMinor = ARIValues.TwoYears;

        private ARIValues ariMajor = ARIValues.FiftyYears;

        private ARIValues _ariSecondary = ARIValues.OneHundredYears;

        /// <summary>
        /// The provider and empty coefficient objects are created before the sub-objects, because
        /// those keep a reference to this instance. The coefficients are not filled from the
        /// provider here; that happens when SetLocation or an ARI setter runs. CCFApplicability is
        /// taken from the supplied IDF parameters.
        /// </summary>
        public DetPondProject_MSMA2_Rational(ParaIDF idf)
        {
            ARI_FCProvider = new FCProvider_MSMA2();

            MinorIDFCoeff = new Engine.IDF_MSMA2.IDFCoefficient();
            MajorIDFCoeff = new Engine.IDF_MSMA2.IDFCoefficient();
            SecondaryIDFCoeff = new Engine.IDF_MSMA2.IDFCoefficient();


            IDFParam = idf;
            PreDev = new DetPondPreDevelopment_MSMA2_Rational(this);
            PostDev = new DetPondPostDevelopment_MSMA2_Rational(this);
            PondSizing = new DetPondSizingDevelopment_MSMA2_Rational(this);
            ProjectProgress = ProjectStateEnum.Initial;
            OutletEqSettings = new Engine.DetPond_MSMA2.DischargeComputation.OutletEquationSettings();
            CCFApplicability = idf.CCFApplicability;
        }

        public Engine.DetPond_MSMA2.DischargeComputation.OutletEquationSettings OutletEqSettings { get; }

        public ParaIDF IDFParam { get; }
        
        public bool IsLegacyProject => true;

        public bool CanProceedToCalculation => true;

        public string ToolTip => null;
        
        public TcCalculationMethod PreDevTc { get; set; }

        public CCFApplicabilityEnum CCFApplicability { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        public void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        
        /// <summary>
        /// Any StormDesignType other than Minor, Major or Secondary throws NotImplementedException.
        /// GetIDFCoefficient below does the same.
        /// </summary>
        public ARIValues GetARI(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return ARIMinor;
                case StormDesignType.Major:
                    return ARIMajor;
                case StormDesignType.Secondary:
                    return ARISecondary;
            }
            throw new NotImplementedException();

        }

        public DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCoefficient GetIDFCoefficient(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return MinorIDFCoeff;
                case StormDesignType.Major:
                    return MajorIDFCoeff;
                case StormDesignType.Secondary:
                    return SecondaryIDFCoeff;
            }
            throw new NotImplementedException();
        }



        public ProjectStateEnum ProjectProgress { get; set; }

        public double PreliminaryIncrementalFactorToTc { get; set; }

        public int PreliminaryNumberOfTrial { get; set; }

        public double LevelPoolRoutingTimeStep { get; set; }

        public double FreeBoard { get; set; }

        public double PondArea { get; set; }

        public double MinPondArea { get; set; }

        /// <summary>
        /// Supplies the LocationIndex for MSMA2.Zones
        /// </summary>
        public int LocationIndex => this.ARI_FCProvider?.LocationIndex ?? -1;

        public Region region { get; set; }




        #region for Nearest Location

        public double LatitudeDeg { get; set; }
        public double LatitudeMin { get; set; }
        public double LatitudeSec { get; set; }

        /// <summary>
        /// Combines degrees, minutes and seconds into one value. Negative degrees are shifted by
        /// 360 and the minutes and seconds are still added, so -3° 30' 0" gives 356 + 0.5 = 356.5.
        /// Any NaN part gives NaN.
        /// </summary>
        public double Latitude
        {
            get
            {
                if (!double.IsNaN(LatitudeDeg) && !double.IsNaN(LatitudeMin) && !double.IsNaN(LatitudeSec))
                {
                    double latitude;
                    if (LatitudeDeg < 0)
                    {
                        latitude = 360 + LatitudeDeg;
                    }
                    else
                    {
                        latitude = LatitudeDeg;
                    }
                    return latitude
                        + LatitudeMin / 60
                        + LatitudeSec / 3600;
                }
                return double.NaN;
            }
        }

        public double LongitudeDeg { get; set; }
        public double LongitudeMin { get; set; }
        public double LongitudeSec { get; set; }

        public double Longitude
        {
            get
            {
                if (!double.IsNaN(LongitudeDeg) && !double.IsNaN(LongitudeMin) && !double.IsNaN(LongitudeSec))
                {
                    double longitude;
                    if (LongitudeDeg < 0)
                    {
                        longitude = 360 + LongitudeDeg;
                    }
                    else
                    {
                        longitude = LongitudeDeg;
                    }
                    return longitude
                        + LongitudeMin / 60
                        + LongitudeSec / 3600;
                }
                return double.NaN;
            }
        }

        public int NearestLocationIndex { get; set; }

        /// <summary>
        /// The getter has side effects: it sets NearestLocationIndex and distance. When any
        /// coordinate is NaN, or all six parts are zero, it returns an empty string and distance
        /// becomes NaN. Otherwise it returns "State - Location" from FC4UrbanCentre at the nearest
        /// index.
        /// </summary>
        public string NearestLocation
        {
            get
            {
                if (!double.IsNaN(Latitude) && !double.IsNaN(Longitude))
                {
                    if ((LatitudeDeg != 0) || (LatitudeSec != 0) || (LatitudeMin != 0) || (LongitudeDeg != 0) || (LongitudeMin != 0) || (LongitudeSec != 0))
                    {
                        NearestGaugeLocation cal = new NearestGaugeLocation(Latitude, Longitude);
                        cal.calculate();

                        NearestLocationIndex = cal.NearestLocation;

                        distance = cal.distance;

                        return FC4UrbanCentre.Instance.List[cal.NearestLocation].State + " - " + FC4UrbanCentre.Instance.List[cal.NearestLocation].Location;
                    }
                }
                distance = double.NaN;
                return string.Empty;
            }
        }

        public double distance { get; set; }

        #endregion


        /// <summary>
        /// Multiplies by 0.01, so CatchmentArea is in hectares. For example, 10 ha gives 0.1 km².
        /// </summary>
        public double CatchmentAreaKm2 => this.CatchmentArea * 0.01;

        /// <summary>
        /// The setter is not used while the object is being built, because the field is initialised
        /// directly. Each later assignment resets the PreDev and PostDev results and marks progress
        /// as InputChanged.
        /// </summary>
        public double CatchmentArea
        {
            get
            {
                return this.catchmentArea;
            }
            set
            {
                this.catchmentArea = value;
                this.PreDev.SubAreaProvider.TotalArea = this.catchmentArea;
                this.PreDev.ResetOutput();
                this.PostDev.ResetOutput();
                this.ProjectProgress = ProjectStateEnum.InputChanged;

            }
        }

        /// <summary>
        /// Each ARI setter refreshes only its own storm's coefficients from the provider.
        /// </summary>
        public ARIValues ARIMinor
        {
            get
            {
                return this.ariMinor;
            }
            set
            {
                this.ariMinor = value;
                this.UpdateMinorCoefficient();
            }
        }

        public ARIValues ARIMajor
        {
            get
            {
                return this.ariMajor;
            }
            set
            {
                this.ariMajor = value;
                this.UpdateMajorCoefficients();
            }
        }

        public ARIValues ARISecondary
        {
            get
            {
                return this._ariSecondary;
            }
            set
            {
                this._ariSecondary = value;
                this.UpdateSecondaryCoefficient();
            }
        }

        public DetPondPreDevelopment_MSMA2_Rational PreDev { get; }

        public DetPondPostDevelopment_MSMA2_Rational PostDev { get; }

        public DetPondSizingDevelopment_MSMA2_Rational PondSizing { get; }

        public FCProvider_MSMA2 ARI_FCProvider { get; set; }


        public void ResetGraphSetting()
        {
            this.GraphShowValue = new bool[7] { false, false, false, false, false, false, false };
            this.GraphShowPoint = new bool[7] { true, true, true, true, true, true, true };
        }

        /// <summary>
        /// This method is called 
        /// 1) When user select another Location in UI LocationUserControl
        /// 2) Deserialize
        /// 
        /// </summary>
        private void SetLocation()
        {
            // Reuses the current State and Location. Deserialization calls this right after
            // reading them.
            SetLocation(State, Location);
        }

        /// <summary>
        /// This method is called 
        /// 1) When user select another Location in UI LocationUserControl
        /// 2) Deserialize
        /// </summary>
        public void SetLocation(string state, string loc)
        {
            State = state;
            Location = loc;

            this.ProjectProgress = ProjectStateEnum.InputChanged;
            ARI_FCProvider.SetLocation(state, loc);//reset the CCFApplicability

            // Runs after the provider has moved to the new location, so all three coefficient sets
            // take that location's values.
            UpdateCoefficients();
        }

        public void UpdateMajorCoefficients()
        {
            MajorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(this.ARIMajor);
        }

        public void UpdateMinorCoefficient()
        {
            MinorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(this.ARIMinor);
        }
        public void UpdateSecondaryCoefficient()
        {
            SecondaryIDFCoeff.Coefficients = ARI_FCProvider.GetFC(this.ARISecondary);
        }
        /// <summary>
        /// Same effect as calling the three single-storm update methods.
        /// </summary>
        public void UpdateCoefficients()
        {
            MinorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(this.ARIMinor);
            MajorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(this.ARIMajor);
            SecondaryIDFCoeff.Coefficients = ARI_FCProvider.GetFC(this.ARISecondary);
        }

        public string State { get; set; } = string.Empty;

        public string Location { get; set; } = string.Empty;


        /// <summary>
        /// The order must match DeserializeVer102 followed by DeserializeVer103. The secondary ARI
        /// and its coefficients come last, after PreDevTc, so the older layout is kept as a prefix.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            Int32 version = 104;
            writer.Write(version);//100 was using double for ARI, 101 was using decimal.
            writer.Write(Name);
            writer.Write((int)this.ProjectProgress);
            writer.Write(this.PreliminaryIncrementalFactorToTc);
            writer.Write(this.PreliminaryNumberOfTrial);
            writer.Write(this.LevelPoolRoutingTimeStep);
            writer.Write(this.FreeBoard);
            writer.Write(this.PondArea);
            writer.Write(this.MinPondArea);
            writer.Write(this.State);
            writer.Write(this.Location);
            writer.Write(this.CatchmentArea);
            writer.Write((int)this.region);
            writer.Write((int)this.ARIMinor);
            writer.Write((int)this.ARIMajor);

            IMESSerializeHelper.Write(writer, MinorIDFCoeff);
            IMESSerializeHelper.Write(writer, MajorIDFCoeff);

            PreDev.Serialize(writer);
            PostDev.Serialize(writer);
            PondSizing.Serialize(writer);

            writer.Write((Int32)PreDevTc);
            writer.Write((int)this.ARISecondary);
            IMESSerializeHelper.Write(writer, SecondaryIDFCoeff);
        }
        /// <summary>
        /// SetLocation runs before the ARIs are read, so it computes coefficients from the ARI
        /// values current at that point. The stored minor and major coefficients read afterwards
        /// then replace them. The ARIs are assigned to their backing fields so the setters do not
        /// recompute those coefficients. In this layout the secondary ARI comes from
        /// PondSizing.SecOutlet_ARI and its coefficients from the provider.
        /// </summary>
        private void DeserializeVer102(System.IO.BinaryReader reader)
        {
            Name = reader.ReadString();
            ProjectProgress = (ProjectStateEnum)reader.ReadInt32();
            PreliminaryIncrementalFactorToTc = reader.ReadDouble();
            PreliminaryNumberOfTrial = reader.ReadInt32();
            LevelPoolRoutingTimeStep = reader.ReadDouble();
            FreeBoard = reader.ReadDouble();
            PondArea = reader.ReadDouble();
            MinPondArea = reader.ReadDouble();
            State = reader.ReadString();
            Location = StationCorrection.CorrectionToLocation(reader.ReadString());
            this.SetLocation();
            // The CatchmentArea setter resets the sub-object results and sets InputChanged.
            // SetLocation also sets InputChanged, so the ProjectProgress read above is
            // overwritten.
            CatchmentArea = reader.ReadDouble();
            region = (Region)reader.ReadInt32();
            ariMinor = (ARIValues)reader.ReadInt32();
            ariMajor = (ARIValues)reader.ReadInt32();

            MinorIDFCoeff = IMESSerializeHelper.Read<DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCoefficient>(reader);
            MajorIDFCoeff = IMESSerializeHelper.Read<DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCoefficient>(reader);
            PreDev.Deserialize(reader);
            PostDev.Deserialize(reader);
            PondSizing.Deserialize(reader);

            PreDevTc = (TcCalculationMethod)reader.ReadInt32();
            _ariSecondary = this.PondSizing.SecOutlet_ARI;
            SecondaryIDFCoeff.Coefficients = ARI_FCProvider.GetFC(_ariSecondary);
        }

        /// <summary>
        /// Version 104 has the same layout as version 103.
        /// </summary>
        private void DeserializeVer104(BinaryReader reader)
        {
            DeserializeVer103(reader);
        }

        /// <summary>
        /// After the version 102 part, the stored secondary ARI is pushed into PondSizing before
        /// its DoFinally runs. The coefficients set at the end of DeserializeVer102 are then
        /// replaced by the stored instance.
        /// </summary>
        private void DeserializeVer103(System.IO.BinaryReader reader)
        {
            DeserializeVer102(reader);
            _ariSecondary = (ARIValues)reader.ReadInt32();
            PostDev.DoFinally();
            PondSizing.SecOutlet_ARI = _ariSecondary;
            PondSizing.DoFinally();
            SecondaryIDFCoeff = IMESSerializeHelper.Read<DALSARIO.PondCAD.Engine.IDF_MSMA2.IDFCoefficient>(reader);
        }

        /// <summary>
        /// Applies CCFCorrection to all three coefficient sets for their ARIs and LocationIndex.
        /// LocationIndex is -1 when there is no provider.
        /// </summary>
        private void CorrectionForCCF()
        {
            //0.9.4.536
            CorrectionUtils.CCFCorrection(MinorIDFCoeff, this.ariMinor, this.LocationIndex);
            CorrectionUtils.CCFCorrection(MajorIDFCoeff, this.ARIMajor, this.LocationIndex);
            CorrectionUtils.CCFCorrection(SecondaryIDFCoeff, this.ARISecondary, this.LocationIndex);
        }

        /// <summary>
        /// The correction sits in finally, so it runs even when reading throws. It applies to every
        /// version of 103 or below, including lower versions that return early from the default
        /// branch.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            Int32 version = reader.ReadInt32();
            try
            {
                switch (version)
                {
                    case 102:
                        DeserializeVer102(reader);
                        break;
                    case 103:
                        DeserializeVer103(reader);
                        break;
                    case 104:
                        this.DeserializeVer104(reader);
                        break;
                    default: return;
                }
            }
            finally
            {
                //V1.9.4.536
                if (version <= 103)
                {
                    this.CorrectionForCCF();
                }
            }
        }







        /// <summary>
        /// Delegates to Copy.CopyObject. What gets copied depends on that helper.
        /// </summary>
        public void CopyTo(DetPondProject_MSMA2_Rational target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPondProject_MSMA2_Rational source)
        {
            Copy.CopyObject(source, this);
        }

    }
}
