using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    partial class PlanePart
    {
        /// <summary>
        /// Far enough to stand for an unbounded half-plane at any site coordinates.
        /// </summary>
        private const double HalfPlaneReach = 1e8;

        /// <summary>
        /// The parts of a polygon to be removed that lie on the face's side of its top line (taken
        /// as unbounded): nothing on the other side of the top, where the layer above lies, is
        /// removed from this face. A face whose top is a point, or that has no area on either side,
        /// takes the polygon whole.
        /// </summary>
        private IEnumerable<PolygonD> ClipByTopline(PolygonD projected)
        {
            var top = (LineD)_topLine;
            var face = new PolygonD((PointD)_topLine.StartPoint, (PointD)_topLine.EndPoint,
                (PointD)_bottomLine.EndPoint, (PointD)_bottomLine.StartPoint).Centroid;
            if (top.Length < 1e-10 || top.IsPointOnLine(face, 1e-10))
            {
                return new[] { projected };
            }
            var along = top.Direction.Normalized() * HalfPlaneReach;
            var across = top.NormalVector.Normalized() * HalfPlaneReach;
            if (top.IsPtOnLeftSide(face) != top.IsPtOnLeftSide(top.StartPoint + across))
            {
                across = -across;
            }
            var halfPlane = new PolygonD(top.StartPoint - along, top.EndPoint + along,
                top.EndPoint + along + across, top.StartPoint - along + across).ReturnCounterClockWise();
            return CGAPIInteropWrapper.PolygonBoolean(new PolyHoles(projected.ReturnCounterClockWise()), new PolyHoles(halfPlane), PolyOp.Intersection)
                .Select(p => p.Exterior)
                .Where(p => p != null);
        }
    }
}
