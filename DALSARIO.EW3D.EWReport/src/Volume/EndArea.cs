/*
 * Computes cut and fill cross-section areas by the end-area method, with the strategy picked by
 * constructor: an as-built pair of surfaces, or a terrain mesh with platforms. Compute asks that
 * strategy for the cut sections and, for each section, its pairs of platform and stripped-ground
 * segments. It measures the region between each pair and totals the two kinds of area per boundary
 * mark. Each section and its totals are then wrapped in a SectionResult along with the shrink and
 * swell factors.
 */
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.Parameters.EW3D;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWData;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.CutSection2;
using System;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public class EndArea
    {
        private readonly IEndAreaMethod _endAreaMethod;

        public EndArea(AsBuilt asBuilt, List<BoundaryPoly3DInfo> boundaries)
        {
            _endAreaMethod = new EndAreaAsBuilt(asBuilt.BaseSurface, asBuilt.ComparisonSurface, boundaries);
        }

        public EndArea(ElementCoordinate3D terrainMesh, ZoneCutFill cutFillResult, Platforms platforms, DALSARIO.Parameters.EW3D.OglArea oglArea)
        {
            // Zips each zone boundary with the mark and offset at the same index, so BoundaryMarks
            // and Offset must be at least as long as Boundaries.
            var boundaries = cutFillResult.Zone.Boundaries.Select((t, i) => new BoundaryPoly3DInfo(t, cutFillResult.Zone.BoundaryMarks[i], cutFillResult.Zone.Offset[i])).ToList();

            _endAreaMethod = new EndAreaTerrainPlatform(terrainMesh, cutFillResult.CutFillRes.PlatformWithSubPlatforms, platforms, boundaries, oglArea);
        }

        public List<SectionResult> Compute(EndAreaParameter parameter)
        {
            var sections = parameter.GetSections();

            var cutSectionGroup = _endAreaMethod.GetSections(sections);

            var list = new List<SectionResult>();
            foreach (var cutSection in cutSectionGroup.CutSectionResults)
            {
                var segments = _endAreaMethod.GetSegments(cutSection);                

                var innerList = new List<CutFillAreaContainer>();
                foreach (var segment in segments)
                {

                    var cutFillPlatForms = ComputeCutFill(segment);
                    // Marks are compared as strings. Each mark is added at most once, so
                    // SingleOrDefault finds at most one container and several segments with one
                    // mark merge into a single total.
                    var find = innerList.SingleOrDefault(container => container.BoundaryMarks == segment.BoundaryMarks);
                    if (find == null)
                    {
                        innerList.Add(new CutFillAreaContainer
                        {
                            BoundaryMarks = segment.BoundaryMarks,
                            CutArea = cutFillPlatForms.Item1 / 1000000,
                            FillArea = cutFillPlatForms.Item2 / 1000000
                        });
                    }
                    else
                    {
                        find.CutArea += cutFillPlatForms.Item1 / 1000000;
                        find.FillArea += cutFillPlatForms.Item2 / 1000000;
                    }

                }

                var sectionResult = new SectionResult(cutSection.CutLine, innerList, parameter.SoilShrinkFactor, parameter.SoilSwellFactor);
                list.Add(sectionResult);
            }

            return list;
        }

        private Tuple<double, double> ComputeCutFill(EndAreaSegmentInfo segment)
        {
            var c = 0.0;
            var f = 0.0;

            foreach (var area in CalculateArea(segment))
            {
                // NaN areas are dropped, which covers a crossing found on a platform segment with
                // equal start and end X.
                if (double.IsNaN(area)) continue;

                // Negative areas go into f as magnitudes and the rest into c; the tuple comes back
                // as (f, c) in that order.
                if (Math.Sign(area) == -1)
                {
                    f += Math.Abs(area);
                }
                else
                {
                    c += area;
                }
            }

            return new Tuple<double, double>(f, c);
        }

        private static IEnumerable<double> CalculateArea(EndAreaSegmentInfo endSegmentInfo)
        {
            var platformSegment = endSegmentInfo.PlatformSegments;
            var oglSegment = endSegmentInfo.StrippedOGLSegments;

            // The crossing test uses only X and Z, so the segments are compared in section view
            // with Y ignored.
            var platformLine = new LineD(platformSegment.StartPoint.X, platformSegment.StartPoint.Z, platformSegment.EndPoint.X,
                platformSegment.EndPoint.Z);
            var oglLine = new LineD(oglSegment.StartPoint.X, oglSegment.StartPoint.Z, oglSegment.EndPoint.X,
                oglSegment.EndPoint.Z);
            PointD intersection = default(PointD);
            if (platformLine.Intersect(oglLine, out intersection, 0.0))
            {
                // The ratio places the crossing along the platform segment by X. Example: platform
                // from x=0,z=10 to x=10,z=10 and OGL from x=0,z=8 to x=10,z=12 cross at x=5, so
                // ratio is 0.5 and pt is the platform midpoint.
                var ratio = (intersection.X - platformSegment.StartPoint.X) / (platformSegment.EndPoint.X - platformSegment.StartPoint.X);

                var pt = endSegmentInfo.PlatformSegments.Interpolate(ratio);

                // The two triangles meet at the crossing point, and each is signed negative where
                // the platform lies below the OGL at that end. In the example above, with all
                // points at one Y, this yields +5 and then -5.
                yield return Math.Abs(new DALSARIO.Geometry.Polygon3D(new[]
                {
                    endSegmentInfo.PlatformSegments.StartPoint,
                    pt,
                    endSegmentInfo.StrippedOGLSegments.StartPoint
                }).Area()) * (endSegmentInfo.PlatformSegments.StartPoint.Z < endSegmentInfo.StrippedOGLSegments.StartPoint.Z ? -1 : 1);
                yield return Math.Abs(new DALSARIO.Geometry.Polygon3D(new[]
                {
                   pt,
                    endSegmentInfo.PlatformSegments.EndPoint,
                    endSegmentInfo.StrippedOGLSegments.EndPoint
                }).Area()) * (endSegmentInfo.PlatformSegments.EndPoint.Z < endSegmentInfo.StrippedOGLSegments.EndPoint.Z ? -1 : 1);
            }
            else
            {
                // With no crossing, the quadrilateral between the segments is signed by comparing
                // their midpoint heights.
                yield return Math.Abs(new DALSARIO.Geometry.Polygon3D(new[]
                {
                    endSegmentInfo.PlatformSegments.StartPoint,
                    endSegmentInfo.PlatformSegments.EndPoint,
                    endSegmentInfo.StrippedOGLSegments.EndPoint,
                    endSegmentInfo.StrippedOGLSegments.StartPoint
                }).Area()) * (endSegmentInfo.PlatformSegments.MidPoint.Z < endSegmentInfo.StrippedOGLSegments.MidPoint.Z ? -1 : 1);
            }
        }

        public class CutFillAreaContainer
        {
            public string BoundaryMarks { get; set; }
            public double CutArea { get; set; }
            public double FillArea { get; set; }
        }

    }
}
