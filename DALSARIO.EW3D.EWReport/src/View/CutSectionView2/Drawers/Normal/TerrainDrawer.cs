/*
 * Builds the terrain profile of a cut section. Each section's terrain lines are laid end to end
 * along X, starting from a position derived from the section index and Left, with each point's Z
 * used as the height. The collected points become one unhatched polygon tagged "bringToFront", and
 * each consecutive pair is recorded as a terrain segment.
 */
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Entity;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers.Normal
{
    public class TerrainDrawer : PlatformTerrainSectionDrawer, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            var canvas = context.Canvas;

            var cutSection = context.PlatformTerrainSections;
            var startingXPos = context.Left;
            var segmentList = context.SegmentList;

            var result = new List<VGeometry>();
            List<PointD> terrainPoints = new List<PointD>();
            // Lines of 1e-08 or shorter are skipped. Every kept line advances currentXPos by its
            // 2D length.
            for (int i = 0; i < cutSection.Count; i++)
            {
                var currentXPos = this.GetCurrPlatformLength(cutSection, i - 1) + startingXPos;

                cutSection[i].TerrainLines.Where(line => line.Length > 1e-08).ToList().ForEach(line =>
                {
                    DrawTerrainLines(ref currentXPos, line, ref terrainPoints);
                });
            }

            var area = canvas.CreatePolygonWithoutHatch(terrainPoints, Parameters.EW3D.LineLayerEnum.计算地面线);

            area.Me.XProperties.AddItem(new VectorDraw.Professional.vdObjects.vdXProperty() { Name = "bringToFront" });

            result.Add(area);

            // save to segment list
            for (int i = 0; i < terrainPoints.Count - 1; i++)
            {
                segmentList.AddSegment(new LineD(terrainPoints[i], terrainPoints[i + 1]), SegmentList.SegmentType.Terrain);
            }
            return result;
        }

        /// <summary>
        /// Example: with currXPos 10 and a line of 2D length 5 rising from Z 100 to Z 102, the
        /// first call adds (10,100) and then (15,102), leaving currXPos at 15. Later calls add only
        /// the end point.
        /// </summary>
        private void DrawTerrainLines(ref double currXPos, Line3D line, ref List<PointD> list)
        {
            var newX = currXPos + ((LineD)line).Length;

            if (list.Count == 0)
            {
                list.Add(new PointD(currXPos, line.StartPoint.Z));
            }

            list.Add(new PointD(newX, line.EndPoint.Z));

            currXPos = newX;
        }
    }
}
