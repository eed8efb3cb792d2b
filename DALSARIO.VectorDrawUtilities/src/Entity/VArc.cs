/*
 * Wraps a VectorDraw arc, converting its center between the library point type and Point3D and
 * passing the radius and angles straight through.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class VArc : VCurve
    {

        public new vdArc Me => primary as vdArc;
        public override Point3D Center
        {
            get
            { return GeometryConvert.FromValue(Me.Center); }
            set { Me.Center = GeometryConvert.ToGPoint(value); }
        }
        public VArc(vdArc m) : base(m) { }
        public double Radius
        {
            get => Me.Radius;
            set
            {
                // A negative radius is stored as zero rather than passed on, so this setter never
                // gives the arc a negative radius.
                if (value < 0) value = 0;
                Me.Radius = value;
            }
        }
        public double StartAngle { get => Me.StartAngle; set => Me.StartAngle = value; }
        public double EndAngle { get => Me.EndAngle; set => Me.EndAngle = value; }
    }
}
