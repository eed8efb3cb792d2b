using System;
using System.ComponentModel;

namespace DALSARIO.RenviTra.Engine
{
    using DALSARIO.Geometry;

    /// <summary>
    /// Defines horizontal curve contract
    /// </summary>
    public interface IHorzCurve : IHorzOutput,  IGetGeometry, IRoadSpec, INamedEntity, ISuperElevationSpec, INotifyPropertyChanged
    {
        // Defines 3 control points of horizontal curve
        IPPoint FirstPoint { get; }
        /// <summary>
        /// Together with FirstPoint, these give the three control points of the curve.
        /// </summary>
        IPPoint SecondPoint { get; }
        IPPoint ThirdPoint { get; }

        // Line leaving and going into it
        ConstructionLine LineIn { get; set; }
        /// <summary>
        /// Construction line leaving the curve.
        /// </summary>
        ConstructionLine LineOut { get; set; }

        /// <summary>
        /// Retrun Line segment straightened line
        /// </summary>
        /// <returns></returns>
        LineD GetLineIn();
        /// <summary>
        /// Retrun Line segment straightened line
        /// </summary>
        /// <returns></returns>
        LineD GetLineOut();
        /// <summary>
        /// Transitioning spiral leaving and going into the curve
        /// </summary>
        HorzSpiral SpiralIn { get; }
        /// <summary>
        /// Spiral leaving the curve.
        /// </summary>
        HorzSpiral SpiralOut { get; }

        /// <summary>
        /// True if curve is left turning
        /// </summary>
        bool IsLeftTurning { get; }

        /// <summary>
        /// Max design speed to the number
        /// </summary>
        int MaxDesignSpeed { get; }

        /// <summary>
        /// Compute length of transition - length of curve spirals
        /// </summary>
        /// <param name="superEDiff"></param>
        /// <returns></returns>
        double ComputeTransitionLength(double superEDiff);

        /// <summary>
        /// Defines minimum value of radius allowed fro this design speed
        /// </summary>
        int MinRadius { get; }

        /// <summary>
        /// The radius of the curve
        /// </summary>
        double DesignRadius { get; set; }

        /// <summary>
        /// Get the minimum Transition curve length
        /// </summary>
        double MinLengthRunoffSpiralCurve { get; }

        /// <summary>
        /// Rate at which the centripetal acceleration on a vehicle will increase or decrease when traveling along a horizontal curve 
        /// being approached on a constant tangent grade, respectively
        /// </summary>
        /// <remarks>
        /// ft/sec*sec
        /// </remarks>
        [Obsolete]
        double RateOfIncreaseOfCentripetalAcceleration { get; }

        /// <summary>
        /// Perform the required calculations
        /// </summary>
        /// <returns>Return <see cref="IHorzOutput"/></returns>
        IHorzOutput Calculate();

        /// <summary>
        /// center line degree curve angle
        /// </summary>
        double Dc { get; }

        /// <summary>
        /// True for curve widening included in the road design or false if considered zero
        /// </summary>
        bool ApplyCurveWidening { get; set; }

        /// <summary>
        /// Boolean value to allow to indicate use user-defined value of curve widening if true
        /// </summary>
        bool UserDefinedCurveWidening { get; set; }

        /// <summary>
        /// Curve widening
        /// </summary>
        double CurveWidening { get; set; }
    }
}
