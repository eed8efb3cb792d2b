/*
 * Wraps a VectorDraw ellipse figure so callers can read and set its center, axis lengths and
 * angles. Every property reads or writes the wrapped figure directly and keeps no copy of its own.
 * The center is converted between the library's point type and Point3D on each access.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class VEllipse : VCurve
    {
        /// <summary>
        /// Casts the stored primary back to vdEllipse with "as". If primary holds another type this
        /// yields null, and every member below would then throw.
        /// </summary>
        public VectorDraw.Professional.vdFigures.vdEllipse Me
        {
            get { return primary as VectorDraw.Professional.vdFigures.vdEllipse; }
        }

        /// <summary>
        /// Overrides the base center with the ellipse's own center point instead of a value derived
        /// from its bounds.
        /// </summary>
        public override Point3D Center
        {
            get
            {
                return GeometryConvert.FromValue(Me.Center);
            }
            set
            {
                // Assigns the converted point straight to the figure's center rather than applying
                // a transform.
                Me.Center = GeometryConvert.ToGPoint(value);
            }
        }

        public VEllipse(VectorDraw.Professional.vdFigures.vdEllipse m) : base(m)
        {
            // Stores the figure as primary so that Me can cast it back on each access.
            primary = m;
        }

        /// <summary>
        /// Gets the hatch properties
        /// </summary>
        public VHatchProperties HatchProperties
        {
            get
            {
                // Builds a new wrapper around the figure's hatch properties on every read.
                return new VHatchProperties(Me.HatchProperties);
            }
        }

        public double MinorAxis
        {
            get { return Me.MinorLength; }
            set { Me.MinorLength = value; }
        }

        public double MajorAxis
        {
            get { return Me.MajorLength; }
            set { Me.MajorLength = value; }
        }

        public double MajorAngle
        {
            get { return Me.MajorAngle; }
            set { Me.MajorAngle = value; }
        }

        public double StartAngle
        {
            get { return Me.StartAngle; }
            set { Me.StartAngle = value; }
        }

        public double EndAngle
        {
            get { return Me.EndAngle; }
            set { Me.EndAngle = value; }
        }

    }
}
