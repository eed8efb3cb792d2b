using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using NetTopologySuite.Geometries;

namespace DALSARIO.Road.Engine
{
    public partial class NTSPlatformGenerator
    {
        /// <summary>
        /// The buffer falls into pieces where the lane's width drops to zero part way. Each piece's
        /// outer edge runs between two inner-line points; they are joined along the inner line into
        /// one outer edge, and the lane is built from that edge as for an open road.
        /// </summary>
        List<Polygon3D> CreateMultipolygon()
        {
            var pieces = ((MultiPolygon)completeBuffer).Geometries
                .Select(piece => VariableBufferHelper.GetSegmentBetweenTwoIntersect(piece, innerLine, isLeft))
                .Where(piece => piece.Count > 1)
                .ToList();
            var outerRing = CreateOuterAllLine(innerLine.Coordinates, pieces, !isLeft, widths);

            var poly = JoinLineToGetPoly(innerLine.Coordinates, outerRing, isLeft);
            var points = DoDelaunayTriangulate(poly);
            var newOuterRing = GetOuterZAndStore(outerRing.ToArray(), road, lane, isLeft, range, innerLine);
            var newInnerRing = GetInnerZ(innerLine.Coordinates, road, lane);
            if (outerRing.Count < 2) return new List<Polygon3D>();

            return ApplyZOnPolies(points, newOuterRing, newInnerRing);
        }
    }
}
