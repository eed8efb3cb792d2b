/*
 * Draws the platform outline for the normal cut-section view and totals the cut and fill areas.
 * Draw lays each section out from context.Left at its cumulative length, hatches its cut and fill
 * through the inherited HatchCutFill, and turns its platform lines into points in flat section
 * coordinates. AddConnectingLine and an inline connector add vertical steps where heights jump.
 * Points are split into groups wherever x jumps, and each group becomes one unhatched polygon
 * whose non-vertical pieces are also registered as platform segments. The totals are stored on the
 * context at the end.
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

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers.Normal
{
    public class PlatformDrawer : BasePlatformDrawer, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            List<PlatformTerrainSection> platformTerrainSections = context.PlatformTerrainSections;
            double currX = context.Left;
            ICutSectionParameter detailLayers = context.DetailLayers;
            CutSectionViewBare viewBare = context.Canvas;
            List<BoundaryLineInfo> boundaryCuts = context.BoundaryCuts;
            SegmentList segmentList = context.SegmentList;
            // Starts with one empty group. Points always go into the last group, and a new group
            // opens whenever the next point does not continue from the last x.
            List<List<PointD>> platformPointGroup = new List<List<PointD>>() { new List<PointD>() };
            double xCoord;
            double totalCutArea = 0;
            double totalFillArea = 0;

            List<VGeometry> geos = new List<VGeometry>();
            for (int i = 0; i < platformTerrainSections.Count; i++)
            {
                PointD lastPoint;
                PlatformTerrainSection cutSect = platformTerrainSections[i];

                // The section's left x is the length of all earlier sections plus context.Left.
                xCoord = GetCurrPlatformLength(platformTerrainSections, i - 1) + currX;
                // Get platform length
                double currXPos = xCoord;
                List<PointD> platformPoints = platformPointGroup.Last();
                // All is also true for an empty MetaData, so sections with no segments or only -1
                // keys are not hatched and only get a connector. The list returned in this branch
                // is not kept; the next pass rereads the last group.
                if (cutSect.MetaData.All(k => k.Key == -1))
                {
                    AddConnectingLine(platformTerrainSections, xCoord, platformPointGroup, i, platformPoints);
                }
                else
                {
                    lastPoint = PointD.Empty;

                    // Add cut fill line
                    geos.AddRange(HatchCutFill(cutSect, xCoord, out double cut, out double fill, detailLayers, viewBare, boundaryCuts));
                    totalFillArea += fill;
                    totalCutArea += cut;
                    // Keeps the returned list, because the connector may have opened a new group.
                    platformPoints = AddConnectingLine(platformTerrainSections, xCoord, platformPointGroup, i, platformPoints);

                    // Lines of near-zero length are skipped, so they add neither points nor
                    // connectors.
                    cutSect.PlatformLines
                        .Where(line => line.Length > 0.00000001)
                        .ToList()
                        .ForEach(line =>
                        {
                            // Each line is laid flat: x advances by its length while z stays its
                            // own, so currXPos tracks the right end of the previous line.
                            double nextX = currXPos + ((LineD)line).Length;
                            var tempCurrLine = new LineD(currXPos, line.StartPoint.Z, nextX, line.EndPoint.Z);

                            // lastPoint is empty only before this section's first kept line, so no
                            // connector to the previous section is made here.
                            if (lastPoint != PointD.Empty)
                            {
                                if (!Epsilon.IsValueZero(lastPoint.Y - tempCurrLine.StartPoint.Y))
                                {
                                    // Only this line's endpoints are read. It is vertical because
                                    // lastPoint and the new start share the same x.
                                    var connectingLine = viewBare.CreateLine(new LineD(lastPoint, tempCurrLine.StartPoint), LineLayerEnum.Platform);

                                    // Create temp line to represent connecting line
                                    if (platformPoints.Count != 0)
                                    {
                                        // if platformPoints already defined and connectingline is not connecting to last
                                        if (Math.Abs(platformPoints.Last().X - connectingLine.StartPoint.X) > Epsilon.Value)
                                        {
                                            platformPointGroup.Add(new List<PointD>());
                                            platformPoints = platformPointGroup.Last();
                                        }
                                    }

                                    // Initialize platformPoints
                                    if (platformPoints.Count == 0)
                                    {
                                        platformPoints.Add(new PointD(connectingLine.StartPoint.X, connectingLine.StartPoint.Y));
                                    }
                                    platformPoints.Add(new PointD(connectingLine.EndPoint.X, connectingLine.EndPoint.Y));
                                }
                            }

                            // Lines that TerrainLines also contains add no points, so the outline
                            // breaks there and the next platform line starts a new group.
                            if (!cutSect.TerrainLines.Contains(line))
                            {
                                // if platformPoints already defined and this line is not connecting to last
                                if (platformPoints.Count != 0 && Math.Abs(platformPoints.Last().X - tempCurrLine.StartPoint.X) > Epsilon.Value)
                                {
                                    platformPointGroup.Add(new List<PointD>());
                                    platformPoints = platformPointGroup.Last();
                                }

                                // Initialize platformpoint
                                if (platformPoints.Count == 0)
                                {
                                    platformPoints.Add(new PointD(tempCurrLine.StartPoint.X, tempCurrLine.StartPoint.Y));
                                }
                                platformPoints.Add(new PointD(tempCurrLine.EndPoint.X, tempCurrLine.EndPoint.Y));
                            }

                            // Updated even after a terrain line that added no points, so a height
                            // jump following it still gets a connector.
                            lastPoint = tempCurrLine.EndPoint;
                            currXPos = nextX;
                        });
                    
                }
            }
            foreach (List<PointD> points in platformPointGroup)
            {
                if (points.Count != 0)
                {
                    var polyline = viewBare.CreatePolygonWithoutHatch(points, LineLayerEnum.Platform);
                    // Tags the polygon with a bringToFront extended property.
                    polyline.Me.XProperties.AddItem(new VectorDraw.Professional.vdObjects.vdXProperty() { Name = "bringToFront" });
                    geos.Add(polyline);
                    // Consecutive points with equal x, which are vertical steps, are not
                    // registered. For points (50,10), (50,12), (80,12), only the piece from 50 to
                    // 80 is added.
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        if (Epsilon.IsEqual(points[i].X, points[i + 1].X, Epsilon.Value))
                        {
                            continue;
                        }

                        segmentList.AddSegment(new LineD(points[i], points[i + 1]), SegmentList.SegmentType.Platform);
                    }
                }
            }
            // Totals come from HatchCutFill over every hatched section.
            context.CutArea = totalCutArea;
            context.FillArea = totalFillArea;
            return geos;
        }

        /// <summary>
        /// Adds a vertical step at currX between the previous section's last platform height and
        /// this section's first. The points go into platformPoints, or into a new group when that
        /// list's last x is elsewhere. If the previous section ends at z 10, this one starts at 12
        /// and currX is 50, the points (50,10) and (50,12) are added. Returns the list now in use.
        /// The first section, and any pair where a section lacks platform lines, are left
        /// unchanged.
        /// </summary>
        private static List<PointD> AddConnectingLine(List<PlatformTerrainSection> platformTerrainSections, double currX, List<List<PointD>> platformPointGroup, int i, List<PointD> platformPoints)
        {
            if (i == 0)
            {
                // skip supressed area
                return platformPoints;
            }

            var currSection = platformTerrainSections[i];
            var prevSection = platformTerrainSections[i - 1];

            // if curr or prev is vertical pair
            if (!currSection.PlatformLines.Any() || !prevSection.PlatformLines.Any())
            {
                return platformPoints;
            }

            // double.Epsilon is the smallest positive double, so nearly any height difference
            // produces a step.
            if (Math.Abs(prevSection.LastPlatformLine.EndPoint.Z - currSection.FirstPlatformLine.StartPoint.Z) > double.Epsilon)
            {
                LineD connectingLine = new LineD(currX, prevSection.LastPlatformLine.EndPoint.Z, currX, currSection.FirstPlatformLine.StartPoint.Z);

                // Create temp line to represent connecting line
                if (platformPoints.Count != 0)
                {
                    // if platformPoints already defined and connectingline is not connecting to last
                    if (Math.Abs(platformPoints.Last().X - connectingLine.StartPoint.X) > Epsilon.Value)
                    {
                        platformPointGroup.Add(new List<PointD>());
                        platformPoints = platformPointGroup.Last();
                    }
                }

                // Initialize platformPoints
                if (platformPoints.Count == 0)
                {
                    platformPoints.Add(new PointD(connectingLine.StartPoint.X, connectingLine.StartPoint.Y));
                }
                platformPoints.Add(new PointD(connectingLine.EndPoint.X, connectingLine.EndPoint.Y));
            }
            return platformPoints;
        }
    }
}
