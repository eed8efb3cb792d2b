using DALSARIO.RenviTra.Engine;
using System;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Defines vertical curve contract
    /// </summary>
    public interface IVertCurve : INamedEntity
    {
        /// <summary>
        /// Three points of PVC, PVI and PVT
        /// </summary>
        VerticalPoint PVI1 { get; set; }
        /// <summary>
        /// Second and third points of the curve.
        /// </summary>
        VerticalPoint PVI2 { get; set; }
        VerticalPoint PVI3 { get; set; }

        /// <summary>
        /// Initial grade in percentage
        /// </summary>
        double InitialGrade { get; }

        /// <summary>
        /// Final grade in percentage
        /// </summary>
        double FinalGrade { get; }

        /// <summary>
        /// Type of curve Sag , Crest or Not available
        /// </summary>
        RoadVertCurveType TypeOfCurve { get; }

        /// <summary>
        /// Minimum K-value
        /// </summary>
        int MinK { get; }

        /// <summary>
        /// Absolute minimum length allowable by definition 
        /// </summary>
        double VerticalCurveMinLength { get; }

        /// <summary>
        /// Vertical Point of Curvature - start of vertical curve
        /// </summary>
        double VPC { get; }

        /// <summary>
        /// Vertical Point of Tangency - end of vertical curve
        /// </summary>
        double VPT { get; }

        /// <summary>
        /// Design speed of the vertical curve
        /// </summary>
        int DesignSpeed { get; set; }

        // Vertical curve length
        double VCL { get; }

        /// <summary>
        /// Middle ordinate of the vertical curve.
        /// </summary>
        double MidOrdinate { get; }
    }
}
