/*
 * Draws the terrain surface for the surface-comparison view. Each section's terrain lines are
 * paired by index with its platform lines. The platform line's length sets the horizontal advance
 * from context.Left, and the terrain line gives the heights. A terrain line is kept only when both
 * of its original x ends lie within the first segment's terrain x range. The collected points form
 * one terrain polygon and one chain of terrain segments.
 */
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
    public class TerrainDrawer : ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            CutSectionViewBare viewBare = context.Canvas;
            List<PlatformTerrainSection> platformTerrainSections = context.PlatformTerrainSections;
            double currX = context.Left;
            SegmentList segmentList = context.SegmentList;

            List<VGeometry> geos = new List<VGeometry>();
            double tempCurrXStart = currX;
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
            List<PointD> terrainPoints = new List<PointD>();
            for (int i = 0; i < platformTerrainSections.Count; i++)
            {
                var platformTerrainSection = platformTerrainSections[i];

                // Needs at least one MetaData entry, since First throws otherwise.
                var segmentInfo = platformTerrainSection.MetaData.First().Value;
                // Loops over PlatformLines, so TerrainLines needs at least as many entries.
                for (int j = 0; j < platformTerrainSection.PlatformLines.Count; j++)
                {
                    var terrain = (LineD)platformTerrainSection.TerrainLines[j];
                    var platform = (LineD)platformTerrainSection.PlatformLines[j];
                    // The advance uses the platform line's length, the same step the platform
                    // drawer uses, even though the heights come from the terrain line.
                    double nextX = tempCurrXStart + platform.Length;
                    if (inner(segmentInfo.TerrainStart.X, segmentInfo.TerrainEnd.X, platformTerrainSection.TerrainLines[j].StartPoint.X))
                    {
                        if (inner(segmentInfo.TerrainStart.X, segmentInfo.TerrainEnd.X, platformTerrainSection.TerrainLines[j].EndPoint.X))
                        {
                            terrainPoints.Add(new PointD(tempCurrXStart, platformTerrainSection.TerrainLines[j].StartPoint.Z));
                            terrainPoints.Add(new PointD(nextX, platformTerrainSection.TerrainLines[j].EndPoint.Z));
                        }
                    }
                    // Advances for every pair, kept or not, and is never reset between sections.
                    tempCurrXStart = nextX;
                }
            }
            // Removes repeated points before consecutive pairs become terrain segments. Segments
            // span any gap between kept lines.
            terrainPoints = terrainPoints.Distinct().ToList();
            for (int i = 0; i < terrainPoints.Count - 1; i++)
            {
                segmentList.AddSegment(new LineD(terrainPoints[i], terrainPoints[i + 1]), SegmentList.SegmentType.Terrain);
            }
            if (terrainPoints.Count != 0)
            {
                var polyline = viewBare.CreatePolygonWithoutHatch(terrainPoints, LineLayerEnum.Terrain);
                geos.Add(polyline);
            }
            return geos;
        }
    }
}
