/*
 * Declares the contract for a time-area detention pond project under MSMA 2.
 * IDetPondProject_MSMA2_TimeArea combines IPMProject, IARIIDF_MSMA2 and IDetPond_MSMA2 with
 * settings for graphs, routing, pond area, region and site coordinates. It exposes the
 * pre-development, post-development and pond sizing results as getter-only objects. Coordinates
 * are set as degree, minute and second parts, while Latitude, Longitude, the nearest location and
 * distance have only getters.
 */
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;

namespace DALSARIO.PondCAD.Project
{
    public interface IDetPondProject_MSMA2_TimeArea : IPMProject, IARIIDF_MSMA2, IDetPond_MSMA2
    {
        /// <summary>
        /// These are arrays rather than the single flags of IOSDProject, so there is one flag per
        /// entry; the interface fixes no length.
        /// </summary>
        bool[] GraphShowPoint { get; set; }
        bool[] GraphShowValue { get; set; }

        double PreliminaryIncrementalFactorToTc { get; set; }
        int PreliminaryNumberOfTrial { get; set; }
        double LevelPoolRoutingTimeStep { get; set; }
        double FreeBoard { get; set; }

        double PondArea { get; set; }
        double MinPondArea { get; set; }
        Region region { get; set; }

        TcCalculationMethod PreDevTc { get; set; }
        CCFApplicabilityEnum CCFApplicability { get; set; }
        double PrevDevManning { get; set; }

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

        DetPondPreDevelopment_MSMA2_TimeArea PreDev { get; }
        DetPondPostDevelopment_MSMA2_TimeArea PostDev { get; }
        DetPondSizingDevelopment_MSMA2_TimeArea PondSizing { get; }

        void OnChanged(string key);
        void UpdateCoefficients();
        void setRegionBasedOnLocation();
        void ResetGraphSetting();
    }

    public interface IDetPond_MSMA2
    {
        int LocationIndex { get; }
        FCProvider_MSMA2 ARI_FCProvider { get; }
        double CatchmentAreaKm2 { get; }
        ParaIDF IDFParam { get; }
        double CatchmentArea { get; set; }
        string Location { get; }
        string State { get; }
        /// <summary>
        /// State and Location have only getters in IDetPond_MSMA2, so SetLocation is the member it
        /// offers for changing them, and it takes both values together.
        /// </summary>
        void SetLocation(string state, string loc);
        /// <summary>
        /// Engine here resolves to DALSARIO.PondCAD.Engine through the enclosing namespace, because
        /// only DetPond_MSMA2 is imported, not its DischargeComputation child.
        /// </summary>
        Engine.DetPond_MSMA2.DischargeComputation.OutletEquationSettings OutletEqSettings { get; }
    }
}
