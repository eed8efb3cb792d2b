/*
 * Draws the topsoil polygons for the original ground line, adds their area to context.TopSoilArea
 * and registers their non-vertical edges as Ogl segments. It returns an empty list when Ogl is not
 * in the label order or there are no boundary cuts. The polygons come from
 * PlatformTerrainHelpers.ConstructTopSoilSegments as pairs. Each pair's polygon points are drawn
 * as outline and hatch, while its separate point list feeds the segment list.
 */
using System;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.OutputBase;
using DALSARIO.Parameters.EW3D;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultGroundLevelDrawer : PlatformTerrainSectionDrawer, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            #region Fields
            var canvas = context.Canvas;

            if (!context.CutSectionLabelOrder.Contains(CutSectionLabel.Ogl))
                return new List<VectorDrawUtilities.Entity.VGeometry>();

            var boundaryLines = context.BoundaryCuts;
            var platformTerrainSections = context.PlatformTerrainSections;
            var oglArea = context.OglArea;
            var currentPosition = context.Left;


            #endregion

            var cutSectionEntities = new List<VectorDrawUtilities.Entity.VGeometry>();

            if (boundaryLines == null || !boundaryLines.Any())
                return cutSectionEntities;
            // Each tuple holds a point list used for segments and a polygon whose own points and
            // area are used for drawing.
            var solidAreaList = PlatformTerrainHelpers.ConstructTopSoilSegments(oglArea, context.DrawMode, platformTerrainSections, boundaryLines, currentPosition);
            foreach (var (polyPoints, polygon) in solidAreaList)
            {
                var polygonPointList = polygon.PointList;
                var polyline = canvas.CreatePolygonWithoutHatch(polygonPointList, LineLayerEnum.Ogl);
                polyline.Me.XProperties.AddItem(new vdXProperty { Name = "bringToFront" });

                var vPolyhatch = canvas.CreatePolygon2(polygonPointList, SolidLayerEnum.TopSoil);

                // The area is added to whatever the context already holds and is never reset here,
                // so a second Draw on the same context counts it again.
                context.TopSoilArea += polygon.Area;

                cutSectionEntities.Add(vPolyhatch);
                cutSectionEntities.Add(polyline);

                // Generate segments
                for (var i = 0; i < polyPoints.Count - 1; i++)
                {
                    // Vertical steps between consecutive points are left out of the segment list.
                    if (Geometry.Epsilon.IsEqual(polyPoints[i].X, polyPoints[i + 1].X, double.Epsilon))
                        continue;

                    context.SegmentList.AddSegment(new Geometry.LineD(polyPoints[i], polyPoints[i + 1]), SegmentList.SegmentType.Ogl);
                }
            }

            return cutSectionEntities;
        }
    }
}
