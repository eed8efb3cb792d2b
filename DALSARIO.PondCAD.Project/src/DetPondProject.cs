/*
 * Central model of a detention pond design project. It holds the location, rainfall depth,
 * adjustment factor Fd, catchment area, minor and major ARIs and their four coefficients, and owns
 * the pre-development, post-development and pond-sizing parts. Setters chain into one another: a
 * new LocationIndex resets RainfallDepth to the location's 2P24H value, which in turn resets Fd
 * from location, depth and PreDev's rounded Tc. Changing an ARI reloads its default coefficients
 * from ARI_FCProvider, while UpdateFC pushes the current ones back as user-defined. Deserialize
 * reads a version-102 stream in the order Serialize writes it, then re-applies the location while
 * keeping the loaded depth, Fd and progress.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Project
{
    [Description("Det. Pond MSMA 1")]
    public class DetPondProject : IDetPondProject, IPMProject, INotifyPropertyChanged, Utilities.Interface.IMESSerialize, Utilities.Interface.IMESCopy<DetPondProject>
    {
        #region Dynamic Data
        public string Name { set; get; } = string.Empty;
        /// <summary>
        /// Sixteen flags, all shown by default. ResetGraphSetting restores the same values, and
        /// GraphShowValue starts as sixteen false flags.
        /// </summary>
        public bool[] GraphShowPoint { get; set; } = new bool[] {true, true, true, true, true,
                                                                    true, true, true, true, true,
                                                                    true, true, true, true, true,
                                                                    true};
        public bool[] GraphShowValue { get; set; } = new bool[16];

        public string State { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        #endregion

        #region Static Data
        public DetPondProject(ParaIDF idf)
        {
            // Setting -1 runs the cascade with no location, so RainfallDepth and Fd both become 0.
            // It must run before PreDev exists, because OriginalFd only reads PreDev when an index
            // is set.
            LocationIndex = -1;
            ARI_FCProvider = new FCProvider();
            IDFParam = idf;
            // PreDev computes its Tc in its constructor from the catchmentArea field default of 10
            // ha. The CatchmentArea setter relies on PreDev, so PreDev must be created before that
            // setter is used.
            PreDev = new DetPondPreDevelopment(this);
            PostDev = new DetPondPostDevelopment(this);
            PondSizing = new DetPondSizingDevelopment(this);
            // This is set last, so it overrides the Incomplete state written by PreDev's
            // constructor.
            ProjectProgress = (ProjectStateEnum)(-999);
        }

        public ParaIDF IDFParam { get; }
        public bool IsLegacyProject => true;

        public string ToolTip => null;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Output
        /// <summary>
        /// Secondary storms take the ARI chosen for the pond sizing's secondary outlet, and any
        /// other storm type throws.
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
                    return PondSizing.SecOutlet_ARI;

                default:
                    throw new NotImplementedException();
            }
        }

        public ProjectStateEnum ProjectProgress { set; get; }
        public double FreeBoard { set; get; }
        public double PondArea { set; get; }
        public bool CanProceedToCalculation => true;
        public double MinPondArea { set; get; }
        #endregion

        #region Bulk Enter & Refers to Location
        public int LocationIndex
        {
            get => _locationIndex;
            // Assigning an index resets RainfallDepth to the location's value, which in turn
            // resets Fd, so custom values for both are lost.
            private set
            {
                _locationIndex = value;
                RainfallDepth = OriginalRainfallDepth;
            }
        }

        #endregion

        #region Bulk Enter & Refers to Location & 2P24H

        public double RainfallDepth
        {
            get => rainfallDepth;
            set
            {
                rainfallDepth = value;
                Fd = OriginalFd;
            }
        }
        /// <summary>
        /// Depth for the selected urban centre, or 0 when no location is set (index below zero).
        /// </summary>
        public double OriginalRainfallDepth => LocationIndex >= 0 ? FC4UrbanCentre.Instance.List[LocationIndex].Value2P24H : 0;
        /// <summary>
        /// Exact double comparison, so any difference from the location value counts as custom.
        /// </summary>
        public bool CustomRainfallDepth => RainfallDepth != OriginalRainfallDepth;
        #endregion

        #region Catchment Area - User Input Parameter
        /// <summary>
        /// One hectare is 0.01 km², so the default 10 ha gives 0.1 km².
        /// </summary>
        public double CatchmentAreaKm2 => CatchmentArea * 0.01;
        /// <summary>
        /// Catchment Area in Ha
        /// </summary>
        public double CatchmentArea
        {
            set
            {
                catchmentArea = value;
                // The total area is forwarded to PreDev's sub-area provider, and the project is
                // marked incomplete.
                PreDev.SubAreaProvider.TotalArea = catchmentArea;
                ProjectProgress = ProjectStateEnum.Incomplete;
            }
            get => catchmentArea;
        }
        #endregion

        #region Bulk Enter & Refers to Location & 2P24H & Tc
        public double Fd { get; set; }
        /// <summary>
        /// Fd is computed from location, depth and PreDev's rounded Tc. A NaN Tc falls back to a
        /// storm duration of 5, and no location gives 0.
        /// </summary>
        public double OriginalFd => LocationIndex >= 0 ? new AjustmentFactor
        {
            Location = LocationIndex,
            TwoP24h = RainfallDepth,
            StormDuration = double.IsNaN(PreDev.RoundedTc) ? 5 : PreDev.RoundedTc,
        }.Calculate() : 0;
        public bool CustomFD => Fd != OriginalFd;
        #endregion

        #region Bulk Enter & Refers to Location & ARI

        public ARIValues ARIMinor
        {
            get => ariMinor;
            set
            {
                ariMinor = value;
                // Changing the minor ARI replaces the minor coefficients with the provider's
                // defaults for that ARI whenever it returns any.
                ResetMinorCoefficients();
            }
        }
        /// <summary>
        /// Default 50 years ARI
        /// </summary>
        public ARIValues ARIMajor
        {
            get => ariMajor;
            set
            {
                ariMajor = value;
                ResetMajorCoefficients();
            }
        }
        #endregion

        #region Bulk Enter & Refers to Location & ARI & User-defined specific IF
        public bool CustomMinorCoefficient => ARI_FCProvider.IsCustomMinorCoefficient(ARIMinor);
        /// <summary>
        /// In [CM:S]
        /// </summary>
        public double Coeff_aMinor { set; get; }
        public double Coeff_bMinor { set; get; }
        public double Coeff_cMinor { set; get; }
        public double Coeff_dMinor { set; get; }
        /// <summary>
        /// Registers the current coefficients of both ARIs in the provider as user-defined values.
        /// </summary>
        public void UpdateFC()
        {
            ARI_FCProvider.AddUserDefined(ARIMinor, Coeff_aMinor, Coeff_bMinor, Coeff_cMinor, Coeff_dMinor);
            ARI_FCProvider.AddUserDefined(ARIMajor, Coeff_aMajor, Coeff_bMajor, Coeff_cMajor, Coeff_dMajor);
        }
        public bool CustomMajorCoefficient => ARI_FCProvider.IsCustomMinorCoefficient(ARIMajor);

        /// <summary>
        /// In [CM:S]
        /// </summary>
        public double Coeff_aMajor { set; get; }
        public double Coeff_bMajor { set; get; }
        public double Coeff_cMajor { set; get; }
        public double Coeff_dMajor { set; get; }

        #endregion

        #region Bulk Enter & Refers to Location & ARI & User-defined specific IF & PreDev.Tc
        public DetPondPreDevelopment PreDev { get; }

        #endregion

        #region Bulk Enter & Refers to Location & ARI & User-defined specific IF & PostDev.Tc
        public DetPondPostDevelopment PostDev { get; }

        #endregion

        #region Fit Functions
        public DetPondSizingDevelopment PondSizing { get; }
        /// <summary>
        /// Customise ARI - IF Coefficient
        /// </summary>
        public FCProvider ARI_FCProvider { set; get; }
        #endregion

        #region Ohter
        public void ResetGraphSetting()
        {
            GraphShowValue = new bool[16];
            GraphShowPoint = new bool[] {true, true, true, true, true, true, true, true,
                                        true, true, true, true, true, true, true, true };
        }

        int _locationIndex;
        double rainfallDepth = 100;
        double catchmentArea = 10;
        ARIValues ariMinor = ARIValues.TwoYears;
        ARIValues ariMajor = ARIValues.FiftyYears;
        private void SetLocation()
        {
            SetLocation(State, Location, true);
        }
        /// <summary>
        /// Both state and location must be non-empty before the index is looked up and
        /// LocationIndex assigned, which resets depth and Fd; otherwise the index keeps its value.
        /// Progress is always marked incomplete, and the provider gets the location in either case,
        /// with reset passed on.
        /// </summary>
        public void SetLocation(string state, string loc, bool reset = true)
        {
            State = state;
            Location = loc;
            ProjectProgress = ProjectStateEnum.Incomplete;
            if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(Location))
            {
                FCDetail fc = FC4UrbanCentre.Instance.Find(state, loc);
                int idx = FC4UrbanCentre.Instance.GetIndex(fc);
                LocationIndex = idx;
            }

            ARI_FCProvider.SetLocation(state, loc, reset);
        }
        public void updateCoefficients()
        {
            setMinorCoefficients();
            setMajorCoefficients();
        }
        /// <summary>
        /// GetFC returns the four coefficients for the ARI in the order a, b, c, d.
        /// </summary>
        public void setMinorCoefficients()
        {
            var fc = ARI_FCProvider.GetFC(ariMinor);
            Coeff_aMinor = fc[0];
            Coeff_bMinor = fc[1];
            Coeff_cMinor = fc[2];
            Coeff_dMinor = fc[3];
        }
        public void setMajorCoefficients()
        {
            var fc = ARI_FCProvider.GetFC(ariMajor);
            Coeff_aMajor = fc[0];
            Coeff_bMajor = fc[1];
            Coeff_cMajor = fc[2];
            Coeff_dMajor = fc[3];
        }
        public void ResetCoefficients()
        {
            ResetMinorCoefficients();
            ResetMajorCoefficients();
        }
        public void ResetMinorCoefficients()
        {
            // A null result leaves the current coefficients unchanged.
            var fc = ARI_FCProvider.ResetDefault(ariMinor);
            if (fc != null)
            {
                Coeff_aMinor = fc[0];
                Coeff_bMinor = fc[1];
                Coeff_cMinor = fc[2];
                Coeff_dMinor = fc[3];
            }
        }
        public void ResetMajorCoefficients()
        {
            var fc = ARI_FCProvider.ResetDefault(ARIMajor);
            if (fc != null)
            {
                Coeff_aMajor = fc[0];
                Coeff_bMajor = fc[1];
                Coeff_cMajor = fc[2];
                Coeff_dMajor = fc[3];
            }
        }
        #region Serialization
        /// <summary>
        /// The field order here must match DeserializeVer102 exactly. The version tag 102 comes
        /// first and the child parts are written last.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 102;
            writer.Write(ver);
            writer.Write(Name);
            writer.Write(State);
            writer.Write(Location);
            writer.Write((int)ProjectProgress);
            writer.Write(CatchmentArea);
            writer.Write(RainfallDepth);
            writer.Write(Fd);
            SerializeAddedFd(writer);
            writer.Write((int)ariMinor);
            writer.Write((int)ariMajor);
            writer.Write(Coeff_aMinor);
            writer.Write(Coeff_bMinor);
            writer.Write(Coeff_cMinor);
            writer.Write(Coeff_dMinor);
            writer.Write(Coeff_aMajor);
            writer.Write(Coeff_bMajor);
            writer.Write(Coeff_cMajor);
            writer.Write(Coeff_dMajor);
            PreDev.Serialize(writer);
            PostDev.Serialize(writer);
            PondSizing.Serialize(writer);
        }
        private void SerializeAddedFd(BinaryWriter writer)
        {
            var invalidARIs = ARI_FCProvider.GetInvalidARIs();
            // These are the ARIs in the original invalid set that are no longer in the current
            // one. For example, originally invalid {A, B} and now invalid {B} writes a count of 1
            // and then A's record.
            var overrideARIs = ARI_FCProvider.GetOriginalInvalidARIs().Except(invalidARIs);
            writer.Write(overrideARIs.Count());
            double[] buffer = default;
            foreach (var ari in overrideARIs)
            {
                writer.Write((int)ari);
                // The buffer starts as null and is filled by GetFC through out before the four
                // values are written.
                ARI_FCProvider.GetFC(ari, out buffer);
                writer.Write(buffer[0]);
                writer.Write(buffer[1]);
                writer.Write(buffer[2]);
                writer.Write(buffer[3]);
            }
        }
        /// <summary>
        /// Reads the count written by SerializeAddedFd, then each ARI with its four coefficients,
        /// and adds each back as a user-defined entry.
        /// </summary>
        private void DeserializedAddedFd(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var ari = (ARIValues)reader.ReadInt32();
                var c0 = reader.ReadDouble();
                var c1 = reader.ReadDouble();
                var c2 = reader.ReadDouble();
                var c3 = reader.ReadDouble();
                ARI_FCProvider.AddUserDefined(ari, c0, c1, c2, c3);
            }
        }
        private void DeserializeVer102(BinaryReader reader)
        {
            Name = reader.ReadString();
            State = reader.ReadString();
            Location = reader.ReadString();
            // SetLocation re-applies the location with reset true, resetting depth, Fd and the
            // provider before their stored values are read below.
            SetLocation();
            ProjectProgress = (ProjectStateEnum)reader.ReadInt32();
            CatchmentArea = reader.ReadDouble();
            // Written to the field to skip the setter, which would overwrite Fd before the stored
            // Fd is read.
            rainfallDepth = reader.ReadDouble();
            Fd = reader.ReadDouble();
            // Placed after SetLocation, so its provider call with reset true comes before these
            // entries are added.
            DeserializedAddedFd(reader);
            // Fields are set directly so the ARI setters do not replace the stored coefficients
            // read next with defaults.
            ariMinor = (ARIValues)reader.ReadInt32();
            ariMajor = (ARIValues)reader.ReadInt32();
            Coeff_aMinor = reader.ReadDouble();
            Coeff_bMinor = reader.ReadDouble();
            Coeff_cMinor = reader.ReadDouble();
            Coeff_dMinor = reader.ReadDouble();
            Coeff_aMajor = reader.ReadDouble();
            Coeff_bMajor = reader.ReadDouble();
            Coeff_cMajor = reader.ReadDouble();
            Coeff_dMajor = reader.ReadDouble();
            PreDev.Deserialize(reader);
            PostDev.Deserialize(reader);
            PondSizing.Deserialize(reader);
        }
        public void Deserialize(BinaryReader reader)
        {
            // The finally block runs even when the version is not 102 or reading fails, so the
            // location and provider are re-applied in every case.
            try
            {
                int ver = reader.ReadInt32();
                if (ver == 102)
                {
                    DeserializeVer102(reader);
                }
            }
            finally
            {
                var depth = rainfallDepth;
                var fd = Fd;
                var progress = ProjectProgress;
                // SetLocation with reset false may update the index, which resets depth and Fd,
                // and it always marks progress incomplete. The values saved just before are then
                // put back, depth through the field so Fd is not overwritten again.
                SetLocation(State, Location, false);
                rainfallDepth = depth;
                Fd = fd;
                ProjectProgress = progress;
                // Ends by registering the loaded coefficients as user-defined for both ARIs.
                UpdateFC();
            }
        }
        #endregion

        #region Copy Project
        /// <summary>
        /// Copying goes through Utilities.Interface.Copy.CopyObject, from the first argument to the
        /// second.
        /// </summary>
        public void CopyTo(DetPondProject target) => Utilities.Interface.Copy.CopyObject(this, target);
        public void CopyFrom(DetPondProject source) => Utilities.Interface.Copy.CopyObject(source, this);
        #endregion
        #endregion
    }
}
