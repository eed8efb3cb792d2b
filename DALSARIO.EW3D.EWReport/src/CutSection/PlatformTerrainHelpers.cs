/*
 * Splits a cut-section terrain profile into topsoil stretches and turns them into line segments or
 * closed 2D polygons. Each terrain line sits in the profile at a running distance R along the
 * section. In platform mode, whole terrain lines under a platform go to the boundary its outline
 * overlaps most. In boundary mode, each terrain line is clipped to each boundary's span. Either
 * way, lines are grouped per boundary and split wherever R jumps. Separately, cut lines are
 * intersected with boundary polygons to find the inside stretches of each cut line, which are the
 * inputs to both modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.EW3D.EWReport.Volume;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.EWReport.CutSection;

public static class PlatformTerrainHelpers
{
    /// <summary>
    /// Sums the platform-line lengths of sections 0 through end inclusive. With end = -1, the range
    /// is empty and the result is 0, which is what the first section needs as its starting
    /// distance.
    /// </summary>
    public static double ObtainPlatformTerrainLength(List<PlatformTerrainSection> platformTerrainSections, int end) =>
        Enumerable.Range(0, end + 1)
            .Sum(i => platformTerrainSections[i].PlatformLines.Sum(pline => pline.Length));


    /// <summary>
    /// Obtain TopSoil from PlatformSection (PlaceKind == Platform)
    /// if platform bound is not set, use boundaries
    /// </summary>
    /// <param name="platformTerrainSections">platform terrain sections</param>
    /// <param name="boundaryPoints">intersection points between cut section and boundary</param>
    private static List<Tuple<BoundaryLineInfo, List<ClippedTerrainLine>>> TopSoilSegregationPlatform(List<PlatformTerrainSection> platformTerrainSections, List<BoundaryLineInfo> boundaryPoints)
    {
        // With no boundaries, no topsoil can be assigned, so an empty result is returned before
        // any section is examined.
        if (!boundaryPoints.Any())
        {
            return new List<Tuple<BoundaryLineInfo, List<ClippedTerrainLine>>>();
        }

        var topSoils = new Dictionary<BoundaryLineInfo, List<ClippedTerrainLine>>();

        // Reverses the caller's list in place when the first boundary line points toward negative
        // X, so later order-dependent steps see boundaries running toward positive X.
        if (Math.Sign(boundaryPoints[0].Line.Direction.X) == -1)
            boundaryPoints.Reverse();
        
        for (int i = 0; i < platformTerrainSections.Count; i++)
        {
            PlatformTerrainSection section = platformTerrainSections[i];
            // Only the first metadata entry of a section decides whether it is a platform section.
            if (section.MetaData.First().Value.ContainsPlatform)
            {
                BoundaryLineInfo boundary = GetCorrespondingTopSoilDepth(section, boundaryPoints);
                // The starting distance R for this section is the total platform length of all
                // earlier sections, whether or not those sections held a platform.
                double previousR = ObtainPlatformTerrainLength(platformTerrainSections, i-1);

                for (int j = 0; j < section.TerrainLines.Count; j++)
                {
                    Line3D terrain = section.TerrainLines[j];
                    Line3D platform = section.PlatformLines[j];
                    double clipEndR = previousR + terrain.Length;

                    // Terrain and platform lines are paired by index, and R is advanced by the
                    // terrain length, so both lengths are expected to match within 0.001.
                    DebugEx.Assert(terrain.Length, platform.Length, 0.001);
                    if (section.MetaData.Values.First().PlatformData is not null)
                    {
                        if (boundary != null)
                        {
                            if (!topSoils.ContainsKey(boundary))
                            {
                                topSoils[boundary] = new List<ClippedTerrainLine>();
                            }

                            // The whole terrain line is taken, so the clip runs from parameter 0
                            // to 1, starting at the running distance previousR.
                            topSoils[boundary].Add(new ClippedTerrainLine(terrain, previousR, 0.0, 1.0));
                        }
                        // R only advances while platform data exists, so a section without it adds
                        // nothing to the running distance for later lines in that section.
                        previousR = clipEndR;
                    }
                }
            }
        }

        // Splitting at gaps makes each returned list a continuous run in R.
        return BreakNotContinuousLines(topSoils);
    }

    /// <summary>
    /// Returns the boundary whose line shares the longest overlap with the platform outline. It
    /// returns null when the section has no platform data or when no boundary line crosses the
    /// outline at two or more points with a positive overlap.
    /// </summary>
    private static BoundaryLineInfo GetCorrespondingTopSoilDepth(PlatformTerrainSection section, List<BoundaryLineInfo> boundaryPoints)
    {
        BoundaryLineInfo dominateBoundary = null;
        IPlatform platformData = section.MetaData.Values.ToList().First().PlatformData;
        if (platformData != null)
        {
            //構台一定四邊形，確保轉向為CounterClockWise
            PolygonD platformBound = platformData.PolyBound().ReturnCounterClockWise();

            //platform與boundary做交點，交點必為兩個
            List<List<PointD>> interPoints = boundaryPoints.Select(p => platformBound.Intersect2(p.Line)).ToList();

            //與哪個boundary交長度最多
            double maxLength = 0;
            for (int i = 0; i < interPoints.Count; i++)
            {
                if (interPoints[i].Count > 1)
                {
                    // Only the first and last intersection points are used, so the test segment
                    // spans the whole crossing of the outline.
                    LineD overlapTest = new(interPoints[i].First(), interPoints[i].Last());
                    boundaryPoints[i].Line.IsLineOverlap(overlapTest, out double overlapLength);
                    if (overlapLength > maxLength)
                    {
                        maxLength = overlapLength;
                        dominateBoundary = boundaryPoints[i];
                    }
                }
            }
        }

        return dominateBoundary;
    }

    /// <summary>
    /// Runs lazily, so the segregation only happens once the sequence is enumerated. Each clipped
    /// terrain line becomes one segment that carries its boundary's mark and topsoil depth.
    /// </summary>
    public static IEnumerable<TerrainLineSegment> ConstructTopSoilPoly(List<PlatformTerrainSection> platformTerrainSections, List<BoundaryLineInfo> boundaryPoints, bool topSoilForBoundary)
    {
        var topSoils = TopSoilSegregation(platformTerrainSections, boundaryPoints, topSoilForBoundary);

        foreach ((BoundaryLineInfo boundary, List<ClippedTerrainLine> topSoil) in topSoils)
        {
            foreach (ClippedTerrainLine clippedLine in topSoil)
            {
                var segment = new TerrainLineSegment
                {
                    Boundary = boundary.Mark,
                    CutLine = new(clippedLine.ClipTerrainStartPoint, clippedLine.ClipStartZ, clippedLine.ClipTerrainEndPoint, clippedLine.ClipEndZ),
                    TopSoil = boundary.TopSoilDepth,
                };

                yield return segment;
            }
        }
    }

    /// <summary>
    /// True selects per-boundary clipping of every terrain line, and false selects whole-line
    /// assignment under platforms.
    /// </summary>
    private static List<Tuple<BoundaryLineInfo, List<ClippedTerrainLine>>> TopSoilSegregation(List<PlatformTerrainSection> platformTerrainSections, List<BoundaryLineInfo> boundaryPoints, bool topSoilForBoundary) =>
        topSoilForBoundary ? TopSoilSegregationBoundary(platformTerrainSections, boundaryPoints) : TopSoilSegregationPlatform(platformTerrainSections, boundaryPoints);

    /// <summary>
    ///     Construct PointD List for Boundary
    ///     ^
    ///     |  (2)
    ///     | (1)--(3)
    ///     |
    ///     |
    ///     |-------------------->
    ///     (1) is first point of topSoil list
    /// </summary>
    /// <param name="topSoil">
    ///     Boundary TopSoil Depth [cm]
    /// </param>
    /// <param name="startLength">Length of previous lines</param>
    private static List<PointD> ConstructTopSoilProfile2D(Tuple<BoundaryLineInfo, List<ClippedTerrainLine>> topSoil, double startLength)
    {
        (BoundaryLineInfo boundary, List<ClippedTerrainLine> clippedLines) = topSoil;

        // In app, "Depth" means from bottom to top of terrain.

        List<PointD> topSoilPoints = clippedLines
            .Select(lineWithDistance => new PointD(startLength + lineWithDistance.ClipStartR, lineWithDistance.ClipStartZ - boundary.TopSoilDepth))
            .ToList();

        // The list is never empty here, because every group built by BreakNotContinuousLines holds
        // at least one line.
        ClippedTerrainLine last = clippedLines.Last();
        topSoilPoints.Add(new(startLength + last.ClipEndR, last.ClipEndZ - boundary.TopSoilDepth));
        // Raises the first bottom point back by the depth, which puts it on the terrain surface
        // and gives the polygon a vertical left edge.
        topSoilPoints.Insert(0, topSoilPoints.First() + new PointD(0, boundary.TopSoilDepth));
        
        // (2)
        topSoilPoints.Add(topSoilPoints.Last() + new PointD(0, boundary.TopSoilDepth));

        return topSoilPoints;
    }


    /// <summary>
    ///     Use segment info of boundary to check
    ///     Find out the longest intersection between terrain line and boundary
    ///     and collect this intersection
    /// </summary>
    private static List<Tuple<BoundaryLineInfo, List<ClippedTerrainLine>>> TopSoilSegregationBoundary(List<PlatformTerrainSection> platformTerrainSections, List<BoundaryLineInfo> boundaryPoints)
    {
        var topSoils = new Dictionary<BoundaryLineInfo, List<ClippedTerrainLine>>();

        // tx is the running distance R, and it grows by every terrain line's length whether or not
        // any boundary clips that line.
        double tx = 0;
        foreach (var section in platformTerrainSections)
        {
            foreach (Line3D terrainLine in section.TerrainLines)
            {
                foreach (BoundaryLineInfo boundaryPoint in boundaryPoints)
                {
                    ClippedTerrainLine topSoilPoint = ComputeTopSoilPoint(boundaryPoint, terrainLine, tx);
                    if (topSoilPoint.IsValid)
                    {
                        // A fresh key is built from the boundary's line, mark and depth. Lines
                        // only group together if BoundaryLineInfo equality treats equal fields as
                        // the same key.
                        var boundary = new BoundaryLineInfo(boundaryPoint.Line, boundaryPoint.Mark, boundaryPoint.TopSoilDepth);
                        if (!topSoils.ContainsKey(boundary))
                        {
                            topSoils[boundary] = new List<ClippedTerrainLine>();
                        }

                        topSoils[boundary].Add(topSoilPoint);
                    }
                }
                tx += terrainLine.Length;
            }
        }

        return BreakNotContinuousLines(topSoils);
    }

    /// <summary>
    /// Walks each boundary's lines in insertion order and starts a new group wherever one line's
    /// end R differs from the next line's start R by more than Epsilon. A single boundary can
    /// therefore produce several entries.
    /// </summary>
    private static List<Tuple<BoundaryLineInfo, List<ClippedTerrainLine>>> BreakNotContinuousLines(Dictionary<BoundaryLineInfo, List<ClippedTerrainLine>> topSoils)
    {
        var result = new List<Tuple<BoundaryLineInfo, List<ClippedTerrainLine>>>();

        foreach (var topSoil in topSoils)
        {
            var linesWithDistance = new List<ClippedTerrainLine>();

            for (int i = 0; i < topSoil.Value.Count - 1; i++)
            {
                var line1 = topSoil.Value[i];
                var line2 = topSoil.Value[i + 1];
                linesWithDistance.Add(line1);

                if (!Epsilon.IsEqual(line1.ClipEndR, line2.ClipStartR, Epsilon.Value))
                {
                    result.Add(new(topSoil.Key, linesWithDistance));
                    linesWithDistance = new List<ClippedTerrainLine>();
                }
            }

            // Add the last segment
            linesWithDistance.Add(topSoil.Value.Last());
            // Every dictionary list was created together with its first add, so Last never sees an
            // empty list.
            result.Add(new(topSoil.Key, linesWithDistance));
        }

        return result;
    }

    /// <summary>
    /// Projects the boundary line's ends onto the terrain line as parameters and clamps them to
    /// [0,1]. For terrain from x=0 to 10 and a boundary from x=4 to 15, the clip is 0.4 to 1, so
    /// ClipStartR is tx+4. If the boundary runs opposite to the terrain, the start maps past the
    /// end and the result is invalid.
    /// </summary>
    private static ClippedTerrainLine ComputeTopSoilPoint(BoundaryLineInfo boundaryPoint, Line3D terrainLine, double tx)
    {
        var line2D = (LineD)terrainLine;
        double minDistance = Math.Max(line2D.MapPointToLinePos(boundaryPoint.Line.StartPoint), 0.0);
        double maxDistance = Math.Min(line2D.MapPointToLinePos(boundaryPoint.Line.EndPoint), 1.0);

        return new(terrainLine, tx, minDistance, maxDistance);
    }

    /// <summary>
    /// A terrain line plus a parameter range [ClipStartT, ClipEndT] along it. The R values are
    /// distances along the whole profile, found by adding PreviousR to the clipped fraction of this
    /// line's length.
    /// </summary>
    private readonly struct ClippedTerrainLine
    {
        private Line3D TerrainLine { get; }

        private double ClipStartT { get; }
        private double ClipEndT { get; }

        /// <summary>
        ///     Distance to Start Point of TerrainLine
        /// </summary>
        public double ClipStartR => PreviousR + ClipStartT * TerrainLine.Length;

        public double ClipStartZ => TerrainLine.Interpolate(ClipStartT).Z;

        public double ClipEndZ => TerrainLine.Interpolate(ClipEndT).Z;

        /// <summary>
        ///     Distance to Start Point of TerrainLine
        /// </summary>
        public double ClipEndR => PreviousR + ClipEndT * TerrainLine.Length;

        /// <summary>
        /// An empty or reversed range means the boundary does not cover this terrain line.
        /// </summary>
        public bool IsValid => ClipEndT > ClipStartT;

        public PointD ClipTerrainStartPoint => (PointD)TerrainLine.Interpolate(ClipStartT);

        public PointD ClipTerrainEndPoint => (PointD)TerrainLine.Interpolate(ClipEndT);

        /// <summary>
        ///     Length of TerrainLine multiple number before this line
        /// </summary>
        private double PreviousR { get; }

        public ClippedTerrainLine(Line3D terrainLine, double previousR, double clipStartT, double clipEndT)
        {
            TerrainLine = terrainLine;
            PreviousR = previousR;
            ClipStartT = clipStartT;
            ClipEndT = clipEndT;
        }
    }

    /// <summary>
    ///     Construct Polygon of TopSoil
    /// </summary>
    /// <returns>
    ///     List of TopSoil depth and its polygon
    /// </returns>
    public static IEnumerable<Tuple<List<PointD>, PolygonD>> ConstructTopSoilSegments(OglArea oglArea, DrawingMode contextDrawMode, List<PlatformTerrainSection> platformTerrainSections, List<BoundaryLineInfo> boundaryPoints, double startLength)
    {
        // Per-boundary clipping is used for the main area or for surface comparison, and platform
        // assignment otherwise. Each returned pair holds the open profile and the polygon that
        // closes it.
        var tops = TopSoilSegregation(platformTerrainSections, boundaryPoints, oglArea == OglArea.Main || contextDrawMode == DrawingMode.SurfaceComparison)
            .Select(topSoil => ConstructTopSoilProfile2D(topSoil, startLength)).ToList();

        foreach (List<PointD> oglSegment in tops.Where(oglSegment => oglSegment.Count != 0))
        {
            yield return new(oglSegment, new(CompleteTopSoilPolyProfiles(oglSegment)));
        }
    }

    /// <summary>
    /// The profile runs top-left, down to the bottom points, then up at the right. The terrain tops
    /// over the interior bottom points are appended in reverse to close the polygon. For the
    /// profile T0,B0,B1,B2,T2 this adds T1, and a four-point profile stays unchanged.
    /// </summary>
    private static List<PointD> CompleteTopSoilPolyProfiles(List<PointD> oglLinePoints)
    {
        DebugEx.Assert(oglLinePoints[0].X, oglLinePoints[1].X, Epsilon.Value);
        DebugEx.Assert(oglLinePoints[oglLinePoints.Count - 1].X, oglLinePoints[oglLinePoints.Count - 2].X, Epsilon.Value);

        var oglLinePointsCopy = new List<PointD>(oglLinePoints);

        // The first two points differ only by the depth, so the same offset lifts every interior
        // bottom point back onto the terrain.
        double topSoilDepth = oglLinePoints[0].Y - oglLinePoints[1].Y;

        for (int i = oglLinePoints.Count - 3; i > 1; i--)
        {
            PointD p = oglLinePointsCopy[i];
            oglLinePointsCopy.Add(new(p.X, p.Y + topSoilDepth));
        }

        return oglLinePointsCopy;
    }

    public static Dictionary<LineD, List<KeyValuePair<int, PointD>>> GetIntersectionPointWithIndex(List<LineD> lines, List<PolygonD> polygons)
    {
        var intersectionPoints = new Dictionary<LineD, List<KeyValuePair<int, PointD>>>();
        // Distinct prevents a duplicate-key exception from Dictionary.Add. The integer keys
        // returned index into polygons.
        foreach (LineD line in lines.Distinct())
        {
            intersectionPoints.Add(line, CutSectionPresenter.GetIntersectionPointWithIndex(line, polygons));
        }
        return intersectionPoints;
    }

    /// <summary>
    /// Wraps the single cut line in a list and returns its only entry.
    /// </summary>
    public static List<BoundaryLineInfo> CutSectionWithBoundary(LineD cutLine, List<BoundaryPoly3DInfo> topSoilDepths) => CutSectionWithBoundary(new List<LineD>{ cutLine }, topSoilDepths).First().Value;

    public static Dictionary<LineD, List<BoundaryLineInfo>> CutSectionWithBoundary(List<LineD> cutLines, List<BoundaryPoly3DInfo> boundaries)
    {
        var boundaryTopSoilDepth = new Dictionary<LineD, List<BoundaryLineInfo>>();

        Dictionary<LineD, List<KeyValuePair<int, PointD>>> cutLinePointDistance = PlatformTerrainHelpers.GetIntersectionPointWithIndex(cutLines, boundaries.Select(bb => bb.Boundary).ToList());

        // Where is evaluated while the dictionary is being filled, so a repeated cut line is
        // skipped instead of being computed again.
        foreach (LineD cutLine in cutLines.Where(cutLine => !boundaryTopSoilDepth.ContainsKey(cutLine)))
            boundaryTopSoilDepth[cutLine] = CutSectionWithBoundaryArea(cutLine, boundaries, cutLinePointDistance[cutLine]);


        return boundaryTopSoilDepth;
    }

    /// <summary>
    /// Each (polygon index, segment) pair becomes a BoundaryLineInfo that takes the mark and
    /// topsoil depth of the boundary at that index.
    /// </summary>
    public static List<BoundaryLineInfo> CutSectionWithBoundaryArea(LineD cutLine, List<BoundaryPoly3DInfo> boundaries, List<KeyValuePair<int, PointD>> boundaryPoints) =>
        GetBoundaryArea(cutLine, boundaries.Select(bb => bb.Boundary).ToList(), boundaryPoints).Select(boundary => new BoundaryLineInfo(boundary.Item2, boundaries[boundary.Item1].Mark, boundaries[boundary.Item1].TopSoil)).ToList();
    
    /// <summary>
    /// Intersections are grouped by polygon index and read as alternating entry and exit points
    /// along the cut line. When the cut line starts inside, the start point pairs with the first
    /// crossing, then the remaining crossings pair up, and a leftover crossing pairs with the end
    /// point when the end is inside. For start-inside and crossings a,b,c, the result is (start,a)
    /// and (b,c).
    /// </summary>
    internal static IEnumerable<Tuple<int, LineD>> GetBoundaryArea(LineD cutLine, List<PolygonD> boundaries, List<KeyValuePair<int, PointD>> boundaryPoints)
    {
        var boundaryEntity = new List<Tuple<int, LineD>>();

        foreach (var group in boundaryPoints.GroupBy(p => p.Key).ToList())
        {
            var intersection = group.ToList();
            PolygonD boundary = boundaries[intersection[0].Key];
            
            //只有cutLine的交點在boundary內
            if (intersection.Count == 1)
            {
                PointD startPoint, endPoint;
                // With a single crossing, the inside part runs between the contained cut-line
                // endpoint and that crossing. If neither endpoint is inside, the touch is skipped.
                if (boundary.Contains(cutLine.StartPoint))
                {
                    startPoint = cutLine.StartPoint;
                    endPoint = intersection[0].Value;
                }
                else if (boundary.Contains(cutLine.EndPoint))
                {
                    startPoint = intersection[0].Value;
                    endPoint = cutLine.EndPoint;
                }
                else
                {
                    continue;
                }

                boundaryEntity.Add(new(intersection[0].Key, new(startPoint, endPoint)));
                continue;
            }

            bool startBoundary = boundary.Contains(cutLine.StartPoint);
            bool endBoundary = boundary.Contains(cutLine.EndPoint);

            for (int i = 0; i < intersection.Count; i++)
            {
                // A crossing that equals a cut-line endpoint is not paired with the start, which
                // avoids a zero-length piece.
                bool distinctEndPoint = intersection[i].Value == cutLine.StartPoint || 
                                        intersection[i].Value == cutLine.EndPoint;
                if (i == 0 && startBoundary && !distinctEndPoint)
                {
                    //起點落在boundary內
                    boundaryEntity.Add(new(intersection[0].Key, new(cutLine.StartPoint, intersection[i].Value)));
                    continue;
                }

                PointD start = intersection[i].Value;
                if (i + 1 < intersection.Count)
                {
                    PointD end = intersection[i + 1].Value;
                    boundaryEntity.Add(new(intersection[0].Key, new(start, end)));
                    // Both points of the pair have been consumed, so the index skips the exit
                    // point.
                    i++; // 增加 i 每次迭代兩步，不用多做處理
                }
                else if (endBoundary)
                {
                    // 結尾落在boundary內
                    boundaryEntity.Add(new(intersection[i].Key, new(start, cutLine.EndPoint)));
                }
            }
        }

        // Pieces of length 1 or less are dropped, and the rest are ordered by their distance from
        // the cut line's start.
        return boundaryEntity.Where(p => p.Item2.Length > 1).OrderBy(p => p.Item2.StartPoint.Distance(cutLine.StartPoint));
    }
}
