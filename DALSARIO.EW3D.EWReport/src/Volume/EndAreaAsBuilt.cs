/*
 * Turns a cut section into end-area segments that compare the terrain surface with the platform
 * surface. The public GetSegments merges the vertices of both surfaces into one table sorted by
 * position along the cut line. It splits that table into runs where both elevations are known and
 * walks each pair of neighbouring nodes. The private GetSegments splits a pair where it crosses
 * the first boundary that contains it and gives each part that boundary's topsoil depth and mark.
 * The result is lifted back into 3D lines, with the ground lowered by the topsoil depth.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.EW3D.Data;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public class EndAreaAsBuilt : EndAreaMethodBase
    {
        private readonly GenCutSection2 _cutSectionGenerator;

        /// <summary>
        /// Builds the cut-section generator from the two surfaces and passes OglArea.Full; because
        /// DrawMode is SurfaceComparison, the base class would pass true to ConstructTopSoilPoly
        /// anyway.
        /// </summary>
        public EndAreaAsBuilt(ElementCoordinate3D baseSurface,
            ElementCoordinate3D comparisonSurface, List<BoundaryPoly3DInfo> boundaries)
            : base(new GenCutSection2(baseSurface, comparisonSurface), boundaries, OglArea.Full)
        {

        }

        public override IEnumerable<EndAreaSegmentInfo> GetSegments(CutSectionResult section)
        {
            var baseSurface = section.TerrainLevel;
            var comparisonSurface = section.PlatformLevel;
            var sectionLine = section.CutLine;
            // Each returned table maps a cut-line position to [base z, comparison z]; a run with a
            // single node yields nothing, because the loop needs a neighbour for every node.
            var nodesList = GetElevations(sectionLine, baseSurface, comparisonSurface);
            foreach (var nodes in nodesList)
            {
                for (var index = 0; index < nodes.Count - 1; index++)
                {
                    var startNode = nodes.ElementAt(index);
                    var endNode = nodes.ElementAt(index + 1);
                    var segments = GetSegments(startNode, endNode, sectionLine).ToList();
                    foreach (var seg in segments)
                    {
                        var startPoint = sectionLine.Interpolate(seg.Cp1.T);
                        var endPoint = sectionLine.Interpolate(seg.Cp2.T);
                        // The stripped ground line sits TopSoilDepth below the base surface;
                        // outside any boundary the depth is 0, so it coincides with the base
                        // surface.
                        var line0 = new Line3D(new Point3D(startPoint, seg.Cp1.BaseZ - seg.Cp1.TopSoilDepth), new Point3D(endPoint, seg.Cp2.BaseZ - seg.Cp2.TopSoilDepth));
                        var line1 = new Line3D(new Point3D(startPoint, seg.Cp1.ComparisonZ), new Point3D(endPoint, seg.Cp2.ComparisonZ));
                        yield return new EndAreaSegmentInfo
                        {
                            PlatformSegments = line1,
                            StrippedOGLSegments = line0,
                            BoundaryMarks = seg.BoundaryMarks
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Yields one or two pieces for a node pair. With no boundaries, or none whose Contains
        /// accepts the segment, the pair comes back whole with zero topsoil and no marks; otherwise
        /// only the first matching boundary is used.
        /// </summary>
        private IEnumerable<EndAreaSegmentInfoCP> GetSegments(KeyValuePair<double, double[]> startNode, KeyValuePair<double, double[]> endNode, LineD cutLine)
        {
            if (Boundaries.Count == 0)
            {
                yield return new EndAreaSegmentInfoCP
                {
                    Cp1 = new CutPoint(startNode.Key, startNode.Value[0], startNode.Value[1], 0),
                    Cp2 = new CutPoint(endNode.Key, endNode.Value[0], endNode.Value[1], 0)
                };
            }
            else
            {
                // Positions are turned into plan points so they can be tested against the boundary
                // polygons.
                var startPoint = cutLine.Interpolate(startNode.Key);
                var endPoint = cutLine.Interpolate(endNode.Key);
                var segment = new LineD(startPoint, endPoint);
                // line0 and line1 are profiles of the base and comparison elevations over the
                // segment's length, read later to get elevations where the boundary crosses.
                var line0 = new LineD(0, startNode.Value[0], segment.Length, endNode.Value[0]);
                var line1 = new LineD(0, startNode.Value[1], segment.Length, endNode.Value[1]);
                var boundaryInfoList = Boundaries.
                    Select(p => new
                    {
                        Boundary = p.Boundary,
                        Mark = p.Mark,
                        TopSoil = p.TopSoil,
                        ContainsSegment = p.Boundary.Contains(segment),
                        IntersectionPoints = p.Boundary.IntersectOnSegment(segment, Epsilon.Value)
                    })
                    .Where(p => p.ContainsSegment).ToList();
                if (boundaryInfoList.Count == 0)
                {
                    yield return new EndAreaSegmentInfoCP
                    {
                        Cp1 = new CutPoint(startNode.Key, startNode.Value[0], startNode.Value[1], 0),
                        Cp2 = new CutPoint(endNode.Key, endNode.Value[0], endNode.Value[1], 0)
                    };
                }
                else
                {
                    var boundaryInfo = boundaryInfoList.First();
                    var startPointContains = boundaryInfo.Boundary.Contains(startPoint);
                    var endPointContains = boundaryInfo.Boundary.Contains(endPoint);
                    // Both ends inside: the whole piece carries the boundary's topsoil depth and
                    // mark.
                    if (startPointContains && endPointContains)
                    {
                        yield return new EndAreaSegmentInfoCP
                        {
                            Cp1 = new CutPoint(startNode.Key, startNode.Value[0], startNode.Value[1], boundaryInfo.TopSoil),
                            Cp2 = new CutPoint(endNode.Key, endNode.Value[0], endNode.Value[1], boundaryInfo.TopSoil),
                            BoundaryMarks = boundaryInfo.Mark
                        };
                    }
                    else if (boundaryInfo.IntersectionPoints.Count == 1)
                    {
                        // Exactly one crossing: the piece is cut there. If the start is inside and
                        // the end outside, the first part gets TopSoil and Mark and the second
                        // gets depth 0 and null marks; when only the end is inside it is the
                        // reverse.
                        var soilDepth = startPointContains ? boundaryInfo.TopSoil : 0;
                        var marks = startPointContains ? boundaryInfo.Mark : null;
                        // interPos locates the crossing on the segment for reading line0 and
                        // line1, while the CutPoint T comes from mapping the same point onto the
                        // whole cut line, so it matches the scale of the node keys.
                        var interPos = segment.MapPointToLinePos(boundaryInfo.IntersectionPoints[0]);
                        yield return new EndAreaSegmentInfoCP
                        {
                            Cp1 = new CutPoint(startNode.Key, startNode.Value[0], startNode.Value[1], soilDepth),
                            Cp2 = new CutPoint(cutLine.MapPointToLinePos(boundaryInfo.IntersectionPoints[0]),
                                                                        line0.Interpolate(interPos).Y,
                                                                        line1.Interpolate(interPos).Y, soilDepth),
                            BoundaryMarks = marks
                        };
                        var endSoilDepth = endPointContains ? boundaryInfo.TopSoil : 0;
                        var endMarks = endPointContains ? boundaryInfo.Mark : null;
                        yield return new EndAreaSegmentInfoCP
                        {
                            Cp1 = new CutPoint(cutLine.MapPointToLinePos(boundaryInfo.IntersectionPoints[0]),
                                                                        line0.Interpolate(interPos).Y,
                                                                        line1.Interpolate(interPos).Y, endSoilDepth),
                            Cp2 = new CutPoint(endNode.Key, endNode.Value[0], endNode.Value[1], endSoilDepth),
                            BoundaryMarks = endMarks
                        };
                    }
                }
            }
        }

        /// <summary>
        /// One piece between two cut points, plus the marks of the boundary that covers it, or
        /// null.
        /// </summary>
        private class EndAreaSegmentInfoCP
        {
            public CutPoint Cp1 { get; set; }
            public CutPoint Cp2 { get; set; }
            public string BoundaryMarks { get; set; }
        }

        /// <summary>
        /// T is a cut-line position as passed to Interpolate; TopSoilDepth is subtracted from BaseZ
        /// when the 3D ground line is built.
        /// </summary>
        private struct CutPoint
        {
            public readonly double T;
            public readonly double BaseZ;
            public readonly double ComparisonZ;
            public readonly double TopSoilDepth;

            public CutPoint(double t, double baseZ, double comparisonZ, double topSoilDepth)
            {
                T = t;
                BaseZ = baseZ;
                ComparisonZ = comparisonZ;
                TopSoilDepth = topSoilDepth;
            }
        }

        /// <summary>
        /// Both surfaces write into one SortedList, so their vertices are ordered together by
        /// position.
        /// </summary>
        private IEnumerable<SortedList<double, double[]>> GetElevations(
            LineD sectionLine, 
            List<CutSectionResult.LineWithPositionZ> baseSurface, 
            List<CutSectionResult.LineWithPositionZ> comparisonSurface)
        {
            SortedList<double, double[]> list = new SortedList<double, double[]>();
            GetElevations(baseSurface, list, 0);
            GetElevations(comparisonSurface, list, 1);
            // The predicate accepts two neighbouring nodes only when neither holds NaN, that is,
            // when both surfaces gave an elevation at each node.
            return list.SplitColl((a, b) => !a.Value.Contains(double.NaN) && !b.Value.Contains(double.NaN));
        }

        protected override DrawingMode DrawMode => DrawingMode.SurfaceComparison;

        /// <summary>
        /// Writes one surface's vertex elevations into slot index (0 for base, 1 for comparison). A
        /// new position starts as [NaN, NaN], so a position that only one surface has keeps NaN in
        /// the other slot. Example: a base piece 0→0.5 and a comparison piece 0.2→0.5 give 0 → [zb,
        /// NaN], 0.2 → [NaN, zc] and 0.5 → [zb, zc]. Keys match only on exactly equal doubles, and
        /// where pieces share an endpoint the later piece's z overwrites the earlier one.
        /// </summary>
        internal static void GetElevations(List<CutSectionResult.LineWithPositionZ> zs, SortedList<double, double[]> list, int index)
        {
            foreach (var el in zs)
            {
                var z = el;
                var startPos = z.startPos.t;
                var endPos = z.endPos.t;
                if (!list.ContainsKey(startPos))
                {
                    list.Add(startPos, new[] { double.NaN, double.NaN });
                }
                if (!list.ContainsKey(endPos))
                {
                    list.Add(endPos, new[] { double.NaN, double.NaN });
                }

                list[startPos][index] = z.startPos.z;
                list[endPos][index] = z.endPos.z;
            }
        }
    }
}
