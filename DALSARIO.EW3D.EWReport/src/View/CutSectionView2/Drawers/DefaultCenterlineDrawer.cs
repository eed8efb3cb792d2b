/*
 * Draws one yellow vertical centreline at X 0, rising from the table bottom to the elevation found
 * at the centre point, unless the context turns centrelines off. Each call takes the next centre
 * point from the shared queue. It then looks for the first platform line, and separately the first
 * terrain line, that contains the point within a tolerance of 1. When both are found the higher
 * elevation is used; when neither is found the line ends at 0.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultCenterlineDrawer : ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            // Returning before the Dequeue means a disabled centreline leaves the queue untouched.
            if (!context.DrawCenterLine)
            {
                return new List<VGeometry>();
            }
            var canvas = context.Canvas;
            var platformTerrainSections = context.PlatformTerrainSections;
            var centerPoints = context.CenterPoints;
            var left = context.Left;
            var bottom = context.TableBottom;

            var centerPoint = centerPoints.Dequeue();

            var centerY = 0.0;
            var platformY = 0.0;
            double x = 0;

            var foundPlatform = false;
            foreach (var section in platformTerrainSections)
            {
                var platformLines = section.PlatformLines;
                foreach (var line in platformLines)
                {
                    var testLine = line.ConvertTo2D();
                    // The tolerance of 1 applies only inside this test; the x output is not used
                    // for where the line is drawn.
                    Epsilon.WithValue(1, () =>
                    {
                        if (testLine.IsPointOnLine(centerPoint, out x))
                        {
                            centerY = platformY = line.GetZ(centerPoint);
                            foundPlatform = true;
                        }
                    });

                    if (foundPlatform)
                    {
                        break;
                    }
                }

                if (foundPlatform)
                {
                    break;
                }
            }

            var foundTerrain = false;
            foreach (var section in platformTerrainSections)
            {
                var terrainLines = section.TerrainLines;
                foreach (var line in terrainLines)
                {
                    var testLine = line.ConvertTo2D();
                    Epsilon.WithValue(1, () =>
                    {
                        if (testLine.IsPointOnLine(centerPoint, out x))
                        {
                            // Only centerY is overwritten here; platformY keeps the platform
                            // elevation so the two can be compared below.
                            centerY = line.GetZ(centerPoint);
                            foundTerrain = true;
                        }
                    });

                    if (foundTerrain)
                    {
                        break;
                    }
                }

                if (foundTerrain)
                {
                    break;
                }
            }

            // For example, platform 12 and terrain 15 give 15. With only one of them found,
            // centerY already holds that one's elevation.
            if (foundPlatform && foundTerrain)
                centerY = Math.Max(platformY, centerY);
            // The line sits at X 0 whichever section or line the point was found on.
            var platformCenterLine = new LineD(
                0.0, bottom,
                0.0, centerY);
            var l = canvas.VDraw.CreateLine(platformCenterLine.StartPoint, platformCenterLine.EndPoint);
            l.PenSystemColor = System.Drawing.Color.Yellow;
            return new List<VGeometry> { l };
        }
    }
}
