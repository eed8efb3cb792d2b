using System.Drawing;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Point
    /// </summary>
    public sealed class VPoint : VGeometry
    {
        // internal Point object
        public VectorDraw.Professional.vdFigures.vdPoint Me { get { return primary as VectorDraw.Professional.vdFigures.vdPoint; } }

        /// <summary>
        /// position of point
        /// </summary>
        public override DALSARIO.Geometry.Point3D Center { get => VectorDrawUtilities.Convertor.GeometryConvert.FromValue(Me.InsertionPoint); set => Me.InsertionPoint = VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(value); }


        /// <summary>
        /// point's x coordinate on WCS
        /// </summary>
        public double X { get { return Me.InsertionPoint.x; } set { Me.InsertionPoint.x = value; } }

        /// <summary>
        /// point's y coordinate on WCS
        /// </summary>
        public double Y { get { return Me.InsertionPoint.y; } set { Me.InsertionPoint.y = value; } }

        /// <summary>
        /// point's z coordinate on WCS
        /// </summary>
        public double Z { get { return Me.InsertionPoint.z; } set { Me.InsertionPoint.z = value; } }


        /// <summary>
        /// constructor
        /// </summary>
        public VPoint(VectorDraw.Professional.vdFigures.vdPoint m) : base(m) { }

        // extruded dimension of the point
        public DALSARIO.Geometry.Point3D Extrusion { get => VectorDrawUtilities.Convertor.GeometryConvert.FromValue(Me.ExtrusionVector); set => Me.ExtrusionVector = VectorDrawUtilities.Convertor.GeometryConvert.ToVector(value); }
    }


}
