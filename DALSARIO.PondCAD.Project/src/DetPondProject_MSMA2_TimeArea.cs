/*
 * Holds the whole state of a time-area detention pond project: location, three design-storm return
 * periods with their IDF coefficients, pond settings, and the pre-development, post-development
 * and pond-sizing parts, each built with this object as parent. Setting a state and location
 * resolves a location index, points the coefficient provider at the location, reloads all three
 * coefficient sets and chooses a rainfall region. Changing one ARI reloads only its own set.
 * Latitude and longitude are assembled from degree, minute and second parts to find the nearest
 * gauge location. Projects are written in layout 105 and read from layouts 102 to 105; files at
 * version 104 or below get a CCF correction on their coefficients after loading.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using System;
using System.Collections.Generic;
using DALSARIO.Parameters;
using System.ComponentModel;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.Utilities.Interface;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    [Description("Det. Pond Time Area MSMA 2")]
    /// <summary>
    /// MSMA 2 Time-Area method
    /// </summary>
    public class DetPondProject_MSMA2_TimeArea : IDetPondProject_MSMA2_TimeArea, IPMProject, INotifyPropertyChanged, IARIIDF_MSMA2, IDetPond_MSMA2, IMESSerialize, IMESCopy<DetPondProject_MSMA2_TimeArea>
    {
        /// <summary>
        /// Order matters. The provider and coefficient objects exist before the parts are built.
        /// PreDev's constructor already computes Tc against this partly built project and sets
        /// ProjectProgress, which is reset to None afterwards. LocationIndex starts at -1 until
        /// SetLocation resolves a location.
        /// </summary>
        public DetPondProject_MSMA2_TimeArea(ParaIDF idf)
        {
            LocationIndex = -1;
            ARI_FCProvider = new FCProvider_MSMA2();
            MinorIDFCoeff = new IDFCoefficient();
            MajorIDFCoeff = new IDFCoefficient();
            SecondaryIDFCoeff = new IDFCoefficient();
            IDFParam = idf;
            PreDev = new DetPondPreDevelopment_MSMA2_TimeArea(this);
            PostDev = new DetPondPostDevelopment_MSMA2_TimeArea(this);
            PondSizing = new DetPondSizingDevelopment_MSMA2_TimeArea(this);
            ProjectProgress = ProjectStateEnum.None;
            OutletEqSettings = new OutletEquationSettings();
            CCFApplicability = idf.CCFApplicability;
        }

        #region IPMProject Member

        /// <summary>
        /// Project Name
        /// </summary>
        public String Name { get; set; } = String.Empty;


        /// <summary>
        /// Seventeen flags, all true. ResetGraphSetting rebuilds this array and GraphShowValue with
        /// the same length and defaults.
        /// </summary>
        public bool[] GraphShowPoint { get; set; } = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };

        public bool[] GraphShowValue { get; set; } = new bool[17];




        #endregion

        #region IDrylandDrage Member
        /// <summary>
        /// Project Progress
        /// </summary>
        public ProjectStateEnum ProjectProgress { get; set; }
        /// <summary>
        /// Preliminary Incremental Factor
        /// </summary>
        public double PreliminaryIncrementalFactorToTc { get; set; }
        /// <summary>
        /// Preliminary Number Of Trial
        /// </summary>
        public int PreliminaryNumberOfTrial { get; set; }
        /// <summary>
        /// Level Routing Time Step
        /// </summary>
        public double LevelPoolRoutingTimeStep { get; set; }
        /// <summary>
        /// Free Board
        /// </summary>
        public double FreeBoard { get; set; }
        /// <summary>
        /// Estimated Pond Area
        /// </summary>
        public double PondArea { get; set; }
        /// <summary>
        /// Minimum Pond Area
        /// </summary>
        public double MinPondArea { get; set; }

        /// <summary>
        /// State
        /// </summary>
        public String State { get; set; } = String.Empty;
        /// <summary>
        /// Location
        /// </summary>
        public String Location { get; set; } = String.Empty;

        /// <summary>
        /// Changed only by SetLocation, and only when both state and location are non-empty.
        /// </summary>
        public int LocationIndex { get; private set; }


        public Region region { get; set; }

        public double LatitudeDeg { get; set; }
        public double LatitudeMin { get; set; }
        public double LatitudeSec { get; set; }
        /// <summary>
        /// Degrees plus minutes/60 plus seconds/3600. For example, 3°9'36" gives 3 + 0.15 + 0.01 =
        /// 3.16. A negative degree part has 360 added before the minutes and seconds, so -1°30'0"
        /// gives 359.5. Any NaN part gives NaN.
        /// </summary>
        public double Latitude
        {
            get
            {
                if (!(double.IsNaN(LatitudeDeg) || double.IsNaN(LatitudeMin) || double.IsNaN(LatitudeSec)))
                {

                    return (LatitudeDeg >= 0 ? LatitudeDeg : 360 + LatitudeDeg) + LatitudeMin / 60.0 + LatitudeSec / 3600.0;
                }
                return double.NaN;
            }
        }
        public double LongitudeDeg { get; set; }
        public double LongitudeMin { get; set; }
        public double LongitudeSec { get; set; }
        /// <summary>
        /// Built the same way as Latitude, including the 360 offset for negative degrees.
        /// </summary>
        public double Longitude
        {
            get
            {
                if (!(double.IsNaN(LongitudeDeg) || double.IsNaN(LongitudeMin) || double.IsNaN(LongitudeSec)))
                {
                    return (LongitudeDeg >= 0 ? LongitudeDeg : 360 + LongitudeDeg) + LongitudeMin / 60.0 + LongitudeSec / 3600.0;
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// Written as a side effect of reading NearestLocation.
        /// </summary>
        public int NearestLocationIndex { get; set; }

        /// <summary>
        /// Each read reruns the gauge search and stores the found index and distance. All six
        /// coordinate parts equal to zero count as unset: the result is empty and the distance is
        /// NaN. The label is "State - Location" from the urban-centre list entry at the found
        /// index.
        /// </summary>
        public String NearestLocation
        {
            get
            {
                if (!(double.IsNaN(Latitude) || double.IsNaN(Longitude)))
                {
                    if (LatitudeDeg == 0 && LatitudeSec == 0 && LatitudeMin == 0 && LongitudeDeg == 0 && LongitudeMin == 0 && LongitudeSec == 0)
                    {
                        distance = double.NaN;
                        return String.Empty;
                    }
                    NearestGaugeLocation calc = new NearestGaugeLocation(Latitude, this.Longitude);
                    calc.calculate();
                    NearestLocationIndex = calc.NearestLocation;
                    this.distance = calc.distance;
                    return FC4UrbanCentre.Instance.List[calc.NearestLocation].State + " - " + FC4UrbanCentre.Instance.List[calc.NearestLocation].Location;
                }
                distance = double.NaN;
                return String.Empty;
            }
        }


        public double distance { get; set; }

        /// <summary>
        /// Predevelopment time of concentration
        /// </summary>
        public TcCalculationMethod PreDevTc { get; set; }


        public CCFApplicabilityEnum CCFApplicability { get; set; }


        public double PrevDevManning { get; set; }


        /// <summary>
        /// Converts hectares to km² (1 ha = 0.01 km²), so 10 ha gives 0.1.
        /// </summary>
        public double CatchmentAreaKm2
        {
            get { return CatchmentArea * 0.01; }
        }

        /// <summary>
        /// The initializer bypasses the setter, so PreDev's sub-area total is not set from this
        /// default. The setter is what keeps the two values in step.
        /// </summary>
        private double catchmentArea = 10;

        /// <summary>
        /// In hectare
        /// </summary>
        public double CatchmentArea
        {
            get { return catchmentArea; }
            set
            {
                catchmentArea = value;
                PreDev.SubAreaProvider.TotalArea = catchmentArea;
            }
        }

        /// <summary>
        /// ARI
        /// </summary>
        public ARIValues ARIMinor
        {
            get { return ariMinor; }
            // Each ARI setter reloads only the matching coefficient set from the provider.
            // Deserialization writes the backing fields instead, so stored coefficients are not
            // replaced.
            set
            {
                ariMinor = value;
                this.UpdateMinorCoefficients();
            }
        }

        private ARIValues ariMinor = ARIValues.TwoYears;

        /// <summary>
        /// ARI
        /// </summary>
        public ARIValues ARIMajor
        {
            get { return ariMajor; }
            set
            {
                ariMajor = value;

                this.UpdateMajorCoefficients();
            }
        }

        private ARIValues ariMajor = ARIValues.FiftyYears;

        public ARIValues ARISecondary
        {
            get { return _ariSecondary; }
            set
            {
                _ariSecondary = value;
                this.UpdateSecondaryCoefficient();
            }
        }

        public IDFCoefficient MinorIDFCoeff { get; set; }

        public IDFCoefficient MajorIDFCoeff { get; set; }

        public IDFCoefficient SecondaryIDFCoeff { get; set; }

        /// <summary>
        /// Get-only parts, each created once in the constructor.
        /// </summary>
        public DetPondPreDevelopment_MSMA2_TimeArea PreDev { get; } 
        public DetPondPostDevelopment_MSMA2_TimeArea PostDev { get; }
        public DetPondSizingDevelopment_MSMA2_TimeArea PondSizing { get; }

        public FCProvider_MSMA2 ARI_FCProvider { get; set; }


        ARIValues _ariSecondary = ARIValues.OneHundredYears;
        #endregion

        #region IDrylandDrage Member


        public void ResetGraphSetting()
        {
            GraphShowValue = new bool[17];
            GraphShowPoint = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
        }

        /// <summary>
        /// Only the key "Isochrone" has an effect; any other key is ignored.
        /// </summary>
        public void OnChanged(String key)
        {
            if (key == "Isochrone")
            {
                this.OnIsochroneChanged();
            }
        }


        /// <summary>
        /// Clears pre- and post-development outputs; pond sizing is left as it is.
        /// </summary>
        public void OnIsochroneChanged()
        {
            PreDev.ResetOutput();
            PostDev.ResetOutput();
        }


        private void SetLocation()
        {

            this.SetLocation(State, Location);
        }

        /// <summary>
        /// Always sets ProjectProgress to ParameterSet. If either string is empty, LocationIndex
        /// keeps its previous value, but the provider, coefficients and region are still updated
        /// from the given strings.
        /// </summary>
        public void SetLocation(String state, String loc)
        {
            State = state;
            Location = loc;
            ProjectProgress = ProjectStateEnum.ParameterSet;
            if (!String.IsNullOrEmpty(state) && !String.IsNullOrEmpty(Location))
            {
                FCDetail detail = FC4UrbanCentre.Instance.Find(state, Location);
                int index = FC4UrbanCentre.Instance.GetIndex(detail);
                LocationIndex = index;
            }
            this.ARI_FCProvider.SetLocation(state, loc);
            UpdateCoefficients();
            this.setRegionBasedOnLocation();
        }

        public void UpdateMajorCoefficients()
        {
            MajorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(ARIMajor);
        }

        public void UpdateSecondaryCoefficient()
        {
            SecondaryIDFCoeff.Coefficients = ARI_FCProvider.GetFC(ARISecondary);
        }

        public void UpdateMinorCoefficients()
        {
            MinorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(ARIMinor);
        }

        public void UpdateCoefficients()
        {
            MinorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(ARIMinor);
            MajorIDFCoeff.Coefficients = ARI_FCProvider.GetFC(ARIMajor);
            SecondaryIDFCoeff.Coefficients = ARI_FCProvider.GetFC(ARISecondary);
        }


        /// <summary>
        /// Exact, case-sensitive comparisons. A state not listed here leaves region at its previous
        /// value.
        /// </summary>
        public void setRegionBasedOnLocation()
        {
            if (State == "Terrengganu" || State == "Kelantan")
            {
                region = Region.TerengganuKelantan;
            }
            else if (State == "Johor" || State == "Negeri Sembilan" || State == "Malacca" || State == "Selangor" || State == "Pahang")
            {
                region = Region.JohorNegeriSembilanMalaccaSelangorPahang;
            }
            else if (State == "Perak" || State == "Kedah" || State == "Penang" || State == "Perlis")
            {
                region = Region.PerakKedahPenangPerlis;
            }
            else if (State == "Kuala Lumpur")
            {
                region = Region.UrbanAreaKualaLumpur;
            }
            else if (State == "Sarawak")
            {
                region = Region.BorneoRegion1;
            }
            else if (State == "Brunei")
            {
                region = Region.BruneiAirport;
            }
            else if (State == "Sabah")
            {
                region = Region.Sabah;
            }
        }


        #endregion

        #region IMESSerialize Member

        /// <summary>
        /// Layout 105. DeserializeVer104 reads the fields in exactly this order, with the three
        /// parts last.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            const int ver = 105;

            writer.Write(ver);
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
            writer.Write((int)region);
            writer.Write((int)ARIMinor);
            writer.Write((int)ARIMajor);
            
            IMESSerializeHelper.Write(writer, MinorIDFCoeff);
            IMESSerializeHelper.Write(writer, MajorIDFCoeff);
            writer.Write((int)PreDevTc);
            writer.Write(PrevDevManning);

            writer.Write((int)ARISecondary);
            IMESSerializeHelper.Write(writer, SecondaryIDFCoeff);

            PreDev.Serialize(writer);
            PostDev.Serialize(writer);
            PondSizing.Serialize(writer);
        }

        /// <summary>
        /// Versions 105 and 104 share one layout. They differ only in that Deserialize applies the
        /// CCF correction to 104 and not to 105.
        /// </summary>
        void DeserializeVer105(BinaryReader reader)
        {
            DeserializeVer104(reader);
        }

        void DeserializeVer104(BinaryReader reader)
        {
            Name = reader.ReadString();

            this.ProjectProgress = (ProjectStateEnum)reader.ReadInt32();
            this.PreliminaryIncrementalFactorToTc = reader.ReadDouble();
            this.PreliminaryNumberOfTrial = reader.ReadInt32();
            this.LevelPoolRoutingTimeStep = reader.ReadDouble();
            this.FreeBoard = reader.ReadDouble();
            this.PondArea = reader.ReadDouble();
            this.MinPondArea = reader.ReadDouble();

            this.State = reader.ReadString();
            // The stored location name goes through StationCorrection before it is used.
            this.Location = StationCorrection.CorrectionToLocation(reader.ReadString());
            // SetLocation overwrites ProjectProgress and reloads all coefficients from the
            // provider. The saved progress is restored here, and the stored coefficients read
            // below replace the reloaded ones.
            ProjectStateEnum savedProgress = this.ProjectProgress;
            SetLocation();
            this.ProjectProgress = savedProgress;

            // Assigned to the field, so the setter's update of PreDev's sub-area total does not
            // run here.
            this.catchmentArea = reader.ReadDouble();

            region = (Region)reader.ReadInt32();
            // Fields rather than properties, so the ARI setters do not reload coefficients over
            // the stored ones.
            ariMinor = (ARIValues)reader.ReadInt32();
            ariMajor = (ARIValues)reader.ReadInt32();
            MinorIDFCoeff = IMESSerializeHelper.Read<IDFCoefficient>(reader);
            MajorIDFCoeff = IMESSerializeHelper.Read<IDFCoefficient>(reader);
            PreDevTc = (TcCalculationMethod)reader.ReadInt32();
            PrevDevManning = reader.ReadDouble();

            _ariSecondary = (ARIValues)reader.ReadInt32();
            SecondaryIDFCoeff = IMESSerializeHelper.Read<IDFCoefficient>(reader);

            PreDev.Deserialize(reader);
            PostDev.Deserialize(reader);
            PondSizing.Deserialize(reader);
        }

        /// <summary>
        /// The 102 layout places the three parts right after the catchment area, ahead of region,
        /// ARIs and coefficients. It stores no secondary ARI.
        /// </summary>
        void DeserializeVer102(BinaryReader reader)
        {
            Name = reader.ReadString();

            this.ProjectProgress = (ProjectStateEnum)reader.ReadInt32();
            this.PreliminaryIncrementalFactorToTc = reader.ReadDouble();
            this.PreliminaryNumberOfTrial = reader.ReadInt32();
            this.LevelPoolRoutingTimeStep = reader.ReadDouble();
            this.FreeBoard = reader.ReadDouble();
            this.PondArea = reader.ReadDouble();
            this.MinPondArea = reader.ReadDouble();

            this.State = reader.ReadString();
            this.Location = StationCorrection.CorrectionToLocation(reader.ReadString());

            ProjectStateEnum savedProgress = this.ProjectProgress;
            SetLocation();
            this.ProjectProgress = savedProgress;

            this.catchmentArea = reader.ReadDouble();

            this.PreDev.Deserialize(reader);
            this.PostDev.Deserialize(reader);
            this.PondSizing.Deserialize(reader);

            region = (Region)reader.ReadInt32();
            ariMinor = (ARIValues)reader.ReadInt32();
            ariMajor = (ARIValues)reader.ReadInt32();
            MinorIDFCoeff = IMESSerializeHelper.Read<IDFCoefficient>(reader);
            MajorIDFCoeff = IMESSerializeHelper.Read<IDFCoefficient>(reader);
            PreDevTc = (TcCalculationMethod)reader.ReadInt32();
            PrevDevManning = reader.ReadDouble();

            // With no stored secondary ARI, it is taken from the pond-sizing part, which has just
            // been read. Its coefficients are fetched from the provider.
            this._ariSecondary = PondSizing.SecOutlet_ARI;
            this.SecondaryIDFCoeff.Coefficients = ARI_FCProvider.GetFC(this._ariSecondary);
        }

        /// <summary>
        /// The 103 layout is the 102 layout followed by the secondary ARI and coefficients. These
        /// overwrite the values that DeserializeVer102 derived.
        /// </summary>
        void DeserializeVer103(BinaryReader reader)
        {
            this.DeserializeVer102(reader);

            _ariSecondary = (ARIValues)reader.ReadInt32();
            this.SecondaryIDFCoeff = IMESSerializeHelper.Read<IDFCoefficient>(reader);
        }

        /// <summary>
        /// Versions outside 102–105 read nothing beyond the version number.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            Int32 ver = reader.ReadInt32();
            try
            {
                switch (ver)
                {
                    case 102:
                        DeserializeVer102(reader);
                        break;
                    case 103:
                        DeserializeVer103(reader);
                        break;
                    case 104:
                        DeserializeVer104(reader);
                        break;
                    case 105:
                        DeserializeVer105(reader);
                        break;
                }
            }
            finally
            {
                // Inside finally, so it runs even if reading throws. It applies to every version
                // number of 104 or less, including ones no case above handled.
                if (ver <= 104)
                {
                    this.CorrectionForCCF();
                }
            }
        }

        /// <summary>
        /// Each coefficient set is corrected together with its own ARI and the resolved location
        /// index, so LocationIndex must already be set by SetLocation.
        /// </summary>
        private void CorrectionForCCF()
        {
            CorrectionUtils.CCFCorrection(this.MinorIDFCoeff, this.ARIMinor, this.LocationIndex);
            CorrectionUtils.CCFCorrection(this.MajorIDFCoeff, this.ARIMajor, this.LocationIndex);
            CorrectionUtils.CCFCorrection(this.SecondaryIDFCoeff, this.ARISecondary, this.LocationIndex);
        }
        #endregion

        #region IMESCopy<DetPondProject_MSMA2_TimeArea> Member

        public void CopyTo(DetPondProject_MSMA2_TimeArea target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<DetPondProject_MSMA2_TimeArea>(this, target);
        }

        #endregion

        #region IMESCopy<DetPondProject_MSMA2_TimeArea> Member

        public void CopyFrom(DetPondProject_MSMA2_TimeArea source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<DetPondProject_MSMA2_TimeArea>(source, this);
        }

        #endregion

        #region IPDAImporter Member


        public bool IsLegacyProject { get { return true; } }

        public bool CanProceedToCalculation { get { return true; } }

        public string ToolTip { get { return null; } }

        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        public void OnPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Any storm type other than Minor, Major or Secondary throws ArgumentOutOfRangeException;
        /// GetARI below follows the same rule.
        /// </summary>
        public IDFCoefficient GetIDFCoefficient(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    {
                        return this.MinorIDFCoeff;


                    }
                case StormDesignType.Major:
                    {
                        return this.MajorIDFCoeff;


                    }
                case StormDesignType.Secondary:
                    {
                        return this.SecondaryIDFCoeff;
                    }
            }

            throw new ArgumentOutOfRangeException(nameof(stormDesignType));
        }

        public ARIValues GetARI(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    {
                        return this.ARIMinor;


                    }
                case StormDesignType.Major:
                    {
                        return this.ARIMajor;


                    }
                case StormDesignType.Secondary:
                    {
                        return this.ARISecondary;
                    }
            }

            throw new ArgumentOutOfRangeException(nameof(stormDesignType));
        }

        public OutletEquationSettings OutletEqSettings { get; }
        public ParaIDF IDFParam { get; }
    }
}
