/*
 * Snap-rounds the edges of platform polygons, boundary polygons, open polylines and keyed groups
 * of inner platform polygons in one pass, then rebuilds each shape from the rounded output.
 * AllSegments flattens the shapes into one segment list in a fixed order (platforms, boundaries,
 * lines, then inner groups by ascending key) and records each shape's slice. PerformSnapRounding
 * rounds that list through CGAPIInteropWrapper.SegmentRounding and walks the per-segment results
 * with running offsets in the same order. Platform and inner polygons are then cleaned of repeated
 * vertices, and each remaining edge is mapped back to its original edge.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.DataStructures;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.Algorithm;

#pragma warning disable 1591
#pragma warning disable CS1591,CS1573,CS1572

namespace DALSARIO.EW3D.EWEngine.MeshManipulator
{
    public class SnappingConstructionBase
    {
        /// <summary>
        /// A half-open range [StartIndex, EndIndex) of positions in the flattened segment list.
        /// Loops read up to EndIndex but do not include it.
        /// </summary>
        public struct SegmentIndex
        {
            public int StartIndex;
            public int EndIndex;
            
            public SegmentIndex(int startIndex, int endIndex)
            {
                StartIndex = startIndex;
                EndIndex = endIndex;
            }
        }

        /// <summary>
        /// Holds the segments per shape plus the slice each shape occupies. The index ranges
        /// address the concatenation of the inner lists of AllSegments, not positions in the outer
        /// list.
        /// </summary>
        public class SegmentInfos
        {
            public List<List<LineD>> AllSegments = new List<List<LineD>>();
            public List<SegmentIndex> PlatformIndexes = new List<SegmentIndex>();
            public SortedDictionary<int, List<SegmentIndex>> InnerPlatformIndexes = new SortedDictionary<int, List<SegmentIndex>>();
            public List<SegmentIndex> BoundaryIndexes = new List<SegmentIndex>();
            public List<SegmentIndex> LineIndexes = new List<SegmentIndex>();
        }

        /// <summary>
        /// Built fresh on every get. sumPts starts at 0, and each shape's range starts where the
        /// previous one ended; for example, a triangle then a square give ranges [0,3) and [3,7).
        /// This order must match the offsets that PerformSnapRounding recomputes.
        /// </summary>
        public SegmentInfos AllSegments
        {
            get
            {
                var result = new SegmentInfos();
                var sumPts = result.AllSegments.Sum(seg => seg.Count);
                foreach (var platform in _platformUIPoly)
                {
                    var polyLines = platform.GetPolyLines();
                    var end = sumPts + polyLines.Count;
                    result.AllSegments.Add(polyLines);
                    result.PlatformIndexes.Add(new SegmentIndex(sumPts, end));
                    sumPts = end;
                }

                foreach (var boundary in _boundaryPoly)
                {
                    var polyLines = boundary.GetPolyLines();
                    var end = sumPts + polyLines.Count;
                    result.AllSegments.Add(polyLines);
                    result.BoundaryIndexes.Add(new SegmentIndex(sumPts, end));
                    sumPts = end;
                }

                // Open polylines add one segment per consecutive point pair, with no closing
                // segment.
                foreach (var line in _extraLines)
                {
                    var cleanPts = ConstructLines(line);
                    // The range end is advanced by the number of segments the line adds.
                    var end = sumPts + cleanPts.Count;
                    result.AllSegments.Add(cleanPts);
                    result.LineIndexes.Add(new SegmentIndex(sumPts, end));
                    sumPts = end;
                }

                // SortedDictionary enumerates keys in ascending order, which keeps this order
                // identical to the one GetSnappedPolies walks later.
                foreach (var innerPlatformGroup in _innerPlatformPoly)
                {
                    result.InnerPlatformIndexes.Add(innerPlatformGroup.Key, new List<SegmentIndex>());
                    foreach (var innerPlatform in innerPlatformGroup.Value)
                    {
                        var polyLines = innerPlatform.GetPolyLines();

                        var end = sumPts + polyLines.Count;
                        result.AllSegments.Add(polyLines);
                        result.InnerPlatformIndexes[innerPlatformGroup.Key].Add(new SegmentIndex(sumPts, end));
                        sumPts = end;
                    }
                }

                return result;
            }
        }

        private readonly List<PolygonD> _platformUIPoly;
        private readonly List<PolygonD> _boundaryPoly;
        private readonly SortedDictionary<int, List<PolygonD>> _innerPlatformPoly;
        readonly List<List<PointD>> _extraLines;
        
        /// <summary>
        /// Parallel to SnappedPlatforms. For each cleaned platform edge, it holds the index of the
        /// original platform edge that edge came from.
        /// </summary>
        public List<PolygonD> SnappedPlatforms { get; private set; }
        public List<List<int>> SnapEdgeIndex { get; private set; }


        public List<PolygonD> SnappedBoundaries { get; private set; }
        public List<List<PointD>> SnappedExtraPts { get; private set; }

        /// <summary>
        /// Same pairing as the platform lists, kept per inner group key.
        /// </summary>
        public SortedDictionary<int, List<PolygonD>> SnappedInnerPlatforms { get; private set; }
        public SortedDictionary<int, List<List<int>>> SnapInnerEdgeIndex { get; private set; }

        public SnappingConstructionBase(List<PolygonD> platforms, List<PolygonD> boundaries, List<List<PointD>> extraLines, SortedDictionary<int, List<PolygonD>> innerPlatforms)
        {
            _extraLines = extraLines;
            _platformUIPoly = platforms;
            _boundaryPoly = boundaries;
            _innerPlatformPoly = innerPlatforms;
        }

        /// <summary>
        /// Builds a SnapRoundingOption from the pixel size, with the remaining settings fixed.
        /// </summary>
        public void PerformSnapRounding(double pixelSize)
        {
            var snapRound = new SnapRoundingOption(pixelSize, false, false, 1);
            PerformSnapRounding(snapRound);
        }

        /// <summary>
        /// Builds the consecutive segments of an open polyline. Because i + 1 never reaches
        /// pts.Count, the modulo never wraps. A list of 0 or 1 points yields no segments.
        /// </summary>
        private static List<LineD> ConstructLines(List<PointD> pts)
        {
            var result = new List<LineD>();
            for (var i = 0; i < pts.Count - 1; i++)
            {
                result.Add(new LineD(pts[i], pts[(i + 1) % pts.Count]));
            }

            return result;
        }

        public void PerformSnapRounding(SnapRoundingOption snapRound)
        {
            var sgs = AllSegments;
            // Every shape is rounded in one call. Entry i of the result holds the points that
            // flattened segment i became; an empty list is treated as a segment that vanished.
            var roundSegments = CGAPIInteropWrapper.SegmentRounding(snapRound, sgs.AllSegments.SelectMany(seg => seg).ToList());
            var snappedPlatFormPoly = GetSnappedPolies(_platformUIPoly, 0, roundSegments);
            // Built from the ranges recorded in sgs, while the polygons above are read from offset
            // 0 using PCount. Both must describe the same slices.
            var snapMaps = GetSnapEdgeToRealEdgeMap(roundSegments, sgs.PlatformIndexes);
            SnappedPlatforms = new List<PolygonD>();
            SnapEdgeIndex = new List<List<int>>();

            for (var index = 0; index < snappedPlatFormPoly.Count; index++)
            {
                var snappedPlatFormPo = snappedPlatFormPoly[index];
                
                // Cleaning drops repeated vertices and reports which snapped edges survive.
                // RetrieveSnapEdgeIndex then turns those snapped edge positions into original edge
                // numbers.
                var cleanresult = CleanPlatformAndEdgeIndex(snappedPlatFormPo);
                var snapEdgeIndexClean = RetrieveSnapEdgeIndex(snapMaps[index], cleanresult);
                SnappedPlatforms.Add(cleanresult.Key);
                SnapEdgeIndex.Add(snapEdgeIndexClean);
            }
            
            // Boundaries start after all platform edges; for example, platforms with 3 and 4 edges
            // put the first boundary at offset 7. Count() here must equal each polygon's edge
            // count as used in AllSegments.
            var currCount = _platformUIPoly.Sum(pol => pol.Count());
            SnappedBoundaries = GetSnappedPolies(_boundaryPoly, currCount, roundSegments);
            
            currCount = _platformUIPoly.Sum(pol => pol.Count()) + _boundaryPoly.Sum(pol => pol.Count());
            SnappedExtraPts = GetSnappedLines(_extraLines, currCount, roundSegments);
            
            //inner
            currCount = _platformUIPoly.Sum(pol => pol.Count()) + _boundaryPoly.Sum(pol => pol.Count()) + _extraLines.Sum(pol => ConstructLines(pol).Count);
            // Each line contributes Count - 1 segments, matching what ConstructLines produced in
            // AllSegments.
            var snappedInnerPlatFormPoly = GetSnappedPolies(_innerPlatformPoly, currCount, roundSegments);
            var snapInnerMaps = GetSnapEdgeToRealEdgeMap(roundSegments, sgs.InnerPlatformIndexes);
            SnappedInnerPlatforms = new SortedDictionary<int, List<PolygonD>>();
            SnapInnerEdgeIndex = new SortedDictionary<int, List<List<int>>>();

            foreach (var innerPlatformGroup in snappedInnerPlatFormPoly)
            {
                var key = innerPlatformGroup.Key;
                SnappedInnerPlatforms.Add(key, new List<PolygonD>());
                SnapInnerEdgeIndex.Add(key, new List<List<int>>());
                for (var poly = 0; poly < innerPlatformGroup.Value.Count; poly++)
                {
                    var snappedy = snappedInnerPlatFormPoly[key][poly];

                    var snapMapy = snapInnerMaps[key][poly];

                    var cleanresult = CleanPlatformAndEdgeIndex(snappedy);

                    var snapEdgeIndexClean = RetrieveSnapEdgeIndex(snapMapy, cleanresult);
                    SnappedInnerPlatforms[key].Add(cleanresult.Key);
                    SnapInnerEdgeIndex[key].Add(snapEdgeIndexClean);
                }
            }
        }

        /// <summary>
        /// Composes two maps. cleanresult.Value gives, for each clean edge, its position among the
        /// snapped edges, and snapEdgeIndexNClean maps that position to the original edge. For
        /// example, map [0,0,1,2] with clean edges [1,2,3] gives [0,1,2].
        /// </summary>
        private static List<int> RetrieveSnapEdgeIndex(List<int> snapEdgeIndexNClean, KeyValuePair<PolygonD, List<int>> cleanresult)
        {
            var cleanSegMaps = new List<int>();
            for (var i = 0; i < cleanresult.Value.Count; i++)
            {
                cleanSegMaps.Add(snapEdgeIndexNClean[cleanresult.Value[i]]);
            }

            return cleanSegMaps;
        }

        /// <summary>
        /// Adapts a point to INode for CycleCleaning. Mark carries the point's dictionary index as
        /// text, so cleaned vertices can be mapped back to coordinates.
        /// </summary>
        class PointWrapper: INode
        {
            public PointWrapper(int index, PointD pt)
            {
                Pt = pt;
                Mark = index.ToString();
            }
            public string Mark { get; set; }
            public PointD Pt { get; set; }
        }
        
        /// <summary>
        /// Vertices that compare equal under the truncating comparer get the same mark, so
        /// CycleCleaning sees them as one node. The cleaned polygon is rebuilt from the marks, so
        /// each vertex takes the coordinates of the first occurrence stored in the dictionary.
        /// CycleCleaning's edge index list is returned alongside.
        /// </summary>
        internal static KeyValuePair<PolygonD,List<int>> CleanPlatformAndEdgeIndex(PolygonD polygonD)
        {
            //build dictionary
            var ptIndexDict = ComputeDictionaryReference(polygonD);

            var allVertices = new List<PointWrapper>();
            for (var i = 0; i < polygonD.PCount; i++)
            {
                allVertices.Add(new PointWrapper(ptIndexDict.GetByFirst(polygonD[i]), polygonD[i]));
            }

            var cleanAlgo = new CycleCleaning<PointWrapper>(allVertices);
            cleanAlgo.Clean();
            return new KeyValuePair<PolygonD, List<int>>(new PolygonD(cleanAlgo.CleanVertexList.Select(vert => ptIndexDict.GetBySecond(int.Parse(vert.Mark))).ToList()), cleanAlgo.CleanEdgeListIndex);
        }

        private static BiDictionary<PointD, int> ComputeDictionaryReference(PolygonD polygonD)
        {
            // Numbers distinct points 0, 1, 2 in order of first appearance. Later points equal
            // under the comparer reuse the earlier index; for example, P, Q, P gives P to 0 and Q
            // to 1.
            var ptIndexDict = new BiDictionary<PointD, int>(new PointDEqualityTruncateComparer(2), EqualityComparer<int>.Default);
            var dictInd = 0;
            for (var i = 0; i < polygonD.PCount; i++)
            {
                var pt = polygonD[i];
                if (ptIndexDict.TryGetByFirst(pt)) continue;
                ptIndexDict.Add(pt, dictInd);
                dictInd++;
            }

            return ptIndexDict;
        }

        /// <summary>
        /// For each range, lists the local index of the original edge behind every snapped
        /// sub-segment. A rounded segment of n points adds n - 1 entries, and empty results add
        /// none but still advance segCount. For example, edges rounded to 3, 2 and 0 points give
        /// [0, 0, 1].
        /// </summary>
        private static List<List<int>> GetSnapEdgeToRealEdgeMap(List<List<PointD>> roundedSegments, List<SegmentIndex> indexes)
        {
            var result = new List<List<int>>();
            foreach (var platformIndex in indexes)
            {
                var platFormPoly = new List<int>();
                var segCount = 0;
                for (var i = platformIndex.StartIndex; i < platformIndex.EndIndex; i++)
                {
                    var snappedPts = roundedSegments[i];
                    if (snappedPts.Count > 0)
                    {
                        var segMap = Enumerable.Repeat(segCount, snappedPts.Count - 1).ToList();
                        platFormPoly.AddRange(segMap);
                    }
                    segCount++;
                }
                result.Add(platFormPoly);
            }
            return result;
        }
        
        /// <summary>
        /// Applies the same mapping as the list overload to each polygon of each keyed group, so
        /// the result mirrors InnerPlatformIndexes.
        /// </summary>
        private static SortedDictionary<int, List<List<int>>> GetSnapEdgeToRealEdgeMap(List<List<PointD>> roundedSegments, SortedDictionary<int,List<SegmentIndex>> indexes)
        {
            var result = new SortedDictionary<int, List<List<int>>>();
            foreach (var innerdict in indexes)
            {
                var key = innerdict.Key;
                result.Add(key, new List<List<int>>());
                foreach (var val in innerdict.Value)
                {
                    var innerPlatFormPoly = new List<int>();
                    var segCount = 0;
                    for (var i = val.StartIndex; i < val.EndIndex; i++)
                    {
                        var snappedPts = roundedSegments[i];
                        if (snappedPts.Count > 0)
                        {
                            var segMap = Enumerable.Repeat(segCount, snappedPts.Count - 1).ToList();
                            innerPlatFormPoly.AddRange(segMap);
                        }
                        segCount++;
                    }
                    result[key].Add(innerPlatFormPoly);
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds each polyline from its rounded segments. Empty results are skipped, each kept
        /// segment drops its last point, and the final point of the last kept segment is appended.
        /// For example, [A,B] and [B,C,D] give A,B,C,D. If every segment of a line is empty, Last
        /// throws InvalidOperationException.
        /// </summary>
        private static List<List<PointD>> GetSnappedLines( List<List<PointD>> allLines, int currCount, List<List<PointD>> roundedSegments)
        {
            var snappedLines = new List<List<PointD>>();
            for (var index = 0; index < allLines.Count; index++)
            {
                var line = allLines[index];
                var ptMax = currCount + line.Count - 1;
                var segList = new List<List<PointD>>();
                for (var i = currCount; i < ptMax; i++)
                {
                    if (roundedSegments[i].Count == 0)
                        continue;
                    segList.Add(roundedSegments[i]);
                }

                var cleanPts = segList.SelectMany(pts =>
                {
                    return pts.Where((pt, ptIndex) => ptIndex != pts.Count - 1);
                }).ToList();
                
                cleanPts.Add(segList.Last().Last());
                
                snappedLines.Add(cleanPts);

                // Advances past this line's Count - 1 segments to the start of the next line's
                // slice.
                currCount += allLines[index].Count - 1;
            }
            return snappedLines;
        }

        /// <summary>
        /// Walks the groups in ascending key order, matching AllSegments, and consumes PCount
        /// segments per polygon starting at currCount.
        /// </summary>
        private static SortedDictionary<int, List<PolygonD>> GetSnappedPolies(SortedDictionary<int, List<PolygonD>> uiPoly, int currCount, List<List<PointD>> roundedSegments)
        {
            var result = new SortedDictionary<int,List<PolygonD>>();
            foreach (var group in uiPoly)
            {
                var key = group.Key;
                result.Add(key, new List<PolygonD>());
                foreach (var eachPoly in group.Value)
                {
                    var numberOfEdges = eachPoly.PCount;
                    var newPts = new List<PointD>();
                    for (var iterEdge = 0; iterEdge < numberOfEdges; iterEdge++)
                    {
                        var curSegsPts = roundedSegments[currCount + iterEdge];
                        // Drops only the last point of each edge's rounded points. For an empty
                        // result, Take(-1) yields nothing, so a vanished edge adds no vertices.
                        newPts.AddRange(curSegsPts.Take(curSegsPts.Count - 1));
                    }

                    result[key].Add(new PolygonD(newPts));
                    currCount += numberOfEdges;
                }
            }
            return result;
        }
        /// <summary>
        /// List version of the same rebuild: each polygon reads PCount consecutive entries of
        /// roundedSegments from its running offset.
        /// </summary>
        private static List<PolygonD> GetSnappedPolies(List<PolygonD> uiPoly, int currCount, List<List<PointD>> roundedSegments)
        {
            var result = new List<PolygonD>();
            for (var index = 0; index < uiPoly.Count; index++)
            {
                var eachPoly = uiPoly[index];
                var numberOfEdges = eachPoly.PCount;
                var newPts = new List<PointD>();
                for (var iterEdge = 0; iterEdge < numberOfEdges; iterEdge++)
                {
                    var curSegsPts = roundedSegments[currCount + iterEdge];
                    newPts.AddRange(curSegsPts.Take(curSegsPts.Count - 1));
                }

                result.Add(new PolygonD(newPts));
                currCount += uiPoly[index].PCount;
            }

            return result;
        }
    }
}
