using System;
using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Defines all the needed output from horizontal curve
  /// </summary>
  public interface IHorzOutput
  {
    #region All Outputs

    /// <summary>
    /// Northing and easting output values.
    /// </summary>
    double N { get; }

      double E { get; }
      /// <summary>
      /// deflection angle
      /// </summary>
      double DeviationAngle { get; }

    /// <summary>
    /// Input for  IP Length of inbound tangent
    /// </summary>
    double IPLengthIn { get; }

    /// <summary>
    /// Input for  IP Length of outbound tangent
    /// </summary>
    double IPLengthOut { get; }

      /// <summary>
      /// Radius of the cfurve
      /// </summary>
    double Radius { get; }

      /// <summary>
      /// Length of incoming spiral
      /// </summary>
    double SpiralLengthIn { get; }

      /// <summary>
      /// Length of outgoing spiral
      /// </summary>
    double SpiralLengthOut { get; }

    /// <summary>
    /// Length and angle of the circular arc.
    /// </summary>
    double ArcLength { get; }

    double ArcAngle { get; }

    /// <summary>
    /// Bearings of the incoming and outgoing tangents.
    /// </summary>
    double TangentBearingIn { get; }

    double TangentBearingOut { get; }

    /// <summary>
    /// Tangent lengths on each side of the curve.
    /// </summary>
    double TangentLengthIn { get; }

    double TangentLengthOut { get; }

    /// <summary>
    /// Length from IP to start of arc
    /// </summary>
    double ExternalDistance { get; }

    /// <summary>
    /// Bearing and length of the chord across the curve.
    /// </summary>
    double ChordBearing { get; }

    double ChordDistance { get; }

    /// <summary>
    /// Middle ordinate of the curve.
    /// </summary>
    double MiddleOrdinate { get; }

    /// <summary>
    /// Degree of curvature.
    /// </summary>
    double DegreeOfCurvature { get; }

    [Obsolete]
    double SpiralCurvature { get; }

    /// <summary>
    /// Rate of curvature of first transition spiral
    /// </summary>
    double SpiralCurvatureIn { get; }

    /// <summary>
    /// Rate of curvature of the outgoing transition spiral.
    /// </summary>
    double SpiralCurvatureOut { get; }

    /// <summary>
    /// Tangent distance in relative to the start of the spiral
    /// </summary>
    double TransKIn { get; }

      /// <summary>
      /// Tangent distance on departing spiral relative to the start of the spiral
      /// </summary>
      double TransKOut { get; }

      #endregion
    }
}
