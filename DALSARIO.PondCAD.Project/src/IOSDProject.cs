/*
 * Declares the project contracts for the three OSD modules: MSMA 1, MSMA 2 and the MSMA 2
 * simplified method. Each extends IPMProject and exposes its design stages as getter-only objects:
 * pond sizing, pond detailing and pipe discharge design in all three, plus pre- and
 * post-development in the first two. Callers reach results through those objects but cannot
 * replace them through these interfaces. The MSMA 2 variants add latitude and longitude as degree,
 * minute and second parts, plus a getter-only position, nearest location and distance.
 */
using System;
using System.ComponentModel;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    public interface IOSDProject : IPMProject
    {
        bool GraphShowPoint { get; set; }
        bool GraphShowValue { get; set; }
        OSDGroundLevel Type { get; set; }

        // General
        string State { get; }
        string Location { get; }
        /// <summary>
        /// LocationIndex and Location are getter-only in all three OSD contracts, so through these
        /// interfaces they change only via SetLocation.
        /// </summary>
        int LocationIndex { get; }
        double CatchmentArea { get; set; }
        double Tf { get; } // this is internal, but needed by UI also
        OSDPreDevelopment PreDev { get; }
        OSDPostDevelopment PostDev { get; }
        PondSizingDevelopment PondSizing { get; }
        PondDetailingDevelopment PondDetailing { get; }
        PipeDischargeDesign PipeDesign { get; }

        TcCalculationMethod PreDevTc { get; set; }

        void SetLocation (string state, string loc);
        void ResetGraphSetting();

        /// <summary>
        /// This int array has a setter, so the whole array can be replaced; the interface sets no
        /// length or value range.
        /// </summary>
        int[] checkedList { get; set; }
    }
    

    /// <summary>
    /// The Description text equals ModuleProjectDescription.MSMA2.OSD; the simplified interface
    /// below likewise matches MSMA2.OSDSimplified.
    /// </summary>
    [Description("OSD MSMA 2")]
    public interface IOSDProject_MSMA2 : IPMProject
    {
        ParaIDF ParaIDF { get; }

        bool GraphShowPoint { get; set; }
        bool GraphShowValue { get; set; }
        OSDGroundLevel Type { get; set; }

        // General
        string State { get; }
        string Location { get; }
        int LocationIndex { get; }
        double CatchmentArea { get; set; }
        bool ProceedToOrificeDesign { get; set; }
        OSDPreDevelopment_MSMA2 PreDev { get; }
        OSDPostDevelopment_MSMA2 PostDev { get; }
        PondSizingDevelopment_MSMA2 PondSizing { get; }
        PondDetailingDevelopment_MSMA2 PondDetailing { get; }
        PipeDischargeDesign_MSMA2 PipeDesign { get; }

        double Tf { get; } // this is internal, but needed by UI also
        double LatitudeDeg { get; set; }
        double LatitudeMin { get; set; }
        double LatitudeSec { get; set; }

        double LongitudeDeg { get; set; }
        double LongitudeMin { get; set; }
        double LongitudeSec { get; set; }

        double Longitude { get; }
        double Latitude { get; }
        string NearestLocation { get; }
        int NearestLocationIndex { get; }
        double distance { get; }

        TcCalculationMethod PreDevTc { get; set; }
        QComparison QComparison { get; set; }

        void SetLocation(string state, string loc);
        void ResetGraphSetting();
        int[] checkedList { get; set; }

        CCFApplicabilityEnum CCFApplicability { get; set; }
    }
    [Description("OSD Simplified MSMA 2")]
    public interface IOSDProject_MSMA2_SimplifiedMethod : IPMProject
    {
        OSDGroundLevel Type { get; set; }

        // General
        string Location { get; }
        int LocationIndex { get; }
        double CatchmentArea { get; set; }

        double LatitudeDeg { get; set; }
        double LatitudeMin { get; set; }
        double LatitudeSec { get; set; }

        double LongitudeDeg { get; set; }
        double LongitudeMin { get; set; }
        double LongitudeSec { get; set; }

        double Longitude { get; }
        double Latitude { get; }
        string NearestLocation { get; }
        int NearestLocationIndex { get; }
        double distance { get; }

        int[] checkedList { get; set; }

        OSDImpvAreaSelection OSDImpvAreaSelection { get; set; }

        PondSizingDevelopment_MSMA2_SimplifiedMethod PondSizing { get; }
        PondDetailingDevelopment_MSMA2_SimplifiedMethod PondDetailing { get; }
        PipeDischargeDesign_MSMA2_SimplifiedMethod PipeDesign { get; }

        /// <summary>
        /// Takes only a state, unlike the two-argument SetLocation of the other OSD interfaces, and
        /// this interface declares no State property to read it back.
        /// </summary>
        void SetLocation(string state);
    }
}
