/*
 * Turns cut lines into data for cut-section drawings and hands that data to the view. Each cut
 * line's platform and terrain sections come from one of two places: GenCutSection2, run by
 * Generate, or a precomputed dictionary given to the third constructor. Each cut line is
 * intersected with boundary polygons to get crossing points and boundary-area segments that carry
 * a topsoil depth. Each cut line also gets a start position, and the results are packed into
 * CutViewGenerationInput objects passed to View.GenCut. The ViewCutLine overloads need Generate to
 * have filled SectionCutInformation first. ShowCutLine and ShowAllCutLine read only the data set
 * by the third constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using Boundary = DALSARIO.EW3D.Data.Boundary;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using CutSection = DALSARIO.EW3D.Data.CutSection;

    /// <summary>
    /// Cutting section presenter mainly use cut section to calculate intersection terrain with platform (with or without boundary)
    /// and passing the result to our cutview to generate drawing.
    ///
    /// ###Different Case where cutting section can happen
    /// -> Cut Platforms with boundary
    /// -> Cut Platforms without boundary
    /// -> Cut terrain
    /// -> Cut terrain with boundary
    /// -> Showing platform with/without boundary
    /// -> Showing terrain with boundary.
    /// </summary>
    public class CutSectionPresenter
    {
        /// <summary>
        /// One drawing request for View.GenCut, covering the cut line, its boundary crossings, its
        /// boundary areas, its sections and its drawing offset.
        /// </summary>
        public class CutViewGenerationInput
        {
            public LineD                                           CutLine          { get; set; }
            public string                                          Mark             { get; set; }
            public List<PointD>                                    BoundaryPoints   { get; set; }
            public List<BoundaryLineInfo>                          BoundaryAreas    { get; set; }
            public List<PlatformTerrainSection>                    Sections         { get; set; }
            /// <summary>
            /// Set to 0 by the first ViewCutLine overload, to a signed distance by
            /// ComputeStartPosition, or to a plain distance in the single-line overload.
            /// </summary>
            public double                                          StartPosition    { get; set; }
            public PaperSettingInfo                                PaperSetting     { get; set; }

            /// <summary>
            /// Falls back to a unit scale of (1,1) when no paper setting is attached.
            /// </summary>
            public PointD Scale => PaperSetting?.Scale ?? new PointD(1,1);

            /// <summary>
            /// Only ShowCutLine copies IsMasterString and MasterLeftOffset from the section data;
            /// every other path leaves them at false and 0.
            /// </summary>
            public bool    IsMasterString    { get; set; }
            public double  MasterLeftOffset  { get; set; }
        }

        /// <summary>
        /// Identity depends on CutSectionData alone; Mark, ZeroPoint and PaperSetting take no part
        /// in equality or hashing. A HashSet of these therefore holds at most one entry per section
        /// data, which ShowCutLine relies on when it adds them as dictionary keys.
        /// </summary>
        public class CutSectionInfos
        {
            public ICutSectionData CutSectionData { get; }
            public string Mark { get; }
            public PointD ZeroPoint { get; }

            public PaperSettingInfo PaperSetting { get; }

            public CutSectionInfos(ICutSectionData cutSectionData, string mark, PointD zeroPoint, PaperSettingInfo paperSetting)
            {
                CutSectionData = cutSectionData;
                Mark = mark;
                ZeroPoint = zeroPoint;
                PaperSetting = paperSetting;
            }

            /// <summary>
            /// The cast is unchecked, so comparing with an object of another type throws
            /// InvalidCastException instead of returning false.
            /// </summary>
            public override bool Equals(object obj) => Equals((CutSectionInfos) obj);
            /// <summary>
            /// The two-argument Equals here is the static object.Equals, so two null section data
            /// compare equal and a single null compares unequal without throwing.
            /// </summary>
            private bool Equals(CutSectionInfos other) => Equals(CutSectionData, other.CutSectionData);

            /// <summary>
            /// Matches Equals: null section data hash to 0, and anything else uses the section
            /// data's own hash.
            /// </summary>
            public override int GetHashCode()
            {
                return CutSectionData == null ? 0 : CutSectionData.GetHashCode();
            }
        }

        /// <summary>
        /// Maps each boundary polygon to a (mark, topsoil depth) pair. Only the precomputed-data
        /// constructor assigns it, and ShowCutLine reads it.
        /// </summary>
        private readonly Dictionary<PolygonD, Tuple<string, double>> _boundariesWithTopsoilDepth;

        /// <summary>
        /// Assigned only by the ZoneCutFill constructor; the zone is taken from it.
        /// </summary>
        private ZoneCutFill ZoneCutFill;

        /// <summary>
        /// from zonecutfill
        /// one time cut section with platform and boundary
        /// </summary>
        /// <param name="zoneCutFill"></param>
        /// <param name="terrainMesh"></param>
        /// <param name="platforms"></param>
        /// <param name="view"></param>
        public CutSectionPresenter(ZoneCutFill zoneCutFill, ElementCoordinate3D terrainMesh, Platforms platforms, CutSectionViewBare view)
        {
            // When zoneCutFill is not null, Zone is set. A non-null Zone makes BoundaryPoly3DInfos
            // and GenerateCutViewGenerationInputs read Zone.Boundaries and Zone.Offset instead of
            // Boundaries.
            View = view;
            ZoneCutFill = zoneCutFill;
            if (ZoneCutFill != null)
                Zone = ZoneCutFill.Zone;
            Boundaries = new Boundaries(null);
            // Null propagation passes a null platform set to the generator when zoneCutFill or its
            // CutFillRes is null.
            genCutSection2 = new GenCutSection2(ZoneCutFill?.CutFillRes?.PlatformWithSubPlatforms, terrainMesh, platforms);
        }

        /// <summary>
        /// surface comparison between a base and a comparison surface within the given boundaries
        /// </summary>
        /// <param name="baseSurface"></param>
        /// <param name="comparisonSurface"></param>
        /// <param name="boundaries"></param>
        /// <param name="cutSectionViewBare"></param>
        public CutSectionPresenter(ElementCoordinate3D baseSurface,
                                   ElementCoordinate3D comparisonSurface,
                                   Boundaries boundaries,
                                   CutSectionViewBare cutSectionViewBare
        )
        {
            View = cutSectionViewBare;
            // A null argument is replaced by a Boundaries built from null, so later reads of
            // Boundaries.List do not dereference a null field.
            Boundaries = boundaries ?? new Boundaries(null);
            // Only the generator receives counter-clockwise copies of the polygons. The stored
            // Boundaries keep their given orientation for the intersections done later.
            genCutSection2 = new GenCutSection2(baseSurface, comparisonSurface, Boundaries.List.Select(p => p.Poly.ReturnCounterClockWise())
                                                                                           .ToList());
            // This constructor sets both the drawing mode and the labels; labels pass through
            // OverrideLabel and are upper-cased.
            View.DrawMode = DrawingMode.SurfaceComparison;
            OverrideLabel(CutSectionLabel.BaseSurface, "base surface");
            OverrideLabel(CutSectionLabel.ComparisonSurface, "comparison surface");
        }


        /// <summary>
        /// created from precomputed section data
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="sectionData"></param>
        /// <param name="boundariesWithTopsoilDepth"></param>
        /// <param name="view"></param>
        public CutSectionPresenter(DrawingMode mode,
                                   Dictionary<ICutSectionData, List<PlatformTerrainSection>> sectionData,
                                   Dictionary<PolygonD, Tuple<string, double>> boundariesWithTopsoilDepth,
                                   CutSectionViewBare view)
        {
            // Copies the entries into a new dictionary, so later changes to the caller's
            // dictionary do not reach this presenter. The section lists themselves are still
            // shared.
            SectionCutInformation2 = new Dictionary<ICutSectionData, List<PlatformTerrainSection>>(sectionData);
            // A null argument becomes an empty map, so ShowCutLine then draws without boundaries.
            _boundariesWithTopsoilDepth = boundariesWithTopsoilDepth ?? new Dictionary<PolygonD, Tuple<string, double>>();
            View = view;

            // Here the mode only selects the label overrides; View.DrawMode is not assigned by
            // this constructor.
            if (mode == DrawingMode.SurfaceComparison)
            {
                OverrideLabel(CutSectionLabel.BaseSurface, "base surface");
                OverrideLabel(CutSectionLabel.ComparisonSurface, "comparison surface");
            }
        }

        /// <summary>
        /// Null unless the presenter came from a non-null ZoneCutFill.
        /// </summary>
        private Zone Zone { get; }

        public CutSectionViewBare View { get; }
        private Boundaries Boundaries { get; }
        private GenCutSection2 genCutSection2 { get; }

        /// <summary>
        /// Forwards to the generator, which only the first two constructors create.
        /// </summary>
        public ElementCoordinate3D TerrainMesh
        {
            get => genCutSection2.TerrainMesh;
            set => genCutSection2.TerrainMesh = value;
        }

        public bool DrawAllSectionBoundary
        {
            get => View.DrawAllSectionBoundary;
            set => View.DrawAllSectionBoundary = value;
        }

        public bool DrawOffsetCenterLine
        {
            get => View.DrawCenterLine;
            set => View.DrawCenterLine = value;
        }

        /// <summary>
        /// Keyed by cut line and replaced on each Generate call. The ViewCutLine overloads index it
        /// directly, so asking for a line that was not generated throws KeyNotFoundException.
        /// </summary>
        public Dictionary<LineD, List<PlatformTerrainSection>> SectionCutInformation { get; private set; }
        /// <summary>
        /// Filled only by the precomputed-data constructor, keyed by section data, and read by
        /// ShowCutLine and ShowAllCutLine.
        /// </summary>
        private Dictionary<ICutSectionData, List<PlatformTerrainSection>> SectionCutInformation2 { get; }

        /// <summary>
        /// Wraps the cache in CutlineCachHelper so that SerializeHelper writes it with type
        /// information.
        /// </summary>
        public static void Save(Dictionary<LineD, List<PlatformTerrainSection>> cutLineCache, string filePath)
        {
            SerializeHelper.Save(new CutlineCachHelper {Caches = cutLineCache}, filePath);
        }

        /// <summary>
        /// cut sections along the given lines
        /// </summary>
        /// <param name="cutLine"></param>
        public void Generate(List<LineD> cutLine)
        {
            // Keeps only the per-line breakdown of the generator's result and discards whatever
            // earlier Generate calls stored.
            SectionCutInformation = genCutSection2.SectionCut(cutLine)
                                                  .CutSectionResultBreakdown;
        }

        /// <summary>
        /// Distinct is needed because ToDictionary throws on a repeated key. For example, the same
        /// line passed twice yields one entry, not an ArgumentException.
        /// </summary>
        private static Dictionary<LineD, List<PointD>> GetIntersectionPoint(List<LineD> lineDs, List<PolygonD> poly)
        {
            return lineDs.Distinct()
                         .ToDictionary(lineD => lineD, lineD => GetIntersectionPoint(lineD, poly));
        }

        /// <summary>
        /// Gathers, for each section data, the crossings of every one of its lines with every
        /// boundary, in line-then-boundary order. Only points that lie on the finite line are kept,
        /// so a polyline section gets one flat list of points.
        /// </summary>
        private static Dictionary<ICutSectionData, List<PointD>> GetIntersectionPoint(HashSet<CutSectionInfos> sectionData,
                                                                                      List<BoundaryPoly3DInfo> poly)
        {
            var dictionary = new Dictionary<ICutSectionData, List<PointD>>();
            foreach (CutSectionInfos cutSectionInfo in sectionData)
            {
                var list = new List<PointD>();
                foreach (LineD cutSectionLine in cutSectionInfo.CutSectionData.Lines)
                {
                    foreach (BoundaryPoly3DInfo boundary in poly)
                    {
                        List<PointD> pointDs = boundary.Boundary.Intersect2(cutSectionLine);
                        list.AddRange(pointDs.Where(cutSectionLine.IsPtWithinLine)
                                             .ToList());
                    }
                }

                // Add would throw on a repeated key; keys are unique here because the set's
                // equality is based on the same section data.
                dictionary.Add(cutSectionInfo.CutSectionData, list);
            }

            return dictionary;
        }

        /// <summary>
        /// Results are appended polygon by polygon, so the list is grouped by polygon and is not
        /// sorted along the line.
        /// </summary>
        private static List<PointD> GetIntersectionPoint(LineD l1, List<PolygonD> poly)
        {
            var lineComparisonIntersection = new List<PointD>();
            foreach (PolygonD polygonD in poly)
            {
                var intersect = polygonD.Intersect2(l1);
                lineComparisonIntersection.AddRange(intersect.Where(l1.IsPtWithinLine).ToList());
            }

            return lineComparisonIntersection;
        }

        /// <summary>
        /// Return intersection points with polygon index of given line. if there is no intersection points with line with given polygons
        /// it checks if line is within polygon area. Return result will be <int anyIntersectionOrContainingPolygonIndex, PointD intersectionOrContainingPoint>
        /// </summary>
        /// <param name="line"></param>
        /// <param name="polygons"></param>
        /// <returns></returns>
        public static List<KeyValuePair<int, PointD>> GetIntersectionPointWithIndex(LineD line, List<PolygonD> polygons)
        {
            // Each point is paired with the polygon's position in the list; callers use that
            // position to look up the topsoil depth. Points are filtered with IsPtWithinLine_Abs,
            // not the IsPtWithinLine used by the other helpers.
            var lineIntersectionPoint = new List<KeyValuePair<int, PointD>>();
            for (int i = 0; i < polygons.Count; i++)
            {
                PolygonD polygonD = polygons[i];
                var intersect = polygonD.Intersect2(line);
                if (intersect.Count != 0)
                    lineIntersectionPoint.AddRange(intersect.Where(line.IsPtWithinLine_Abs)
                                                            .Select(p => new KeyValuePair<int, PointD>(i, p)));

                // The fallback tests the accumulated list, not only this polygon's points. Once
                // any earlier polygon has produced a point, later polygons never add endpoints.
                // Example: polygon 0 is crossed and polygon 1 fully contains the line; the result
                // holds only polygon 0's crossings. With the order swapped, polygon 1 adds both
                // endpoints first.
                if (lineIntersectionPoint.Count == 0)
                    if (polygonD.ContainsEx(line.StartPoint))
                        if (polygonD.ContainsEx(line.EndPoint))
                        {
                            // A line lying fully inside a polygon is reported by its two
                            // endpoints, so the caller still sees a span for that polygon.
                            lineIntersectionPoint.Add(new KeyValuePair<int, PointD>(i, line.StartPoint));
                            lineIntersectionPoint.Add(new KeyValuePair<int, PointD>(i, line.EndPoint));
                        }
            }

            return lineIntersectionPoint;
        }

        /// <summary>
        /// View cut line using Polygon3D (with boundary result, platform does not have boundary concept)
        /// </summary>
        /// <param name="cutLineNames"></param>
        public void ViewCutLine(IEnumerable<Tuple<LineD, string>> cutLineNames, PointD scale)
        {
            // The presenter builds its own boundary list here, from Zone or from Boundaries. Each
            // cut line is drawn from its own start, with StartPosition 0.
            List<BoundaryPoly3DInfo> boundaryPolies = BoundaryPoly3DInfos();

            // Materializes the input once, so a lazy sequence is not enumerated several times
            // below.
            var cutLineTuples = cutLineNames as Tuple<LineD, string>[] ?? cutLineNames.ToArray();
            var cutLines = cutLineTuples.Select(t => t.Item1)
                                        .ToList();

            Dictionary<LineD, List<BoundaryLineInfo>> boundaryAreas =
                    PlatformTerrainHelpers.CutSectionWithBoundary(cutLines, boundaryPolies);
            var platformBoundaryIntersection = GetIntersectionPoint(cutLines, boundaryPolies.Select(bb => bb.Boundary)
                                                                                            .ToList());

            var cutViews = new List<CutViewGenerationInput>();
            // Each lookup is keyed by the cut line itself, so every line must be present in
            // SectionCutInformation and in both boundary dictionaries.
            foreach (Tuple<LineD, string> cutLineTuple in cutLineTuples)
                cutViews.Add(new CutViewGenerationInput
                             {
                                     BoundaryAreas = boundaryAreas[cutLineTuple.Item1],
                                     BoundaryPoints = platformBoundaryIntersection[cutLineTuple.Item1],
                                     CutLine = cutLineTuple.Item1,
                                     Mark = cutLineTuple.Item2,
                                     Sections = SectionCutInformation[cutLineTuple.Item1],
                                     StartPosition = 0
                                     ,PaperSetting = new PaperSettingInfo
                                                     {
                                                             Scale = scale
                                                     }
                             });

            View.GenCut(cutViews);
        }

        /// <summary>
        /// Builds one boundary record per polygon from three parallel lists indexed together. The
        /// offset and mark lists must therefore have at least as many entries as there are
        /// polygons.
        /// </summary>
        private List<BoundaryPoly3DInfo> BoundaryPoly3DInfos()
        {
            List<PolygonD> boundaries;
            List<double> topSoilDepthList;
            List<string> markList;
            if (Zone != null)
            {
                boundaries = Zone.Boundaries;
                topSoilDepthList = Zone.Offset;
                // Zone boundaries have no marks, so each one gets an empty mark.
                markList = Enumerable.Repeat(string.Empty, Zone.Boundaries.Count)
                                     .ToList();
            }
            else
            {
                boundaries = Boundaries.List.Select(p => p.Poly)
                                       .ToList();
                topSoilDepthList = Boundaries.List.Select(p => p.TopsoilDepth)
                                             .ToList();
                markList = Boundaries.List.Select(p => p.Mark)
                                     .ToList();
            }

            var boundaryPolies = new List<BoundaryPoly3DInfo>();
            for (int i = 0; i < boundaries.Count; i++)
                boundaryPolies.Add(new BoundaryPoly3DInfo(boundaries[i], markList[i], topSoilDepthList[i]));
            return boundaryPolies;
        }

        /// <summary>
        /// Same as the overload above, except that each line's drawing offset is measured from a
        /// given zero point in startPos. startPos must hold an entry for every cut line.
        /// </summary>
        public void ViewCutLine(IEnumerable<Tuple<LineD, string>> cutLineNames, PointD scale, Dictionary<LineD, PointD> startPos)
        {
            List<BoundaryPoly3DInfo> boundaryPolies = BoundaryPoly3DInfos();

            var cutLineTuples = cutLineNames as Tuple<LineD, string>[] ?? cutLineNames.ToArray();
            Dictionary<LineD, List<BoundaryLineInfo>> boundaryAreas =
                    PlatformTerrainHelpers.CutSectionWithBoundary(cutLineTuples.Select(t => t.Item1)
                                                                               .ToList(), boundaryPolies);

            // The queue follows startPos's enumeration, not the order of cutLineNames.
            View.CenterPoints = Enqueue(startPos);

            Dictionary<LineD, List<PointD>> platformBoundaryIntersection =
                    GetIntersectionPoint(cutLineTuples.Select(t => t.Item1)
                                                      .ToList(),
                                         boundaryPolies.Select(bb => bb.Boundary)
                                                       .ToList());

            var cutViews = new List<CutViewGenerationInput>();
            foreach ((LineD item1, string item2) in cutLineTuples)
            {
                cutViews.Add(new CutViewGenerationInput
                             {
                                     BoundaryAreas = boundaryAreas[item1],
                                     BoundaryPoints = platformBoundaryIntersection[item1],
                                     CutLine = item1,
                                     Mark = item2,
                                     Sections = SectionCutInformation[item1],
                                     StartPosition = ComputeStartPosition(SectionCutInformation[item1],startPos[item1])
                                     ,PaperSetting = new PaperSettingInfo
                                                     {
                                                             Scale = scale
                                                     }
                             });
            }

            View.GenCut(cutViews);
        }

        /// <summary>
        /// Copies the zero points in the dictionary's enumeration order into the queue the view
        /// reads centre points from.
        /// </summary>
        private static Queue<PointD> Enqueue(Dictionary<LineD, PointD> startPos)
        {
            var centerPoints = new Queue<PointD>();
            foreach (KeyValuePair<LineD, PointD> pointD in startPos)
                centerPoints.Enqueue(pointD.Value);

            return centerPoints;
        }

        /// <summary>
        /// Gives the signed distance from zeroPoint to the start of the first terrain line of the
        /// first section. The result is 0 when there are no sections, no terrain lines, or a
        /// zero-length first line. Example: the distance is 5 and MapPointToLinePos returns -0.2,
        /// so the result is -5; if it returns 0, the result is 0.
        /// </summary>
        private static double ComputeStartPosition(List<PlatformTerrainSection> platformTerrainSections, PointD zeroPoint)
        {
            if (!platformTerrainSections.Any() || !platformTerrainSections[0].TerrainLines.Any())
                return 0;
            var firstTerrianLine = (LineD)platformTerrainSections[0].FirstTerrianLine;
            if (firstTerrianLine.Length == 0)
                return 0;
            return PointD.Distance(zeroPoint, firstTerrianLine.StartPoint) * Math.Sign(firstTerrianLine.MapPointToLinePos(zeroPoint));
        }

        /// <summary>
        /// cut sections along the given cut sections
        /// </summary>
        /// <param name="cutLine"></param>
        public void Generate(List<CutSection> cutLine)
        {
            // Here the generator's result is kept as the per-line dictionary itself;
            // GenerateCutViewGenerationInputs later indexes it by the first segment's line.
            SectionCutInformation = genCutSection2.SectionCut(cutLine);
        }

        /// <summary>
        /// Unfolds a following segment onto the straight line that continues leftSegment. Each
        /// crossing keeps its distance from rightSegment's start, but that distance is laid out
        /// from leftSegment's end along leftSegment's unit direction. Example: leftSegment runs
        /// (0,0)→(10,0) and a crossing lies 3 from rightSegment's start, so the result is (13,0).
        /// Polygon indices are kept.
        /// </summary>
        private List<KeyValuePair<int, PointD>> MergeBoundaryIntersection(
                LineD leftSegment,
                List<KeyValuePair<int, PointD>> leftIntersection,
                LineD rightSegment,
                List<KeyValuePair<int, PointD>> rightIntersection
        )
        {
            PointD normalDirection = leftSegment.Direction.Normalized();
            var boundaryPoints = new List<KeyValuePair<int, PointD>>(leftIntersection);
            for (var i = 0; i < rightIntersection.Count; i++)
            {
                PointD rightPoint = rightIntersection[i].Value;
                double distance = rightSegment.StartPoint.Distance(rightPoint);

                PointD offsetInPoint = leftSegment.EndPoint + normalDirection * distance;
                boundaryPoints.Add(new KeyValuePair<int, PointD>(rightIntersection[i].Key, offsetInPoint));
            }

            return boundaryPoints;
        }

        /// <summary>
        /// Unfolds boundary-area lines the same way: the start is offset from leftSegment's end,
        /// then the line runs along leftSegment's direction with its original length. Example: left
        /// (0,0)→(10,0) and an area starting 2 from the right start with length 4 becomes
        /// (12,0)→(16,0). Depth and polygon index are carried over.
        /// </summary>
        private List<Tuple<LineD, double, int>> MergeBoundaryArea(
                LineD leftSegment,
                List<Tuple<LineD, double, int>> leftBoundaryArea,
                LineD rightSegment,
                List<Tuple<LineD, double, int>> rightBoundaryArea
        )
        {
            PointD normalDirection = leftSegment.Direction.Normalized();

            var boundaryAreas = new List<Tuple<LineD, double, int>>(leftBoundaryArea);
            for (var i = 0; i < rightBoundaryArea.Count; i++)
            {
                LineD rightLine = rightBoundaryArea[i].Item1;
                PointD rightPoint = rightLine.StartPoint;
                double distance = rightSegment.StartPoint.Distance(rightPoint);
                PointD offsetInPoint = leftSegment.EndPoint + normalDirection * distance;
                PointD offsetOutPoint = offsetInPoint + normalDirection * rightLine.Length;
                var offsetedLine = new LineD(offsetInPoint, offsetOutPoint);

                boundaryAreas.Add(new Tuple<LineD, double, int>(offsetedLine, rightBoundaryArea[i].Item2, rightBoundaryArea[i].Item3));
            }

            return boundaryAreas;
        }

        /// <summary>
        /// Joins consecutive area segments that have the same polygon index, endpoints within
        /// Epsilon and depths within Epsilon. It also removes the joint points from boundaryPoints,
        /// so a boundary split at a segment joint draws as one span.
        /// </summary>
        private void MergeBoundaryData(
                ref List<KeyValuePair<int, PointD>> boundaryPoints,
                ref List<Tuple<LineD, double, int>> boundaryTopSoilDepth
        )
        {
            if (!boundaryTopSoilDepth.Any())
                return;
            var removedPoints = new HashSet<PointD>();
            // Each segment is compared with the last merged one, not its raw predecessor, so
            // chains merge fully. Example: 0–10, 10–14 and 14–20, all with index 1 and depth 0.3,
            // become a single 0–20 segment.
            var newBoundaryTopSoilDepth = new List<Tuple<LineD, double, int>>
                                          {
                                                  boundaryTopSoilDepth[0]
                                          };
            
            for(int i = 0; i < boundaryTopSoilDepth.Count - 1; ++i)
            {
                Tuple<LineD, double, int> currentLineSegment = newBoundaryTopSoilDepth.Last();
                Tuple<LineD, double, int> nextLineSegment = boundaryTopSoilDepth[i + 1];

                if (currentLineSegment.Item3 == nextLineSegment.Item3
                    && currentLineSegment.Item1.EndPoint.Distance(nextLineSegment.Item1.StartPoint) <= Epsilon.Value
                    && Math.Abs(currentLineSegment.Item2 - nextLineSegment.Item2) <= Epsilon.Value)
                {
                    // Only the next segment's start point is recorded. A boundary point is dropped
                    // only if PointD equality finds it in this set.
                    removedPoints.Add(nextLineSegment.Item1.StartPoint);
                    newBoundaryTopSoilDepth.RemoveAt(newBoundaryTopSoilDepth.Count - 1);
                    var mergedLine = new LineD(currentLineSegment.Item1.StartPoint, nextLineSegment.Item1.EndPoint);
                    newBoundaryTopSoilDepth.Add(Tuple.Create(mergedLine, currentLineSegment.Item2, currentLineSegment.Item3));
                }
                else
                {
                    newBoundaryTopSoilDepth.Add(nextLineSegment);
                }
            }

            if (newBoundaryTopSoilDepth.Any())
            {
                // Both ref arguments are replaced with new lists; the caller's original lists are
                // not modified.
                boundaryTopSoilDepth = newBoundaryTopSoilDepth;
                boundaryPoints = boundaryPoints.Where(t => !removedPoints.Contains(t.Value))
                                               .ToList();
            }
        }

        /// <summary>
        /// Stitch the cut lines of one alignment together and intersect them with the boundaries
        /// </summary>
        /// <param name="cutLine"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        private CutViewGenerationInput GenerateCutViewGenerationInputs(CutSection cutLine, PointD scale)
        {
            // Builds one straightened drawing for the whole chain of linked cut sections that
            // contains cutLine. Passing several members of one chain therefore yields several
            // identical inputs.
            List<double> topSoilStrippingDepth;

            #region Locate left most cutline

            // Walks Prev to the head, then Next to the tail, so the list holds the chain in order
            // wherever cutLine sits in it.
            var cutLinesInTheSameAlignment = new List<CutSection>();
            CutSection left = cutLine;
            while (left.Prev != null)
                left = left.Prev;
            while (left != null)
            {
                cutLinesInTheSameAlignment.Add(left);
                left = left.Next;
            }

            #endregion

            #region PreProcess required variables

            // Marks are not read on this path; the boundary areas built below get empty marks.
            List<PolygonD> srcBoundaries;
            if (Zone != null)
            {
                srcBoundaries = Zone.Boundaries;
                topSoilStrippingDepth = Zone.Offset;
            }
            else
            {
                srcBoundaries = Boundaries.List.Select(p => p.Poly)
                                          .ToList();
                topSoilStrippingDepth = Boundaries.List.Select(p => p.TopsoilDepth)
                                                  .ToList();
            }

            #endregion

            #region Stitch boundary line together

            var boundaryPoints = new List<KeyValuePair<int, PointD>>();

            // A fresh LineD, so moving its EndPoint later leaves the first section's Line
            // unchanged.
            var firstCutLine = new LineD(cutLinesInTheSameAlignment[0].Line.StartPoint, cutLinesInTheSameAlignment[0].Line.EndPoint);
            var boundaryAreas = new List<Tuple<LineD, double, int>>();
            // The direction is fixed by the first segment; every later segment is laid along it
            // whatever its own direction.
            PointD firstNormalDirection = firstCutLine.Direction.Normalized();
            for (var i = 0; i < cutLinesInTheSameAlignment.Count; i++)
            {
                var cutLineObj = cutLinesInTheSameAlignment[i];
                List<KeyValuePair<int, PointD>> localBoundaryPoints = GetIntersectionPointWithIndex(cutLineObj.Line, srcBoundaries);
                // The helper returns (polygon index, area line) pairs. The index selects the
                // topsoil depth, so the depth list must cover every polygon index.
                List<Tuple<LineD, double, int>> localBoundaryAreas = PlatformTerrainHelpers
                                                                     .GetBoundaryArea(cutLineObj.Line, srcBoundaries, localBoundaryPoints)
                                                                     .Select(b => Tuple.Create(b.Item2,
                                                                                               topSoilStrippingDepth[b.Item1],
                                                                                               b.Item1))
                                                                     .ToList();
                // The first segment already lies on the straightened line, so its results are
                // taken unchanged.
                if (i == 0)
                {
                    boundaryPoints.AddRange(localBoundaryPoints);
                    boundaryAreas.AddRange(localBoundaryAreas);
                    continue;
                }

                boundaryPoints = MergeBoundaryIntersection(firstCutLine, boundaryPoints, cutLineObj.Line, localBoundaryPoints);
                boundaryAreas = MergeBoundaryArea(firstCutLine, boundaryAreas, cutLineObj.Line, localBoundaryAreas);
                // Advances the end by this segment's length so the next segment is placed after
                // it. Example: lengths 10 then 6 move the end to 16, and a third segment starts
                // from 16.
                firstCutLine.EndPoint = firstCutLine.EndPoint + firstNormalDirection * cutLineObj.Line.Length;
            }

            // Segments split at joints in the chain are rejoined here.
            MergeBoundaryData(ref boundaryPoints, ref boundaryAreas);

            #endregion

            CutSection firstSection = cutLinesInTheSameAlignment.First();
            // Sections come only from the head segment's line, which must be a key of
            // SectionCutInformation.
            List<PlatformTerrainSection> sections = SectionCutInformation[firstSection.Line];
            return new CutViewGenerationInput
                   {
                           CutLine = firstSection.Line,
                           BoundaryAreas = boundaryAreas.Select(t => new BoundaryLineInfo(t.Item1, string.Empty, t.Item2))
                                                        .ToList(),
                           BoundaryPoints = boundaryPoints.Select(t => t.Value)
                                                          .ToList(),
                           Mark = firstSection.Mark,
                           Sections = sections,
                           StartPosition = ComputeStartPosition(sections, firstSection.Line.StartPoint),
                           PaperSetting = new PaperSettingInfo {Scale = scale},
                   };
        }

        /// <summary>
        /// Produces one input per given cut section and sends them to the view in a single call.
        /// </summary>
        public void ViewCutLine(IEnumerable<CutSection> cutLines, PointD scale)
        {
            List<CutViewGenerationInput> cutViewInputs =
                    cutLines.Select(l1 => GenerateCutViewGenerationInputs(l1, scale))
                            .ToList();
            View.GenCut(cutViewInputs);
        }

        public void RefreshLayers()
        {
            View.RefreshLayers();
        }

        /// <summary>
        /// Draws every precomputed section; ToHashSet drops entries whose section data compare
        /// equal.
        /// </summary>
        public void ShowAllCutLine()
        {
            ShowCutLine(SectionCutInformation2.Select(p => p.Key.GetCutSectionInfo())
                                              .ToHashSet());
        }

        /// <summary>
        /// Both the centre-point queue and the input list are filled by enumerating the same set.
        /// Every entry must be a key of SectionCutInformation2.
        /// </summary>
        public void ShowCutLine(HashSet<CutSectionInfos> cutLinePtsList)
        {
            View.CenterPoints = EnqueueCenterPointList(cutLinePtsList);

            #region Generate topsoil stripping

            // Each polygon's mark and depth come from the dictionary value, as Item1 and Item2.
            List<BoundaryPoly3DInfo> allBoundaryPolies =
                    _boundariesWithTopsoilDepth.Select(tuple => new BoundaryPoly3DInfo(tuple.Key, tuple.Value.Item1, tuple.Value.Item2))
                                               .ToList();

            Dictionary<ICutSectionData, List<BoundaryLineInfo>> boundaryAreas =
                    GetBoundaryTopSoilDepth(cutLinePtsList, allBoundaryPolies);

            #endregion

            #region Generate soil stripping

            Dictionary<ICutSectionData, List<PointD>> platformBoundaryIntersection = GetIntersectionPoint(cutLinePtsList, allBoundaryPolies);

            #endregion

            var cutViews = new List<CutViewGenerationInput>();

            foreach (CutSectionInfos cutSectionInfo in cutLinePtsList)
            {
                // CutLine is not set on this path; the section data, paper setting and
                // master-string fields come from the info instead.
                cutViews.Add(new CutViewGenerationInput
                             {
                                     BoundaryAreas = boundaryAreas[cutSectionInfo.CutSectionData],
                                     BoundaryPoints = platformBoundaryIntersection[cutSectionInfo.CutSectionData],
                                     Mark = cutSectionInfo.Mark,
                                     Sections = SectionCutInformation2[cutSectionInfo.CutSectionData],
                                     StartPosition = ComputeStartPosition(SectionCutInformation2[cutSectionInfo.CutSectionData],
                                                                          cutSectionInfo.ZeroPoint),
                                     PaperSetting = cutSectionInfo.PaperSetting,
                                     IsMasterString = cutSectionInfo.CutSectionData.IsMasterString,
                                     MasterLeftOffset = cutSectionInfo.CutSectionData.MasterLeftOffset
                             });
            }

            View.GenCut(cutViews);
        }

        /// <summary>
        /// Finds, for each section data, which boundaries each of its lines crosses, then turns
        /// each crossing group into boundary-area segments. All of them are flattened into one list
        /// per section data.
        /// </summary>
        private static Dictionary<ICutSectionData, List<BoundaryLineInfo>> GetBoundaryTopSoilDepth(
                HashSet<CutSectionInfos> cutLinePtsList,
                List<BoundaryPoly3DInfo> boundaryPolies)
        {
            var dict = new Dictionary<ICutSectionData, List<BoundaryLineInfo>>();

            foreach (CutSectionInfos cutSectionInfo in cutLinePtsList)
            {
                ICutSectionData data = cutSectionInfo.CutSectionData;
                List<BoundaryLineInfo> cutLineBoundaryAreas =
                        PlatformTerrainHelpers.GetIntersectionPointWithIndex(data.Lines.ToList(), 
                                                                             boundaryPolies.Select(bb => bb.Boundary).ToList())
                                              .SelectMany(keyVal => PlatformTerrainHelpers.CutSectionWithBoundaryArea(keyVal.Key, boundaryPolies, keyVal.Value)).ToList();

                dict.Add(data, cutLineBoundaryAreas);
            }

            return dict;
        }

        /// <summary>
        /// Copies the zero points in the set's enumeration order into the view's centre-point
        /// queue.
        /// </summary>
        private static Queue<PointD> EnqueueCenterPointList(HashSet<CutSectionInfos> cutLinePtsList)
        {
            var centerPoints = new Queue<PointD>();
            foreach (CutSectionInfos cutSectionInfo in cutLinePtsList)
                centerPoints.Enqueue(cutSectionInfo.ZeroPoint);

            return centerPoints;
        }

        /// <summary>
        /// Draws a single cut line. Its offset is the plain, always non-negative, distance from the
        /// line's start to centerPt, unlike the signed value from ComputeStartPosition.
        /// </summary>
        public void ViewCutLine(LineD cutLine, PointD scale, string cutlineName, PointD centerPt)
        {
            List<BoundaryPoly3DInfo> boundaryPolies = BoundaryPoly3DInfos();
            List<BoundaryLineInfo> boundaryAreas =
                    PlatformTerrainHelpers.CutSectionWithBoundary(cutLine, boundaryPolies);

            List<PlatformTerrainSection> sections = SectionCutInformation[cutLine];

            var cpts = new Queue<PointD>();
            cpts.Enqueue(centerPt);
            View.CenterPoints = cpts;

            // Polygon indices are dropped; only the points are passed to the view.
            List<PointD> platformBoundaryIntersection = GetIntersectionPointWithIndex(cutLine, boundaryPolies.Select(bb => bb.Boundary)
                                                                                                             .ToList())
                                               .Select(p => p.Value)
                                               .ToList();

            var cutView = new CutViewGenerationInput
                          {
                                  CutLine = cutLine,
                                  BoundaryAreas = boundaryAreas,
                                  BoundaryPoints = platformBoundaryIntersection,
                                  Mark = cutlineName,
                                  Sections = sections,
                                  StartPosition = cutLine.StartPoint.Distance(centerPt),
                                  PaperSetting = new PaperSettingInfo {Scale = scale},
                          };

            // Yield wraps the single input in a sequence for GenCut.
            View.GenCut(cutView.Yield());
        }

        /// <summary>
        /// overrides the text shown for a cut section label
        /// </summary>
        /// <param name="label"></param>
        /// <param name="text"></param>
        public void OverrideLabel(CutSectionLabel label, string text)
        {
            // Stores the text upper-cased and replaces any earlier override for that label; a null
            // text throws.
            View.CutSectionLabelText[label] = text.ToUpper();
        }

        #region Serialization Helper classes

        /// <summary>
        /// Binary round-trip for the cut-line cache. Deserialize restores exactly the typed
        /// dictionary that Serialize writes.
        /// </summary>
        private class CutlineCachHelper : IMESSerialize
        {
            public Dictionary<LineD, List<PlatformTerrainSection>> Caches { get; set; }

            public void Serialize(System.IO.BinaryWriter writer)
            {
                SerializeHelper.SerializeWithTypes(Caches, writer);
            }

            public void Deserialize(System.IO.BinaryReader reader)
            {
                Caches = SerializeHelper.DeserializeWithTypes2<LineD, PlatformTerrainSection>(reader);
            }
        }

        #endregion
    }
}
