/*
 * Draws vertical bound lines from the top of the view down to the start or end elevation of the
 * line that GetHigherLine returns at a section edge. With DrawAllSectionBoundary set, each section
 * that has both platform and terrain lines gets a line at its start, and the last such section
 * also gets one at its end. Otherwise only the front of the first section and the back of the last
 * are drawn. X comes from the base class's GetCurrPlatformLength plus Left.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultDotBoundaryDrawer : PlatformTerrainSectionDrawer, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            var canvas = context.Canvas;
            var platformTerrainSections = context.PlatformTerrainSections;
            var drawAllSectionBoundary = context.DrawAllSectionBoundary;
            var top = context.Top;
            var left = context.Left;

            var geometries = new List<VGeometry>();
            var startHeight = top;
            if (drawAllSectionBoundary)
            {
                for (var i = 0; i < platformTerrainSections.Count; i++)
                {
                    // A section missing either kind of line is skipped entirely; if that is the
                    // last section, no back line is drawn.
                    if (platformTerrainSections[i].PlatformLines.Any() && platformTerrainSections[i].TerrainLines.Any())
                    {
                        //Draw Front Line
                        var x1 = GetCurrPlatformLength(platformTerrainSections, i - 1) + left;
                        // The front line's bottom is the start elevation of index 0 and the back
                        // line's bottom is the end elevation of the last platform index.
                        var y2 = platformTerrainSections[i].GetHigherLine(0).StartPoint.Z;
                        var dotBoundaryLine = new LineD(x1, startHeight, x1, y2);
                        var d = canvas.CreateLine(dotBoundaryLine, LineLayerEnum.CutSectionFillAreaBound);
                        geometries.Add(d);
                        //Draw back Line of last bin
                        if (i == platformTerrainSections.Count - 1)
                        {
                            var x2 = GetCurrPlatformLength(platformTerrainSections, i) + left;
                            y2 = platformTerrainSections[i].GetHigherLine(platformTerrainSections[i].PlatformLines.Count - 1).EndPoint.Z;
                            dotBoundaryLine = new LineD(x2, startHeight, x2, y2);
                            var d1 = canvas.CreateLine(dotBoundaryLine, LineLayerEnum.CutSectionFillAreaBound);
                            geometries.Add(d1);
                        }
                    }
                }
            }
            else if (platformTerrainSections.Any() && platformTerrainSections[0].PlatformLines.Any() && platformTerrainSections[0].TerrainLines.Any())
            {
                //Draw Front Line
                var x1 = left;
                var y2 = platformTerrainSections[0].GetHigherLine(0).StartPoint.Z;
                var dotBoundaryLine = new LineD(x1, startHeight, x1, y2);
                var d = canvas.CreateLine(dotBoundaryLine, LineLayerEnum.CutSectionFillAreaBound);
                geometries.Add(d);
                //Draw back Line
                var i = platformTerrainSections.Count - 1;
                // The back line only needs the last section to have platform lines. With a single
                // section, i is 0 and both lines come from that section.
                if (platformTerrainSections[i].PlatformLines.Any())
                {
                    x1 = GetCurrPlatformLength(platformTerrainSections, i) + left;
                    y2 = platformTerrainSections[i].GetHigherLine(platformTerrainSections[i].PlatformLines.Count - 1).EndPoint.Z;
                    dotBoundaryLine = new LineD(x1, startHeight, x1, y2);
                    var d1 = canvas.CreateLine(dotBoundaryLine, LineLayerEnum.CutSectionFillAreaBound);
                    geometries.Add(d1);
                }
            }
            // Returns an empty list when there are no sections or the first section lacks either
            // kind of line.
            return geometries;
        }
    }
}
