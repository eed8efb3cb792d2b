/*
 * Builds the composite slope planes that run out from each platform edge. Generate lifts every
 * edge to 3D using its retaining-wall Z at both ends, asks the injected range calculator to split
 * it into cut and fill ranges, and sends each edge that has at least one range to
 * GenerateCompositePlane. That method finds the end-point directions with EndPointCalculation,
 * adds a slanted plane at an end wherever a neighbouring direction is given, and then adds one
 * regular plane per range. The constructor's dictionaries are lookups keyed by the edge line,
 * shared by every call, and every edge passed in must be a key in all of them.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class CutFillCompositePlaneGenerator : ICompositePlaneGenerator
    {
        /// <summary>
        /// Supplies the cut and fill ranges per edge in Generate; the generator itself does no
        /// terrain sampling.
        /// </summary>
        private readonly ICompositePlaneRangeCalculator _cutFillRangeCalculator;
        public Dictionary<LineD,AutoSlopeLimitingInfo> AutoSlopeLimitingInfos { get; private set; }
        public Dictionary<LineD, IZValueFinder> TerrainZValueFinder { get; private set; }
        public Dictionary<LineD, ILineZValueProvider> LineWithZValues { get; private set; }
        public Dictionary<LineD, CutFillRatio> LineCutFillDictionary { get; private set; }
        public Dictionary<PointD, List<ConnectedLine>> PointLineMap { get; private set; }
        public BiDictionary<int, LineD> LineIndexReference { get; private set; }
        public Direction Direction { get; private set; }
        /// <summary>
        /// Passed to each new EndPointCalculation, so it must be set before Generate or
        /// GenerateCompositePlane is called.
        /// </summary>
        public double SnapToPlatformAngleR { get; set; }
        [System.Obsolete("Not used here")]
        public double OffsetDistance { get; set; }
        /// <summary>
        /// Gives every edge key of lineCutFillDictionary the same slope design, so that the
        /// AutoSlopeLimitingInfos lookup in Generate succeeds for each of those edges.
        /// </summary>
        public CutFillCompositePlaneGenerator(AutoSlopeLimitingInfo autoSlopeParam,Dictionary<LineD, IZValueFinder> terrainZValueFinder, Dictionary<LineD, ILineZValueProvider> lineWithZValues, Dictionary<LineD, CutFillRatio> lineCutFillDictionary, Dictionary<PointD, List<ConnectedLine>> pointLineMap, BiDictionary<int, LineD> lineIndexReference, Direction direction, ICompositePlaneRangeCalculator rangeCalculator) 
            : this(lineCutFillDictionary.ToDictionary(k=>k.Key, v=>autoSlopeParam), terrainZValueFinder, lineWithZValues, lineCutFillDictionary, pointLineMap, lineIndexReference, direction, rangeCalculator)
        {
        }
        public CutFillCompositePlaneGenerator(Dictionary<LineD, AutoSlopeLimitingInfo> slopeDesignProvider, Dictionary<LineD, IZValueFinder> terrainZValueFinder, Dictionary<LineD, ILineZValueProvider> lineWithZValues, Dictionary<LineD, CutFillRatio> lineCutFillDictionary, Dictionary<PointD, List<ConnectedLine>> pointLineMap, BiDictionary<int, LineD> lineIndexReference, Direction direction, ICompositePlaneRangeCalculator rangeCalculator)
        {
            LineIndexReference = lineIndexReference;
            LineCutFillDictionary = lineCutFillDictionary;
            LineWithZValues = lineWithZValues;
            PointLineMap = pointLineMap;
            TerrainZValueFinder = terrainZValueFinder;
            AutoSlopeLimitingInfos = slopeDesignProvider;
            Direction = direction;
            _cutFillRangeCalculator = rangeCalculator;
        }

        /// <summary>
        /// Looks up the lines meeting at pt and maps each back to its index, leaving out the
        /// current edge. PointLineMap's indexer throws if pt is not a key. The sequence is lazy and
        /// is only walked when the creator reads it.
        /// </summary>
        private IEnumerable<int> OtherLineIndex(PointD pt, int currLineINdex)
        {
            return PointLineMap[pt].Select(p => LineIndexReference.GetBySecond(p.Line)).Where(i => i != currLineINdex);
        }

        /// <summary>
        /// Derives start and end directions from the neighbouring edges through a fresh
        /// EndPointCalculation, then builds the planes from them.
        /// </summary>
        public IList<CompositePlane> GenerateCompositePlane(LineD platformEdge, PointD normal, CutFillRatio platformEdgeCutFill, ILineZValueProvider platformEdgeZValues, int lineIndex, List<CompositePlaneRange> cutFillRanges, AutoSlopeLimitingInfo slopeDesign, bool sameSlopePlaneAtEnd)
        {
            var endPoints = new EndPointCalculation(LineCutFillDictionary, PointLineMap, LineIndexReference, SnapToPlatformAngleR, Direction, sameSlopePlaneAtEnd);
            endPoints.Calculate(platformEdge, normal, platformEdgeCutFill, platformEdgeZValues, lineIndex, cutFillRanges, slopeDesign, TerrainZValueFinder[platformEdge]);
            return GenerateCompositePlane(platformEdge, normal, platformEdgeCutFill, platformEdgeZValues, lineIndex, cutFillRanges, slopeDesign, endPoints);
        }
        /// <summary>
        /// Uses the same end-point result both as the directions and as the bounds.
        /// </summary>
        public IList<CompositePlane> GenerateCompositePlane(LineD platformEdge, PointD normal, CutFillRatio platformEdgeCutFill, ILineZValueProvider platformEdgeZValues, int lineIndex, List<CompositePlaneRange> cutFillRanges, AutoSlopeLimitingInfo slopeDesign, EndPointCalculation endPoints)
        {
            return GenerateCompositePlane(platformEdge, normal, platformEdgeCutFill, platformEdgeZValues, lineIndex, cutFillRanges, slopeDesign, endPoints, endPoints);
        }
        /// <summary>
        /// Returns a line from startpoint along the first pointer direction, or along _default when
        /// the key is null. The line is one direction-vector long, so only its direction carries
        /// meaning.
        /// </summary>
        private LineD CreateBounds(KeyValuePair<PointersDirection, bool> direction, PointD startpoint,PointD _default)
        {
            PointD normal = direction.Key == null ? _default : (PointD)direction.Key.First().Direction;
            return new LineD(startpoint, startpoint + normal);
        }
        /// <summary>
        /// A null key with a false flag at either end gives no planes for the edge at all.
        /// </summary>
        public IList<CompositePlane> GenerateCompositePlane(LineD platformEdge, PointD normal, CutFillRatio platformEdgeCutFill, ILineZValueProvider platformEdgeZValues, int lineIndex, List<CompositePlaneRange> cutFillRanges, AutoSlopeLimitingInfo slopeDesign, EndPointCalculation endPoints, EndPointCalculation bounds)
        {

            if (endPoints.StartDirection.Key == null && endPoints.StartDirection.Value == false)
                return new List<CompositePlane>();
            if (endPoints.EndDirection.Key == null && endPoints.EndDirection.Value == false)
                return new List<CompositePlane>();
            // Lists the edges joined at both ends, so the creator knows which neighbouring indices
            // to relate the planes to.
            IEnumerable<int> otherLines = OtherLineIndex(platformEdge.StartPoint, lineIndex).Concat(OtherLineIndex(platformEdge.EndPoint, lineIndex));
            var startBound = CreateBounds(bounds.StartDirection,bounds.StartPoint,platformEdge.NormalVector);
            var endBound = CreateBounds(bounds.EndDirection, bounds.EndPoint, platformEdge.NormalVector);
            CompositePlaneCreator creator = new CompositePlaneCreator(lineIndex, otherLines, startBound, endBound);
            // Maps a parameter t along the edge, with 0 at the start and 1 at the end, to a 3D
            // point on the edge. Its Z comes from ZGetter using the edge's Z provider, terrain and
            // cut-fill ratio.
            System.Func<double, Point3D> getPoint3D = (t) => new Point3D(platformEdge.Interpolate(t), ZGetter.GetZ(platformEdge, t, platformEdgeZValues, TerrainZValueFinder[platformEdge], platformEdgeCutFill));
            var planes = new List<CompositePlane>();

            // Only the first range decides the start side and only the last range decides the end
            // side. The list must not be empty, because First throws otherwise.
            CompositePlaneRange range = cutFillRanges.First();
            // At the start, the neighbouring direction goes into the creator's first optional
            // slot. The end side below uses the second slot.
            var creatorFunc = new System.Func<Point3D, PointersDirection, PointersDirection, bool, CompositePlane>((p, d,ed,b) => creator.CreateSlanted(p, d,ed,null, b));
            PointersDirection startDir = GetBoundingDir(platformEdge, platformEdgeCutFill, platformEdgeZValues, range.tStart, range.IsCut, endPoints.StartDirection, creatorFunc, getPoint3D, planes, slopeDesign);
            // The start direction is only replaced when the neighbour did not ask for a slanted
            // plane and the bound's angle is smaller than the current one. When bounds is
            // endPoints, a key with a false flag is compared with itself, so nothing is replaced.
            if (endPoints.StartDirection.Value == false && IsSmallerAngle(startDir, bounds.StartDirection.Key, normal))
                startDir = bounds.StartDirection.Key ?? GetPointersDirection(platformEdge.NormalVector, range.IsCut, platformEdgeCutFill, slopeDesign, 1d);
            range = cutFillRanges.Last();
            creatorFunc = new System.Func<Point3D, PointersDirection, PointersDirection, bool, CompositePlane>((p, d, ed, b) => creator.CreateSlanted(p, d,null,ed, b));
            PointersDirection endDir = GetBoundingDir(platformEdge, platformEdgeCutFill, platformEdgeZValues, range.tEnd, range.IsCut, endPoints.EndDirection, creatorFunc, getPoint3D, planes, slopeDesign);
            // The arguments are swapped compared with the start side, so the test runs the other
            // way round for the end.
            if (endPoints.EndDirection.Value == false && IsSmallerAngle(bounds.EndDirection.Key, endDir, normal))
                endDir = bounds.EndDirection.Key ?? GetPointersDirection(platformEdge.NormalVector, range.IsCut, platformEdgeCutFill, slopeDesign, 1d);
            // Slanted end planes, if any, come first in the list, followed by the regular planes
            // in range order.
            planes.AddRange(CreateRegularPlanes(platformEdge, platformEdgeCutFill, cutFillRanges, creator, getPoint3D, startDir, endDir, slopeDesign));
            return planes;
        }
        /// <summary>
        /// Measures both directions from referenceAngle and shifts any angle above π down by 2π, so
        /// 1.5π becomes −0.5π. A null direction counts as 0. The result is true when first's angle
        /// is larger than second's.
        /// </summary>
        private bool IsSmallerAngle(PointersDirection first, PointersDirection second,PointD referenceAngle)
        {
            var firstAngle = first != null ? new LineD(new PointD(), referenceAngle).AngleR(new LineD(new PointD(), (PointD)first.Current.Direction)) : 0d;
            var secondAngle = second != null ? new LineD(new PointD(), referenceAngle).AngleR(new LineD(new PointD(), (PointD)second.Current.Direction)) : 0d;
            if (firstAngle > System.Math.PI)
                firstAngle = firstAngle - 2d * System.Math.PI;
            if (secondAngle > System.Math.PI)
                secondAngle = secondAngle - 2d * System.Math.PI;
            return firstAngle > secondAngle;
        }
        private PointersDirection GetBoundingDir(LineD platformEdge, CutFillRatio platformEdgeCutFill, ILineZValueProvider platformEdgeZValues, double t, bool isCut, KeyValuePair<PointersDirection, bool> startPtDirection, System.Func<Point3D, PointersDirection,PointersDirection, bool, CompositePlane> creatorFunc, System.Func<double, Point3D> getPoint3D, List<CompositePlane> planes, AutoSlopeLimitingInfo slopeDesign)
        {
            // A neighbour direction with a false flag is used as-is; any other case goes through
            // CreateSlantedPlane.
            return (startPtDirection.Key != null && startPtDirection.Value == false) ? startPtDirection.Key : CreateSlantedPlane(platformEdge, platformEdgeCutFill, platformEdgeZValues, t, isCut, startPtDirection, creatorFunc, getPoint3D, planes, slopeDesign);
        }
        /// <summary>
        /// Always returns the edge's own normal-based direction. When a neighbour direction exists,
        /// it also adds a slanted plane at t that spans from that normal direction to the
        /// neighbour's.
        /// </summary>
        private PointersDirection CreateSlantedPlane(LineD platformEdge, CutFillRatio platformEdgeCutFill, ILineZValueProvider platformEdgeZValues, double t, bool isCut, KeyValuePair<PointersDirection, bool> endPtDirection, System.Func<Point3D, PointersDirection,PointersDirection, bool, CompositePlane> creatorFunc, System.Func<double, Point3D> getPoint3D, List<CompositePlane> planes, AutoSlopeLimitingInfo slopeDesign)
        {
            PointersDirection endPtNormalDirection = GetPointersDirection(platformEdge.NormalVector, isCut, platformEdgeCutFill, slopeDesign, 1d);
            if (endPtDirection.Key != null)
            {
                // The plane gets a copy, so the returned direction stays separate from the one
                // held by the plane.
                PointersDirection tempNormalDirection = endPtNormalDirection.Copy();
                Point3D point = getPoint3D(t);
                planes.Add(creatorFunc(point, tempNormalDirection, endPtDirection.Key, isCut));
            }
            return endPtNormalDirection;
        }

        /// <summary>
        /// Lazy iterator that yields one plane per range, between the 3D points at tStart and tEnd.
        /// The first range's start side uses firstDir and the last range's end side uses lastDir.
        /// With one range, both apply to the same plane.
        /// </summary>
        private IEnumerable<CompositePlane> CreateRegularPlanes(LineD platformEdge, CutFillRatio platformEdgeCutFill, List<CompositePlaneRange> cutFillRanges, CompositePlaneCreator creator, System.Func<double, Point3D> getPoint3D, PointersDirection firstDir, PointersDirection lastDir, AutoSlopeLimitingInfo slopeDesign)
        {
            int i = 0;
            while (i < cutFillRanges.Count)
            {
                CompositePlaneRange range = cutFillRanges[i];
                Point3D point1 = getPoint3D(range.tStart);
                Point3D point2 = getPoint3D(range.tEnd);
                // Inner range borders use the plain normal direction for that range's cut or fill
                // side.
                PointersDirection dir1 = i == 0 ? firstDir : GetPointersDirection(platformEdge.NormalVector, range.IsCut, platformEdgeCutFill, slopeDesign, 1d);
                PointersDirection dir2 = i == cutFillRanges.Count - 1 ? lastDir : GetPointersDirection(platformEdge.NormalVector, range.IsCut, platformEdgeCutFill, slopeDesign, 1d);
                yield return creator.CreateRegular(point1, point2, dir1, dir2, range.IsCut);
                i++;
            }
        }

        /// <summary>
        /// Creates the ray directions down the slope for one side with zero padding. The
        /// generator's own Direction is passed, while the ratio's SlopeDirection picks the top line
        /// number.
        /// </summary>
        private PointersDirection GetPointersDirection(PointD normal, bool isCut, CutFillRatio ratio, AutoSlopeLimitingInfo slopeDesign, double modifyingFactor)
        {
            double paddingDistance = 0d;
            // This is +1 when slope-in differs from cut and −1 otherwise. For example,
            // SlopeDirection In with fill gives true XOR false, so 1; In with cut gives −1.
            double topLineNumber = paddingDistance + ((ratio.SlopeDirection == Direction.In) ^ isCut ? 1 : -1);
            return RayPointerDirection.GetPointersDirection(new CutFillInfo(ratio.CutRatio, ratio.FillRatio, ratio.SlopeInRatio), slopeDesign, normal, paddingDistance, topLineNumber, Direction, modifyingFactor);
        }
        /// <summary>
        /// Uses each edge's own NormalVector as the outward normal.
        /// </summary>
        public List<CompositePlane> Generate(BiDictionary<int, LineD> polyLines, double rayInterval, int maxRayNumber, bool sameSlopePlaneAtEnd)
        {
            return Generate(polyLines.ToDictionary(kv => kv.Key, kv => System.Tuple.Create(kv.Value, kv.Value.NormalVector)),rayInterval,maxRayNumber, sameSlopePlaneAtEnd);
        }
        public List<CompositePlane> Generate(IDictionary<int, System.Tuple<LineD,PointD>> polyLines, double rayInterval, int maxRayNumber, bool sameSlopePlaneAtEnd)
        {
            List<CompositePlane> compositePlanes = new List<CompositePlane>();
            // The 3D ends take retaining-wall Z at t=0 and t=1, so each edge must have an entry in
            // LineWithZValues.
            var lines3D = polyLines.Select(d => d.Value).Select(l => new Line3D(new Point3D(l.Item1.StartPoint, LineWithZValues[l.Item1].GetZRetainingWall(0)), new Point3D(l.Item1.EndPoint, LineWithZValues[l.Item1].GetZRetainingWall(1)))); 
            Dictionary<LineD, List<CompositePlaneRange>> allRanges = _cutFillRangeCalculator.GetRanges(lines3D.ToList());
            foreach (var kv in polyLines)
            {
                List<CompositePlaneRange> cutFillRanges = allRanges[kv.Value.Item1];
                // Edges with no cut or fill range produce no planes. The indexer above still
                // throws if the calculator left an edge out.
                if (cutFillRanges.Any())
                {
                    var zValueProvider = LineWithZValues[kv.Value.Item1];
                    var planes = GenerateCompositePlane(kv.Value.Item1, kv.Value.Item2, LineCutFillDictionary[kv.Value.Item1], zValueProvider, kv.Key, cutFillRanges, AutoSlopeLimitingInfos[kv.Value.Item1], sameSlopePlaneAtEnd);
                    compositePlanes.AddRange(planes);
                }

            }
            return compositePlanes;
        }
    }
}
