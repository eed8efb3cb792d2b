/*
 * Draws the platform surface for the surface-comparison view. It hatches each section's cut and
 * fill, accumulates both totals into the context, and collects platform line points laid out from
 * context.Left. A line is kept only when both of its original x ends fall inside the first
 * segment's platform x range. All points form one polygon and one chain of platform segments, with
 * no splitting at gaps.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers.SurfaceComparison
{
    public class PlatformDrawer : BasePlatformDrawer, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            List<PlatformTerrainSection> platformTerrainSections = context.PlatformTerrainSections;
            ICutSectionParameter detailLayers = context.DetailLayers;
            CutSectionViewBare viewBare = context.Canvas;
            List<BoundaryLineInfo> boundaryCuts = context.BoundaryCuts;
            SegmentList segmentList = context.SegmentList;

            double totalCut = 0;
            double totalFill = 0;
            double currX = context.Left;

            List<VGeometry> geos = new List<VGeometry>();
            // Inclusive range test that accepts the bounds in either order; for lower 10, upper 4
            // and value 7 it returns true.
            Func<double, double, double, bool> inner = (lower, upper, value) =>
            {
                // Reverse slope
                if (upper < lower && value >= upper && value <= lower)
                {
                    return true;
                }
                if (value <= upper && value >= lower)
                {
                    return true;
                }
                return false;
            };
            List<PointD> platformPoints = new List<PointD>();
            foreach (var terrainSection in platformTerrainSections)
            {
                // First throws on an empty MetaData, so every section needs at least one segment.
                // Only the first segment's range is used.
                var seg = terrainSection.MetaData.First().Value;
                geos.AddRange(HatchCutFill(terrainSection, currX, out double cutPerSection, out double fillPerSection, detailLayers, viewBare, boundaryCuts));
                totalCut += cutPerSection;
                totalFill += fillPerSection;
                foreach (var line in terrainSection.PlatformLines)
                {
                    var pd = (LineD)line;
                    double nextX = currX + pd.Length;
                    if (inner(seg.PlatformStart.X, seg.PlatformEnd.X, line.StartPoint.X))
                    {
                        if (inner(seg.PlatformStart.X, seg.PlatformEnd.X, line.EndPoint.X))
                        {
                            platformPoints.Add(new PointD(currX, line.StartPoint.Z));
                            platformPoints.Add(new PointD(nextX, line.EndPoint.Z));
                        }
                    }
                    // Advances for every line, kept or not, so later points stay at their laid-out
                    // x.
                    currX = nextX;
                }
            }
            // Drops repeated points, such as the shared end and start of adjacent kept lines,
            // before consecutive pairs become segments.
            platformPoints = platformPoints.Distinct().ToList();
            for (int i = 0; i < platformPoints.Count - 1; i++)
            {
                segmentList.AddSegment(new LineD(platformPoints[i], platformPoints[i + 1]), SegmentList.SegmentType.Platform);
            }
            if (platformPoints.Count != 0)
            {
                var polyline = viewBare.CreatePolygonWithoutHatch(platformPoints, LineLayerEnum.Platform);
                geos.Add(polyline);
            }
            context.CutArea = totalCut;
            context.FillArea = totalFill;
            return geos;
        }
    }
}
