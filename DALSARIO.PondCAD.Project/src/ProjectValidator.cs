/*
 * Declares the kinds of detention facility with their display text, and the contracts that
 * detention pond projects offer. These cover a return period and IDF coefficient set per storm,
 * pond and graph settings, location, rainfall depth and Fd, and child pre-development,
 * post-development and sizing objects. The older pond contract carries four coefficients each for
 * minor and major storms. The MSMA2 rational contract takes its storm data from IARIIDF_MSMA2 and
 * adds coordinates, nearest location and routing settings.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.PondCAD.Project.OSD;
using System;
using System.ComponentModel;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// The converter displays each member by its Description text, so editing a description changes
    /// the shown name but not the member or its value.
    /// </summary>
    [TypeConverter(typeof(Utilities.Converter.EnumDescriptionTypeConverter))]
    public enum DetentionFacilityType
    {
        [Description("IDF")]
        IDF,
        [Description("OSD")] OSD,
        [Description("Pond")] Pond,
        [Description("RWH")] RWH,
        [Description("Sediment Basin")] SedBasin,
        [Description("Culvert Design")] CulvertDesign,
        [Description("ESCP")] ESCP,
        [Description("Pump")] Pump,
        [Description("OSD with pump")] OSDPump
    }

    /// <summary>
    /// Holds a return period and a coefficient set for each of the minor, major and secondary
    /// storms, plus lookups keyed by StormDesignType.
    /// </summary>
    public interface IARIIDF_MSMA2
    {
        ARIValues ARIMinor { get; set; }
        ARIValues ARIMajor { get; set; }

        /// <summary>
        /// Secondary Storm. Currently only for OSD
        /// </summary>
        ARIValues ARISecondary { get; set; }

        IDFCoefficient MinorIDFCoeff { get; set; }
        IDFCoefficient MajorIDFCoeff { get; set; }
        IDFCoefficient SecondaryIDFCoeff { get; set; }

        ARIValues GetARI(StormDesignType stormDesignType);
        IDFCoefficient GetIDFCoefficient(StormDesignType stormDesignType);
    }

    /// <summary>
    /// The editable rainfall depth, Fd and each coefficient group are paired with get-only Original
    /// values or Custom flags, and the coefficients also have Reset methods.
    /// </summary>
    public interface IDetPondProject : IPMProject, INotifyPropertyChanged
    {
        bool[] GraphShowPoint { get; set; } //5 x points
        bool[] GraphShowValue { get; set; } //8 x values

        double FreeBoard { get; set; }
        double PondArea { get; set; }
        double MinPondArea { get; set; }

        string State { get; }
        string Location { get; }
        int LocationIndex { get; }

        double CatchmentArea { get; set; }
        double CatchmentAreaKm2 { get; }
        double RainfallDepth { get; set; }
        double OriginalRainfallDepth { get; }

        bool CustomRainfallDepth { get; }

        double Fd { get; set; }
        double OriginalFd { get; }
        bool CustomFD { get; }

        #region ARI, IDF Coefficients Properties
        ARIValues ARIMinor { get; set; }
        ARIValues ARIMajor { get; set; }

        ARIValues GetARI(StormDesignType stormDesignType);

        bool CustomMinorCoefficient { get; }
        double Coeff_aMinor { get; set; }
        double Coeff_bMinor { get; set; }
        double Coeff_cMinor { get; set; }
        double Coeff_dMinor { get; set; }

        bool CustomMajorCoefficient { get; }
        double Coeff_aMajor { get; set; }
        double Coeff_bMajor { get; set; }
        double Coeff_cMajor { get; set; }
        double Coeff_dMajor { get; set; }
        #endregion

        /// <Children items>
        DetPondPreDevelopment PreDev { get; }
        DetPondPostDevelopment PostDev { get; }
        DetPondSizingDevelopment PondSizing { get; }
        /// </Children items>

        FCProvider ARI_FCProvider { get; set; }

        /// <summary>
        /// For Rainfall Depth
        /// </summary>
        ParaIDF IDFParam { get; }

        /// <summary>
        /// Set the project Location based on the State and Location.
        /// If not found, it will set to no location for any string.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="loc"></param>
        /// <param name="reset"></param>
        void SetLocation(string state, string loc, bool reset = true);

        void ResetMinorCoefficients();
        void ResetMajorCoefficients();
        void ResetCoefficients();
        void updateCoefficients();
        void ResetGraphSetting();
    }

    /// <summary>
    /// Inherits minor, major and secondary storm data from IARIIDF_MSMA2 rather than declaring
    /// a-to-d coefficients. It adds preliminary Tc trial settings, a level pool routing time step
    /// and CCF applicability.
    /// </summary>
    public interface IDetPondProject_MSMA2_Rational : IPMProject, INotifyPropertyChanged, IARIIDF_MSMA2, IDetPond_MSMA2
    {
        bool[] GraphShowPoint { get; set; } //5 x points
        bool[] GraphShowValue { get; set; } //8 x values

        double PreliminaryIncrementalFactorToTc { get; set; }
        int PreliminaryNumberOfTrial { get; set; }
        double LevelPoolRoutingTimeStep { get; set; }

        double FreeBoard { get; set; }
        double PondArea { get; set; }
        double MinPondArea { get; set; }
        /// <Children items>
        //Pre development
        TcCalculationMethod PreDevTc { get; set; }

        CCFApplicabilityEnum CCFApplicability { get; set; }
        DALSARIO.PondCAD.Engine.DetPond_MSMA2.Region region { get; set; }
        /// <summary>
        /// Coordinates are set as degree, minute and second parts; Latitude and Longitude are
        /// get-only single values.
        /// </summary>
        double LatitudeDeg { get; set; }
        double LatitudeMin { get; set; }
        double LatitudeSec { get; set; }
        double LongitudeDeg { get; set; }
        double LongitudeMin { get; set; }
        double LongitudeSec { get; set; }

        double Longitude { get; }
        double Latitude { get; }

        /// <summary>
        /// NearestLocation, its index and distance are get-only, so callers cannot set them through
        /// this contract.
        /// </summary>
        string NearestLocation { get; }

        #region Nearest Location

        int NearestLocationIndex { get; }

        double distance { get; }
        #endregion

        DetPondPreDevelopment_MSMA2_Rational PreDev { get; }
        DetPondPostDevelopment_MSMA2_Rational PostDev { get; }
        DetPondSizingDevelopment_MSMA2_Rational PondSizing { get; }

        /// </Children items>

        void UpdateCoefficients();

        void ResetGraphSetting();
    }

}
