/*
 * Holds a platform outline as 3D points along with slope designs and cut/fill ratios, and derives
 * from them a 2D outline, a plane, heights on that plane and a Platform object. PlatformHelper
 * builds the edge-keyed maps from the 2D outline; the slope-design map is cached on first access,
 * while the cut/fill-ratio map is rebuilt on each read.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWData
{
    public class EffectivePlatform : IEffectivePlatform
    {
        private Dictionary<LineD, AutoSlopeLimitingInfo> edgeSlopeDesign;

        public List<AutoSlopeLimitingInfo> SlopeDesigns { get; set; }

        public List<CutFillRatio> CutFillRatios { get; set; }

        public List<Point3D> PtList { get; set; }

        /// <summary>
        /// Shifts every outline point in place by the same offset.
        /// </summary>
        public void Move(Point3D offset)
        {
            for (int i = 0; i < PtList.Count; i++)
            {
                PtList[i] += offset;
            }
        }

        public PolygonD PolyBound()
        {
            return new PolygonD(PtList.ConvertTo2D());
        }

        public Dictionary<LineD, AutoSlopeLimitingInfo> EdgeSlopeDesign
        {
            get { return edgeSlopeDesign ?? (edgeSlopeDesign = PlatformHelper.MapEdgeSlopeDesign(this.PolyBound(), this.SlopeDesigns)); }
        }

        public Dictionary<LineD, CutFillRatio> CutFillRatioDic
        {
            get { return PlatformHelper.SetCutFillRatioDic(PolyBound(), CutFillRatios); }
        }

        public Line3D GetLine(LineD l1)
        {
            var p1 = GetPt3D(l1.StartPoint);
            var p2 = GetPt3D(l1.EndPoint);
            return new Line3D(p1, p2);
        }

        /// <summary>
        /// Rebuilds the plane through GetPlan on each call and takes the height at the point's X
        /// and Y.
        /// </summary>
        public Point3D GetPt3D(PointD pt)
        {
            double value = GetPlan().GetZ(pt);
            return new Point3D(pt.X, pt.Y, value);
        }

        public Plane3D GetPlan()
        {
            // Points whose Z is double.MaxValue, double.MinValue or infinite are left out, so only
            // finite heights define the plane.
            var polygon3D = new Polygon3D(
              this.PtList.Where(pt => pt.Z != double.MaxValue && pt.Z != double.MinValue && !double.IsInfinity(pt.Z)).ToList());
            return polygon3D.Plane();
        }

        public Platform Convert()
        {
            // One default wall height for each cut/fill ratio, so the two lists passed to Platform
            // have matching counts.
            var startEndHeights = Enumerable.Repeat(new StartEndWallHeight(), CutFillRatios.Count);
            return new Platform(this.PtList, CutFillRatios, this.SlopeDesigns, startEndHeights.ToList());
        }
    }
}
