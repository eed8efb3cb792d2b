/*
 * Builds the 2D outline and a 3D triangle mesh for an edge from its centerline shape, width,
 * offset direction, invert level and gradient. GetEdges offsets the shape into a left and a right
 * line; Bounds joins them into a polygon, and CreateMesh sends the outer pair through a
 * SegmentFactory. For each segment it places the cross profile at both ends, raised by GetZ, and
 * joins consecutive profiles into triangles. Cached values are held with GetCached, and the
 * Delegator attributes tie each one to the Edge members or cached properties it is built from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.EdgeGeometries
{
    public class EdgeGeometry : CachingObservableObject
    {
        public IEdgeGeometryData Edge { get; }

        [Delegator(nameof(Edge), nameof(IEdgeGeometryData.Shape))]
        [Delegator(nameof(Edge), nameof(IEdgeGeometryData.OffsetDirection))]
        [Delegator(nameof(Edge), nameof(IEdgeGeometryData.InnerWidth))]
        public Edges InnerEdges
        {
            get
            {
                // InnerEdges and OuterEdges differ only in the width passed to GetEdges.
                return GetCached(() => GetEdges(Edge.InnerWidth));
            }
        }

        [Delegator(nameof(InnerEdges))]
        [Delegator(nameof(Edge), nameof(IEdgeGeometryData.Thickness))]
        public Edges OuterEdges
        {
            get
            {
                return GetCached(() => GetEdges(Edge.OuterWidth));
            }
        }

        [Delegator(nameof(OuterEdges))]
        public PolygonD Bounds
        {
            get
            {
                // Left points followed by right points in reverse give one closed ring around the
                // edge; ReturnCounterClockWise then fixes its winding.
                return GetCached(() =>
                    new PolygonD(
                        OuterEdges.Left.Points
                            .Concat(OuterEdges.Right.Points.Reverse())
                            .Select(p => (PointD)p.Position)
                            .ToList())
                        .ReturnCounterClockWise());
            }
        }

        /// <summary>
        /// Same outline as Bounds but for any width, rebuilt on every call and not cached.
        /// </summary>
        public PolygonD EffectiveBound(double effectiveWidth)
        {
            var edges = GetEdges(effectiveWidth);
            return new PolygonD(
                edges.Left.Points
                    .Concat(edges.Right.Points.Reverse())
                    .Select(p => (PointD) p.Position)
                    .ToList())
                .ReturnCounterClockWise();
        }

        private Edges GetEdges(double width)
        {
            // Any OffsetDirection other than the three cases keeps both factors at zero, so both
            // lines lie on the shape itself.
            var offsets = new[] {0.0, 0.0};
            switch (Edge.OffsetDirection)
            {
                case OffsetDirection.Center:
                    offsets = new[] {0.5, -0.5};
                    break;
                case OffsetDirection.Right:
                    offsets = new[] {1.0, 0.0};
                    break;
                case OffsetDirection.Left:
                    offsets = new[] {0.0, -1.0};
                    break;
            }
            var helper = new LineOffsetHelper();
            // offsets[0] makes the right line and offsets[1] the left; for example Center with
            // width 2 offsets them by 1 and -1, Right by 2 and 0, Left by 0 and -2.
            var edge = new EdgeDefinition(helper.Offset(Edge.Shape.ToList(), offsets[0] * width).ToList());
            return new Edges(
                new EdgeDefinition(helper.Offset(Edge.Shape.ToList(), offsets[1] * width).ToList()), edge);
        }

        [Delegator(nameof(OuterEdges))]
        public double OuterDim => GetCached(() => Edge.OuterWidth);
        [Delegator(nameof(InnerEdges))]
        public double InnerDim => GetCached(() => Edge.InnerWidth);
        [Delegator(nameof(OuterEdges))]
        public ElementCoordinate3D Mesh => GetCached(CreateMesh);
        

        public EdgeGeometry(IEdgeGeometryData edge)
        {
            Edge = edge;
            // Raised once here, as Edge is fixed after construction.
            RaisePropertyChanged("Edge");
        }

        /// <summary>
        /// Raises a change for Mesh so that bound views read it again.
        /// </summary>
        public void UpdateMesh() => RaisePropertyChanged("Mesh");

        /// <summary>
        /// Virtual so a subclass can supply its own factory; the base one cuts the outer lines.
        /// </summary>
        protected virtual SegmentFactory GetSegmentFactory()
        {
            return new SegmentFactory(OuterEdges);
        }

        private Tuple<List<Point3D>, List<Point3D>> CreateCrossSurface(Segment segment)
        {
            // Item1 is the left point and Item2 the right point, so start and end are the
            // centerline midpoints of the segment.
            PointD start = ((PointD)(segment.Start.Item1.Position + segment.Start.Item2.Position)) / 2;
            PointD end = ((PointD)(segment.End.Item1.Position + segment.End.Item2.Position)) / 2;
            var line = new LineD(start, end);
            // A zero-length centerline gives no direction, so both ends take the profile unrotated
            // at the midpoint height rather than through GetZ.
            if (line.Length == 0)
            {
                var startVertical = GetVerticalProfile((segment.Start.Item1.Position + segment.Start.Item2.Position)/2);
                var endVertical = GetVerticalProfile((segment.End.Item1.Position + segment.End.Item2.Position)/2);
                return new Tuple<List<Point3D>, List<Point3D>>(startVertical, endVertical);
            }
            var start2Node = new LineD(start, (PointD) segment.Start.Item1.Position);
            // Angle between the centerline and the line from its midpoint to the left point; when
            // the two points coincide, a right angle and the perpendicular stand in for it.
            var angle = start2Node.Length == 0
                ? Math.PI/2
                : line.AngleR(start2Node);
            // Height at the start uses the left point's TEnd and at the end its TStart.
            var startZ = GetZ(segment, segment.Start.Item1.TEnd);
            var startVector = start2Node.Length == 0
                ? line.PerpendicularLine(0, 1).UnitVector()
                : start2Node.UnitVector();
            var startProfile = GetProfile(angle, new Point3D(start, startZ), startVector);

            var end2Node = new LineD(end, (PointD)segment.End.Item1.Position);
            var angleEnd = end2Node.Length == 0 ? Math.PI/2 : line.Reverse().AngleR(end2Node);
            var endZ = GetZ(segment, segment.End.Item1.TStart);
            var endVector = end2Node.Length == 0
                ? line.PerpendicularLine(1, 1).UnitVector()
                : end2Node.UnitVector();
            var endProfile = GetProfile(angleEnd, new Point3D(end, endZ), endVector);
            return new Tuple<List<Point3D>, List<Point3D>>(startProfile, endProfile);
        }

        /// <summary>
        /// Each segment adds triangles from its start profile to its end profile, and from the
        /// second segment on also from the previous end profile to this start profile, closing the
        /// gap where two cross sections meet.
        /// </summary>
        private ElementCoordinate3D CreateMesh()
        {
            var generator = GetSegmentFactory();
            List<Point3D> lastSegment = null;
            Segment lastSeg = null;
            var surfaces = new List<Polygon3D>();
            foreach (var segment in generator.Generate())
            {
                var curr = CreateCrossSurface(segment);
                if (lastSeg != null)
                {
                    surfaces.AddRange(ConnectProfiles(lastSegment, curr.Item1));
                }
                surfaces.AddRange(ConnectProfiles(curr.Item1, curr.Item2));
                lastSegment = curr.Item2;
                lastSeg = segment;
            }
            // Triangles of zero area, such as those from coincident profile points, are dropped
            // before conversion.
            return ElementCoordinate3D.ConvertToElemCoord(
                surfaces.Where(t => t.Area() > 0).ToList()
            );
        }

        /// <summary>
        /// Height at parameter t is StartIL minus the fall t * LengthM / InverseGradient, times
        /// 1000; for example StartIL 10, t 0.5, LengthM 100 and InverseGradient 200 give (10 -
        /// 0.25) * 1000 = 9750. A NaN level or gradient gives 0, and an InverseGradient of 0 gives
        /// no fall.
        /// </summary>
        protected virtual double GetZ(Segment segment, double t)
        {
            return double.IsNaN(Edge.StartIL) || double.IsNaN(Edge.InverseGradient) 
                ? 0 
                : (Edge.StartIL - (Edge.InverseGradient == 0 ? 0 : t * Edge.LengthM / Edge.InverseGradient)) * 1000;
        }

        /// <summary>
        /// Each pair of neighbouring profile points gives two triangles that together fill the quad
        /// between the two profiles; a profile with fewer than two points gives none.
        /// </summary>
        private static IEnumerable<Polygon3D> ConnectProfiles(List<Point3D> start, List<Point3D> end)
        {
            for (var i = 1; i < start.Count; i++)
            {
                var p11 = end[i - 1];
                var p12 = end[i];
                var p21 = start[i - 1];
                var p22 = start[i];
                yield return new Polygon3D(new[] { p11, p12, p21 });
                yield return new Polygon3D(new[] { p12, p22, p21 });
            }
        }

        /// <summary>
        /// Adds the profile X and Y to the center X and Y and keeps every point at the center Z.
        /// </summary>
        private List<Point3D> GetVerticalProfile(Point3D center)
        {
            var profile = new List<Point3D>();
            foreach (var p in Edge.Profile)
            {
                profile.Add(new Point3D(center.X + p.X, center.Y + p.Y, center.Z));
            }
            return profile;
        }

        private List<Point3D> GetProfile(double angle, Point3D mid, PointD unitVector)
        {
            // Folds the angle into [0, π], where the sine is not negative.
            var newAngle = angle;
            while (newAngle < 0)
                newAngle += Math.PI;
            while (newAngle > Math.PI)
                newAngle -= Math.PI;
            var original = new List<PointD>();
            // A cut that is not square to the centerline is wider than the profile, so X is
            // stretched by 1/sin(angle); for example an angle of π/6 gives sin 0.5 and doubles
            // every X.
            var ratio = 1/Math.Sin(newAngle);
            foreach (var p in Edge.Profile)
            {
                original.Add(new PointD(p.X*ratio, p.Y));
            }
            var target = new List<Point3D>();
            foreach (var p in original)
            {
                // Profile X runs along the cut direction and profile Y is passed to Point3D as the
                // height offset from mid.
                target.Add(mid + new Point3D(unitVector * p.X, p.Y));
            }
            return target;
        }
    }

    /// <summary>
    /// Left and right offset lines of an edge.
    /// </summary>
    public class Edges
    {
        public EdgeDefinition Left { get; }
        public EdgeDefinition Right { get; }

        public Edges(EdgeDefinition left, EdgeDefinition right)
        {
            Left = left;
            Right = right;
        }
    }
}
