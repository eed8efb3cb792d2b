/*
 * Draws a vertical line from the top down to the datum wherever a boundary point lies on the
 * unrolled terrain profile, and marks that X with the labeler. For each boundary point it walks
 * every terrain line of every section in order, accumulating their 2D lengths from Left. When the
 * point is within 0.01 of a line, its X is the running length plus the distance from that line's
 * start.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultBoundaryDrawer : ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            var canvas = context.Canvas;
            var platformTerrainSections = context.PlatformTerrainSections;
            var top = context.Top;
            var bottom = context.Datum;
            var left = context.Left;
            var labeler = context.Labeler;

            var geometries = new List<VGeometry>();

            foreach (var boundaryPoint in context.BoundaryPoints)
            {
                double curPlatformLength = left;
                foreach (var platformTerrainSection in platformTerrainSections)
                {
                    var lines = platformTerrainSection.TerrainLines.Select(l => l.ConvertTo2D());
                    foreach (var line in lines)
                    {
                        // The walk does not stop at the first hit, so a point on a shared vertex
                        // of two lines gets a line for each match.
                        if (line.IsPointOnLine(boundaryPoint, .01))
                        {
                            var lineStartPt = line.StartPoint;

                            var tempLine = new LineD(lineStartPt, boundaryPoint);
                            var x = tempLine.Length + curPlatformLength;
                            var boundaryVertLine = new LineD(x, top, x, bottom);
                            var gl = canvas.CreateLine(boundaryVertLine, LineLayerEnum.Boundary);
                            geometries.Add(gl);
                            labeler.Mark(x);
                        }

                        // The length advances whether or not the line matched, so X keeps
                        // accumulating across section boundaries.
                        curPlatformLength += line.Length;
                    }
                }
            }

            return geometries;
        }
    }
}
