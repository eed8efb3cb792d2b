/*
 * Builds cut and fill hatches for a cross-section by pairing each platform line with the terrain
 * line at the same index and laying the pairs out end to end along X from a starting offset. For
 * each pair it can lower the terrain edge by a top soil depth and the platform edge by a pavement
 * thickness. It then splits the strip at the point where the two edges cross, if they cross
 * part-way along. Each resulting polygon is classed as cut or fill and hatched on one of two
 * layers through the canvas. Its area is added to running totals that are returned through the out
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public abstract class BasePlatformDrawer : PlatformTerrainSectionDrawer
    {
        protected List<VGeometry> HatchCutFill(PlatformTerrainSection platformTerrainSection, double currX,
            out double cutArea, out double fillArea, ICutSectionParameter detailLayers, CutSectionViewBare canvas, List<BoundaryLineInfo> boundaryPoints = null)
        {
            // True only when no metadata key is -1, and also true when the metadata is empty. Both
            // the top soil offset and the pavement offset depend on it.
            bool isParsePlatformData = platformTerrainSection.MetaData.All(p => p.Key != -1);
            // A null boundaryPoints turns the top soil offset off, so the FirstOrDefault lookup
            // below never runs on a null list.
            bool isDrawTopSoilArea = detailLayers.CutSectionLabelOrder.Contains(CutSectionLabel.TopSoilArea) &&
                                     boundaryPoints != null &&
                                     isParsePlatformData;
            bool isDrawPavementCutArea = detailLayers.CutSectionLabelOrder.Contains(CutSectionLabel.PavementCutArea) &&
                                         isParsePlatformData;

            List<VGeometry> result = new List<VGeometry>();
            double totCutArea = 0;
            double totFillArea = 0;
            // TerrainLines and PlatformLineSegment are indexed with the same i, so they need at
            // least as many entries as PlatformLines.
            for (int i = 0; i < platformTerrainSection.PlatformLines.Count; i++)
            {
                Line3D platformLine = platformTerrainSection.PlatformLines[i];
                Line3D terrainLine = platformTerrainSection.TerrainLines[i];
                // Start X is currX plus the 2D lengths of all earlier platform lines. For example,
                // with currX 100 and earlier lengths 3 and 5, pair 2 starts at 108.
                double curPlatformLength = currX + SumLineLength(platformTerrainSection.PlatformLines, i);
                // The hatch end X uses the platform length, so each hatch ends where the next
                // pair's start is laid out.
                double terrainLineEndX = curPlatformLength + ((LineD)platformLine).Length;

                // Near-zero pairs and pairs whose segment index is -1 give no hatch and add no
                // area. SumLineLength still counts their length, so they leave a gap for later
                // pairs.
                if (platformLine.Length < Epsilon.Value ||
                    platformTerrainSection.PlatformLineSegment[i] == -1) continue; // if test platform is on a road stub,
                PointD pointInSameY;

                //Top Soil Area
                LineD terrainLineHatch;
                if (isDrawTopSoilArea)
                {
                    // The platform line's midpoint picks the boundary line whose top soil depth
                    // applies; only the first boundary line containing it is used.
                    PointD testPoint = (PointD)platformLine.MidPoint;
                    BoundaryLineInfo matchingPointPairs = boundaryPoints.FirstOrDefault(p => p.Line.IsPointOnLine(testPoint, Epsilon.Value));

                    // With no matching boundary line, the terrain edge keeps its raw elevations.
                    if (matchingPointPairs != null)
                        terrainLineHatch = new LineD(curPlatformLength, terrainLine.StartPoint.Z - matchingPointPairs.TopSoilDepth,
                            terrainLineEndX,
                            terrainLine.EndPoint.Z - matchingPointPairs.TopSoilDepth);
                    else
                        terrainLineHatch = new LineD(curPlatformLength, terrainLine.StartPoint.Z, terrainLineEndX, terrainLine.EndPoint.Z);
                }
                else
                    terrainLineHatch = new LineD(curPlatformLength, terrainLine.StartPoint.Z, terrainLineEndX, terrainLine.EndPoint.Z);

                //Pavement Cut Area
                LineD platformLineHatch;
                if (isDrawPavementCutArea)
                {
                    // The pavement thickness always comes from the first metadata entry's
                    // platform, whatever the index i.
                    var firstPlatformSegment = platformTerrainSection.MetaData.First();
                    var platformData = firstPlatformSegment.Value.PlatformData as Platform;
                    if (platformData != null)
                    {
                        platformLineHatch = new LineD(curPlatformLength, platformLine.StartPoint.Z - platformData.PavementThickness,
                            terrainLineEndX, platformLine.EndPoint.Z - platformData.PavementThickness);
                    }
                    else
                        platformLineHatch = new LineD(curPlatformLength, platformLine.StartPoint.Z, terrainLineEndX, platformLine.EndPoint.Z);
                }
                else
                    platformLineHatch = new LineD(curPlatformLength, platformLine.StartPoint.Z, terrainLineEndX, platformLine.EndPoint.Z);

                // When the edges intersect, pointInSameY receives the crossing point.
                if (platformLineHatch.Intersect(terrainLineHatch, out pointInSameY))
                {
                    // both points are not intersection point, there is middle point then.
                    if (!(pointInSameY == platformLineHatch.StartPoint || pointInSameY == platformLineHatch.EndPoint))
                    {
                        // polygon1 is the triangle on the start side of the crossing and polygon2
                        // the one on the end side; each holds one platform vertex, the crossing
                        // and one terrain vertex.
                        PolygonD polygon1 = new PolygonD(platformLineHatch.StartPoint, pointInSameY, terrainLineHatch.StartPoint);
                        PolygonD polygon2 = new PolygonD(platformLineHatch.EndPoint, pointInSameY, terrainLineHatch.EndPoint);

                        // The first edge runs from the platform vertex to the crossing. A centroid
                        // above that edge's midpoint means the terrain vertex lies above the
                        // platform, which is classed as Cut.
                        CutFillEnum polygon1Area = polygon1.Centroid.Y > polygon1.GetPolyLines()[0].MidPoint.Y
                            ? CutFillEnum.Cut
                            : CutFillEnum.Fill;
                        CutFillEnum polygon2Area = polygon2.Centroid.Y > polygon2.GetPolyLines()[0].MidPoint.Y
                            ? CutFillEnum.Cut
                            : CutFillEnum.Fill;

                        VPolyhatch hatch1 = SetPolyHatchForCutArea(polygon1Area, polygon1, canvas);
                        VPolyhatch hatch2 = SetPolyHatchForCutArea(polygon2Area, polygon2, canvas);

                        if (polygon1Area == CutFillEnum.Cut) totCutArea += polygon1.Area;
                        else totFillArea += polygon1.Area;
                        if (polygon2Area == CutFillEnum.Cut) totCutArea += polygon2.Area;
                        else totFillArea += polygon2.Area;

                        result.Add(hatch1);
                        result.Add(hatch2);
                    }
                    else
                    {
                        // intersects in one point, which is in above case,
                        PolygonD polygon = new PolygonD(platformLineHatch.StartPoint,
                            platformLineHatch.EndPoint, terrainLineHatch.EndPoint,
                            terrainLineHatch.StartPoint);

                        // Terrain midpoint above platform midpoint means Cut. For example, a
                        // platform at 10→10 and terrain at 12→14 give midpoints 13 and 10, so the
                        // pair is Cut.
                        CutFillEnum cutFillLayer = terrainLineHatch.MidPoint.Y > platformLineHatch.MidPoint.Y
                            ? CutFillEnum.Cut
                            : CutFillEnum.Fill;
                        VPolyhatch hatch = SetPolyHatchForCutArea(cutFillLayer, polygon, canvas);
                        if (cutFillLayer == CutFillEnum.Cut) totCutArea += polygon.Area;
                        else totFillArea += polygon.Area;


                        result.Add(hatch);
                    }
                }
                else
                {
                    // treat the four points as a polygon
                    PolygonD polygon = new PolygonD(platformLineHatch.StartPoint,
                        platformLineHatch.EndPoint, terrainLineHatch.EndPoint,
                        terrainLineHatch.StartPoint);

                    // if terrain line is above platform line
                    CutFillEnum cutFillLayer = terrainLineHatch.MidPoint.Y > platformLineHatch.MidPoint.Y
                        ? CutFillEnum.Cut
                        : CutFillEnum.Fill;
                    // Neither edge crosses the other here, so the whole quadrilateral takes one
                    // class.
                    VPolyhatch hatch = SetPolyHatchForCutArea(cutFillLayer, polygon, canvas);

                    if (cutFillLayer == CutFillEnum.Cut) totCutArea += polygon.Area;
                    else totFillArea += polygon.Area;

                    result.Add(hatch);
                }
            }

            // Assigned only after the loop, so both outputs are 0 when every pair is skipped or
            // there are none.
            cutArea = totCutArea;
            fillArea = totFillArea;
            return result;
        }

        protected VPolyhatch SetPolyHatchForCutArea(CutFillEnum cutFillEnum, PolygonD polyReal, CutSectionViewBare canvas)
        {
            // Fill is drawn on LocalHatchFill2 and Cut on LocalHatchFill1. The points are put in
            // clockwise order before the canvas builds the hatch.
            SolidLayerEnum layer = cutFillEnum == CutFillEnum.Fill
                ? SolidLayerEnum.LocalHatchFill2
                : SolidLayerEnum.LocalHatchFill1;

            return canvas.CreatePolygon2(polyReal.ReturnClockWise().PointList, layer);
        }

        /// <summary>
        /// Sums the 2D lengths of the lines with index below end; an end of 0 gives 0.
        /// </summary>
        private double SumLineLength(List<Line3D> lines, int end)
        {
            double sum = 0.0;
            for (int i = 0; i < end; i++)
            {
                sum += ((LineD)lines[i]).Length;
            }

            return sum;
        }
    }
}
