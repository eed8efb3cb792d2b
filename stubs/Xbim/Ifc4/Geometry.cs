// Stand-in for Xbim.Ifc4.GeometryResource and Xbim.Ifc4.GeometricConstraintResource: points,
// directions, placements and the curves that the callers create.
using System.Collections.Generic;
using System.Linq;
using Xbim.Common;
using Xbim.Ifc4.GeometryResource;

namespace Xbim.Ifc4.GeometryResource
{
    public abstract class IfcRepresentationItem : PersistEntity
    {
    }

    public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem
    {
    }

    /// <summary>
    /// A point of two or three coordinates; a coordinate that is not there reads NaN.
    /// </summary>
    public class IfcCartesianPoint : IfcGeometricRepresentationItem
    {
        public List<double> Coordinates { get; } = new List<double>();

        public double X { get => Get(0); set => Set(0, value); }
        public double Y { get => Get(1); set => Set(1, value); }
        public double Z { get => Get(2); set => Set(2, value); }

        public void SetXY(double x, double y)
        {
            Coordinates.Clear();
            Coordinates.AddRange(new[] { x, y });
        }

        public void SetXYZ(double x, double y, double z)
        {
            Coordinates.Clear();
            Coordinates.AddRange(new[] { x, y, z });
        }

        private double Get(int i) => i < Coordinates.Count ? Coordinates[i] : double.NaN;

        private void Set(int i, double value)
        {
            while (Coordinates.Count <= i) Coordinates.Add(0);
            Coordinates[i] = value;
        }

        internal override IEnumerable<object> StepAttributes => new object[] { Coordinates };
    }

    public class IfcDirection : IfcGeometricRepresentationItem
    {
        public List<double> DirectionRatios { get; } = new List<double>();

        public void SetXYZ(double x, double y, double z)
        {
            DirectionRatios.Clear();
            DirectionRatios.AddRange(new[] { x, y, z });
        }

        internal override IEnumerable<object> StepAttributes => new object[] { DirectionRatios };
    }

    public abstract class IfcPlacement : IfcGeometricRepresentationItem
    {
        public IfcCartesianPoint Location { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { Location };
    }

    /// <summary>
    /// This stub has no RefDirection, so it is always written as $, whereas Xbim's
    /// IfcAxis2Placement2D has a RefDirection that can be set.
    /// </summary>
    public class IfcAxis2Placement2D : IfcPlacement
    {
        // + RefDirection
        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { null });
    }

    public class IfcAxis2Placement3D : IfcPlacement
    {
        public IfcDirection Axis { get; set; }
        public IfcDirection RefDirection { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { Axis, RefDirection });
    }

    public abstract class IfcCurve : IfcGeometricRepresentationItem
    {
    }

    public abstract class IfcBoundedCurve : IfcCurve
    {
    }

    public class IfcPolyline : IfcBoundedCurve
    {
        public List<IfcCartesianPoint> Points { get; } = new List<IfcCartesianPoint>();

        internal override IEnumerable<object> StepAttributes => new object[] { Points };
    }

    public abstract class IfcConic : IfcCurve
    {
        public IfcPlacement Position { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { Position };
    }

    public class IfcCircle : IfcConic
    {
        public double Radius { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { Radius });
    }

    /// <summary>
    /// A 2D segment from StartPoint, leaving in StartDirection (radians), SegmentLength long.
    /// </summary>
    public abstract class IfcCurveSegment2D : IfcBoundedCurve
    {
        public IfcCartesianPoint StartPoint { get; set; }
        public double StartDirection { get; set; }
        public double SegmentLength { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { StartPoint, StartDirection, SegmentLength };
    }

    public class IfcCircularArcSegment2D : IfcCurveSegment2D
    {
        public double Radius { get; set; }
        public bool IsCCW { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { Radius, IsCCW });
    }
}

namespace Xbim.Ifc4.GeometricConstraintResource
{
    public abstract class IfcObjectPlacement : PersistEntity
    {
    }

    public class IfcLocalPlacement : IfcObjectPlacement
    {
        public IfcObjectPlacement PlacementRelTo { get; set; }
        public IfcPlacement RelativePlacement { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { PlacementRelTo, RelativePlacement };
    }
}
