/*
 * Turns one cut line's end-area segments into closed cut and fill polygons, plus the topsoil
 * polygons for that line. PreProcess must run first: it asks the end-area method for the sections
 * of every line and keys them by line. GetAreas then looks its line up in those dictionaries, so a
 * line that was not preprocessed throws KeyNotFoundException. GetAreas walks the segments, growing
 * a platform chain and a ground chain, and hands each finished pair of chains to AddToList, which
 * files the polygon as cut or fill by which chain ends lower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Volume;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Engine.Volume.EndArea
{
    public class CutLineAreaCompute : ICutLineAreaProvider
    {
        private readonly IEndAreaMethod _method;
        /// <summary>
        /// Filled by PreProcess and keyed by cut line; null until PreProcess runs.
        /// </summary>
        private Dictionary<LineD, CutSectionResult> _cutSections;
        private Dictionary<LineD, List<PlatformTerrainSection>> _cutSectionPlatformTerrainSections;

        public CutLineAreaCompute(IEndAreaMethod method)
        {
            _method = method;
        }

        public CutLineAreaData GetAreas(CutLineDefintion line)
        {
            List<CutFillCrossSection> cutListBuf = new List<CutFillCrossSection>();
            List<CutFillCrossSection> fillListBuf = new List<CutFillCrossSection>();

            List<EndAreaSegmentInfo> segments = _method.GetSegments(_cutSections[line.Line]).ToList();

            List<Point3D> topPoints = null;
            List<Point3D> bottomPoints = null;
            string prevBoundary = null;
            
            // Each segment extends the open polygon unless it breaks continuity, changes boundary
            // mark, or has platform and ground lines that cross.
            foreach (EndAreaSegmentInfo info in segments)
            {
                if (topPoints != null)
                {
                    //check whether it is a new polygon or not
                    if (info.PlatformSegments.StartPoint != topPoints.Last() || info.BoundaryMarks != prevBoundary)
                    {
                        // A segment that does not start where the open platform chain ends, or
                        // that carries a different boundary mark, closes the open polygon. Fresh
                        // chains are then seeded from this segment's own start points.
                        AddToList(cutListBuf,fillListBuf,prevBoundary,topPoints,bottomPoints);
                        topPoints = new List<Point3D> {info.PlatformSegments.StartPoint};
                        bottomPoints = new List<Point3D> {info.StrippedOGLSegments.StartPoint};
                    }
                }

                // Updated only after the flush above, so the closed polygon keeps the mark of the
                // segments it was built from.
                prevBoundary = info.BoundaryMarks;

                // Both lines span x from 0 to 1000 with the heights as y, so their crossing shows
                // where along the segment the platform and ground meet. For example, platform 10
                // to 12 against ground 11 to 11 cross at x 500, the middle of the segment.
                LineD cutLine = new LineD(0, info.PlatformSegments.StartPoint.Z, 1000, info.PlatformSegments.EndPoint.Z);
                LineD terrainLine = new LineD(0, info.StrippedOGLSegments.StartPoint.Z, 1000, info.StrippedOGLSegments.EndPoint.Z);
                
                // Null only on the first segment, since every later branch leaves both chains set.
                if (topPoints==null)
                {
                    topPoints = new List<Point3D> { info.PlatformSegments.StartPoint};
                }
                if (bottomPoints == null)
                {
                    bottomPoints = new List<Point3D> { info.StrippedOGLSegments.StartPoint };
                }
                // A crossing exactly at the segment start gives no split, because the chains
                // already begin at that point.
                if (cutLine.Intersect(terrainLine, out PointD cCutPoint, out var params1, out var params2) && cCutPoint != cutLine.StartPoint)
                {
                    // The crossing is placed on the 3D platform segment using the parameter from
                    // the 2D intersection.
                    Point3D interPt = info.PlatformSegments.Interpolate(params1);
                    
                    // The open polygon is closed at the crossing, and new chains carry on from it
                    // to the segment's end points.
                    AddToList(cutListBuf, fillListBuf, prevBoundary, topPoints, bottomPoints, interPt);
                    
                    topPoints = new List<Point3D> { interPt , info.PlatformSegments.EndPoint};
                    bottomPoints = new List<Point3D> { info.StrippedOGLSegments.EndPoint };
                }
                else
                {
                    // With no crossing, both chains simply extend to the segment's end.
                    topPoints.Add(info.PlatformSegments.EndPoint);
                    bottomPoints.Add(info.StrippedOGLSegments.EndPoint);
                }
            }
            // Topsoil polygons come from the preprocessed breakdown for this line. They are
            // returned whether or not any cut or fill polygon was built.
            IEnumerable<CutFillCrossSection> terrainPolygons = _method.GetTerrainLineSegments(line.Line, _cutSectionPlatformTerrainSections[line.Line]).ToList().Select(lineSegment => new CutFillCrossSection(lineSegment.TopSoilPolygon)
            {
                BoundaryMarks = lineSegment.Boundary
            });

            // No segments means no chains were ever started, so there is nothing to flush.
            if (topPoints == null)
            {
                return new CutLineAreaData()
                {
                    CutShapes = Enumerable.Empty<CutFillCrossSection>(),
                    FillShapes = Enumerable.Empty<CutFillCrossSection>(),
                    TolSoilPolygon3D = terrainPolygons
                };
            }
            // Flushes the polygon still open after the last segment.
            AddToList(cutListBuf, fillListBuf, prevBoundary, topPoints, bottomPoints);

            return new CutLineAreaData()
            {
                CutShapes = cutListBuf,
                FillShapes = fillListBuf,
                TolSoilPolygon3D = terrainPolygons
            };
        }

        private static void AddToList(List<CutFillCrossSection> cut, List<CutFillCrossSection> fill, string boundaryMarks, List<Point3D> unfilteredTop, 
            List<Point3D> unfilteredBottom, Point3D? intersectionPt = null)
        {
            // Points with NaN height are dropped from both chains before the polygon is built; a
            // chain left with no point, such as ground beyond the survey, gives no polygon.
            List<Point3D> filteredTop = unfilteredTop.Where(t => !double.IsNaN(t.Z)).ToList();
            List<Point3D> filteredBottom = unfilteredBottom.Where(t => !double.IsNaN(t.Z)).ToList();
            if (filteredTop.Count == 0 || filteredBottom.Count == 0)
                return;

            // The choice uses the chain ends before the crossing is appended. A platform ending at
            // 10 under ground at 12 is cut; a platform at equal or higher height is fill.
            List<CutFillCrossSection> listBuffer = filteredTop.Last().Z < filteredBottom.Last().Z ? cut : fill;

            if (intersectionPt != null)
            {
                // The crossing is added to the platform chain only, where it joins the ground
                // chain's reversed end.
                filteredTop.Add(intersectionPt.Value);
            }
            // Platform points run forward and ground points run backward, forming a ring. Union
            // also drops repeated points, so a point shared by both chains appears once.
            Polygon3D polygon = new Polygon3D(filteredTop.Union(filteredBottom.AsEnumerable().Reverse()).ToList());
            listBuffer.Add(new CutFillCrossSection(polygon.ReturnCounterClockWise())
            {
                BoundaryMarks = boundaryMarks
            });
        }

        public void PreProcess(IEnumerable<LineD> allLines)
        {
            // Sections for all lines are computed in one call. A CutLine repeated in the results
            // makes ToDictionary throw.
            var res = _method.GetSections(allLines);
            var t = res.CutSectionResults;
            _cutSections = t.ToDictionary(c => c.CutLine, c => c);
            _cutSectionPlatformTerrainSections = res.CutSectionResultBreakdown;
        }
    }
}
