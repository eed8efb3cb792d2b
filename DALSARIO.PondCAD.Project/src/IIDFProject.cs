/*
 * Declares the project contracts for the MSMA 1 and MSMA 2 IDF modules. Both extend IPMProject,
 * carry state, location and location index, and expose SetLocation. The MSMA 2 one adds
 * coordinates as degree, minute and second parts and a getter-only IDFCoefficient with its own
 * reset method.
 */
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    public interface IIDFProject : IPMProject
    {
        double StormDuration { get; set; }
        ARIValues ARI { get; set; }
        /// <summary>
        /// Rainfall depth and Fd each come with a settable Original value and a Custom flag, and
        /// all three are independently settable through this interface.
        /// </summary>
        double RainfallDepth { get; set; }
        double OriginalRainfallDepth { get; set; }
        bool CustomRainfallDepth { get; set; }
        double Fd { get; set; }
        double OriginalFd { get; set; }
        bool CustomFD { get; set; }
        string State { get; set; }
        string Location { get; set; }
        int LocationIndex { get; set; }

        void SetLocation(string state, string loc);
        void Reset();
    }

    public interface IIDFProject_MSMA2 : IPMProject
    {
        double StormDurationHours { get; set; }
        ARIValues ARI { get; set; }
        bool allARIs { get; set; }

        bool IsWithinRange();

        string State { get; set; }
        string Location { get; set; }
        int LocationIndex { get; set; }

        double LatitudeDeg { get; set; }
        double LatitudeMin { get; set; }
        double LatitudeSec { get; set; }

        double LongitudeDeg { get; set; }
        double LongitudeMin { get; set; }
        double LongitudeSec { get; set; }

        double Longitude { get; }
        double Latitude { get; }
        string NearestLocation { get; }
        double distance { get; }

        Engine.IDF_MSMA2.IDFCoefficient IDFCoefficient { get; }

        void SetLocation(string state, string loc);
        void ResetIDFCoefficient();
    }
}
