/*
 * Builds one flat carriageway platform polygon from a road string's outer edges. For each side it
 * picks the last shoulder offset, else the last carriageway, else the last median, and takes that
 * edge's geometry. When a side has none of these, it uses the road string's own geometry instead.
 * The left points and the reversed right points are joined into one outline, reordered
 * counter-clockwise, scaled and wrapped as a single CarriageWay RoadPlatform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Utilities;

namespace DALSARIO.RenviTra.Engine
{
    public sealed class FlowingFlatPlatformGenerator :IPlatformGenerator
    {
        public FlowingFlatPlatformGenerator(){}
        public bool InMeter
        {
            get;
            set;
        }

        public bool ZinMeter
        {
            get;
            set;
        }
        public double CWThickness
        {
            get;
            set;
        }
        public double ShoulderThickness
        {
            get;
            set;
        }
        public string ID { get { return "FlowingFlat"; } }
        public IList<RoadPlatform> Generate(RoadString rs)
        {
            // Without offsets or superelevations no platform is produced and null is returned.
            if (rs.RoadOffsets2 == null || rs.SuperElevations == null)
                return null;
            List<Polygon3D> polies = new List<Polygon3D>();
            // When a flag is false its coordinates are multiplied by 1000; when it is true they
            // pass unchanged.
            double factor = InMeter ? 1 : 1000;
            double factorZ = ZinMeter ? 1 : 1000;

            IEnumerable<RoadOffsetBaseEx> leftOffsets = rs.RoadOffsets2.GetLeftOffsets();
            RoadOffsetBaseEx leftCWOffset = null;
            #region Left
            if (leftOffsets.Any(o => o is Shoulder2))
                leftCWOffset = leftOffsets.Last(o => o is Shoulder2);
            else if (leftOffsets.Any(o => o is CarriageWay2))
                leftCWOffset = leftOffsets.Last(o => o is CarriageWay2);
            else if (leftOffsets.Any(o => o is Median2))
                leftCWOffset = leftOffsets.Last(o => o is Median2);

            IList<Point3D> l_leftpts;
            if (leftCWOffset == null)
            {
                l_leftpts = rs.GetGeometry(true).Points;
            }
            else
            {
                l_leftpts
                        = rs.GetCWGeometry(RoadOffsetDirection.Left, leftCWOffset).Points;
            }
            #endregion

            #region Right
            IEnumerable<RoadOffsetBaseEx> rightOffsets = rs.RoadOffsets2.GetRightOffsets();
            RoadOffsetBaseEx rightCWOffset = null;
            if (rightOffsets.Any(o => o is Shoulder2))
                rightCWOffset = rightOffsets.Last(o => o is Shoulder2);
            else if (rightOffsets.Any(o => o is CarriageWay2))
                rightCWOffset = rightOffsets.Last(o => o is CarriageWay2);
            else if (rightOffsets.Any(o => o is Median2))
                rightCWOffset = rightOffsets.Last(o => o is Median2);

            IList<Point3D> l_rightpts;
            if (rightCWOffset == null)
            {
                l_rightpts = rs.GetGeometry(true).Points;
            }
            else
            {
                l_rightpts
                        = rs.GetCWGeometry(RoadOffsetDirection.Right, rightCWOffset).Points;
            }

            #endregion
            // Reversing the right edge makes the combined list run out along the left edge and
            // back along the right.
            l_rightpts = l_rightpts.Reverse().ToList();

            // Union skips any point equal to one already taken. The dictionary carries each plan
            // point's elevation across the 2D reordering. ToDictionary throws if two points share
            // a plan position but differ in Z, and the lookup relies on ReturnCounterClockWise
            // returning equal PointD values.
            List<Point3D> l_fullpts = l_leftpts.Union(l_rightpts).ToList();
            var map = l_fullpts.ToDictionary(p => p.ToPointD(), p => p.Z);
            Polygon3D raw = new Polygon3D((new PolygonD(l_fullpts.Select(p => p.ToPointD()).ToList()).ReturnCounterClockWise().PointList).Select(p => new Point3D(p * factor, map[p] * factorZ)).ToList());
            polies.Add(raw);

            return polies.Select(p => new RoadPlatform(p, RoadPlatform.Type.CarriageWay, 0)).ToList();
        }
    }
}
