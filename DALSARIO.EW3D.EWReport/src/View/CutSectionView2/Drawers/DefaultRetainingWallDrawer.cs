/*
 * Draws retaining walls at level steps between adjacent platform sections. Draw visits each
 * section after the first. It skips the section when it or its predecessor has no platform lines,
 * or when the previous section's last platform Z equals this section's first platform Z. Otherwise
 * it builds a vertical reference line at the junction X between those two heights and hands it to
 * AddRetainingWall. That method picks a structure by step height, checks the wall flags and
 * prepares layer and hatch settings. It then renders the wall and keeps only the lines and
 * polylines, recoloured. Draw ignores its boolean result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.OutputBase;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultRetainingWallDrawer : BasePlatformDrawer, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            #region Fields
            var platformTerrainSections = context.PlatformTerrainSections;
            var currentPosition = context.Left;
            var canvas = context.Canvas;
            var retainingStructures = context.RetainingStructures;
            #endregion

            var cutSectionEntities = new List<VectorDrawUtilities.Entity.VGeometry>();

            for (var i = 0; i < platformTerrainSections.Count; i++)
            {
                // This X is where the current section begins, which is the junction with the
                // previous section.
                var currentPlatformLength = GetCurrPlatformLength(platformTerrainSections, i - 1) + currentPosition;

                //1. Get the current plf segment
                var platformTerrainSection = platformTerrainSections[i];

                //2. Check if the previous plf exists
                if (i == 0) continue;

                // The loop skips i == 0, so a predecessor always exists here.
                var previousPlatformTerrainSection = platformTerrainSections[i - 1];

                // Both sides need platform lines for LastPlatformLine and FirstPlatformLine to be
                // used below.
                if (platformTerrainSection.PlatformLines.Any() == false ||
                    previousPlatformTerrainSection.PlatformLines.Any() == false)
                    continue;

                //3. Check if there is a level-step at the end of the plf segment
                if (Math.Abs(previousPlatformTerrainSection.LastPlatformLine.EndPoint.Z -
                             platformTerrainSection.FirstPlatformLine.StartPoint.Z) <= double.Epsilon)
                    continue;

                // adjust x values from placing them in the corners
                var wallReference = new LineD(currentPlatformLength, previousPlatformTerrainSection.LastPlatformLine.EndPoint.Z, currentPlatformLength, platformTerrainSection.FirstPlatformLine.StartPoint.Z);

                // try to add a retaining wall
                AddRetainingWall(wallReference, previousPlatformTerrainSection, platformTerrainSection, cutSectionEntities, retainingStructures, canvas);
            }

            return cutSectionEntities;
        }

        /// <summary>
        /// Adds the retaining wall to the generated plot.
        /// </summary>
        /// <returns>False if no wall has been drawn.</returns>
        private bool AddRetainingWall(LineD wallReference,
            CutSection.PlatformTerrainSection previous, CutSection.PlatformTerrainSection current,
            List<VectorDrawUtilities.Entity.VGeometry> cutSectionEntities, RetainingStructures retainingStructures, CutSectionViewBare canvas)
        {
            // reject if switch occurs within the wall section
            // hint: we can not specify the wall angle for this condition
            var lastSectionData = previous.MetaData.Values.Last();
            // Wall flags come from the previous section's last metadata entry and the current
            // section's first.
            var nextSectionData = current.MetaData.First().Value;
            // Step height is divided by 1000 before lookup. Example: Z 12000 to 14500 asks for a
            // 2.5 structure; null means no structure fits.
            var retainingStructure = retainingStructures.GetStructure(Math.Abs(wallReference.EndPoint.Y - wallReference.StartPoint.Y) / 1000);
            
            // A flag on either side of the junction is enough, but a structure must also be found.
            if (!(lastSectionData.EndHasRetainingWall || nextSectionData.StartHasRetainingWall) || retainingStructure == null)
                return false;

            // 11] Get the start points for the wall: unit vectors
            var x = wallReference.StartPoint.X;
            var lastPlatformLength = previous.LastPlatformLine.Length;
            var nextPlatformLength = current.FirstPlatformLine.Length;

            // Direction of the previous section's last platform line, rebuilt in section X so that
            // it ends at the wall. The next line gives the current first line starting at the
            // wall.
            var wallStart = new LineD(x - lastPlatformLength, previous.LastPlatformLine.StartPoint.Z, x, previous.LastPlatformLine.EndPoint.Z).UnitVector();
            var wallEnd = new LineD(x, current.FirstPlatformLine.StartPoint.Z, x + nextPlatformLength, current.FirstPlatformLine.EndPoint.Z).UnitVector();


            // One layer per wall shape name, reused when it already exists in the document.
            var wallLayer = canvas.VDraw.Doc.Layers.FindName(retainingStructure.WallShape) ?? canvas.VDraw.Doc.Layers.Add(retainingStructure.WallShape);
            // For reasons unknown the HatchPatternName contains __dash__ instead of - something we will fix here ;
            var hatchPatternName = retainingStructure.HatchPattern.ToString().Replace("__dash__", "-");

            // get the draw scale
            var topDraw = previous.LastPlatformLine.EndPoint.Z - previous.LastTerrianLine.EndPoint.Z;
            // Platform height above terrain on each side of the wall; positive values mean the
            // platform lies above the terrain.
            var bottomDraw = current.FirstPlatformLine.StartPoint.Z - current.FirstTerrianLine.StartPoint.Z;
            // When one side is zero it takes the other side's value. If both are zero they stay
            // zero, and Sign(0) then selects the WallFoundation scale.
            if (topDraw == 0 || bottomDraw == 0)
            {
                if (topDraw == 0)
                    topDraw = bottomDraw;
                else
                    bottomDraw = topDraw;
            }
            // Example: topDraw -500 and bottomDraw 300 give a maximum of 300, positive, so the
            // Backfill hatch scale is used.
            var maxDraw = Math.Sign(Math.Max(topDraw, bottomDraw)) == 1
                ? canvas.SolidLayers[SolidLayerEnum.Backfill].HatchScale
                : canvas.SolidLayers[SolidLayerEnum.WallFoundation].HatchScale;
            // Hatch scale is the structure's own scale times the chosen layer scale, with the fill
            // colour set explicitly rather than by layer.
            var settings = new DrawingSettings
            {
                Layer = wallLayer,
                HatchProperties = new vdHatchProperties(VdConstFill.VdFillModePattern)
                {
                    HatchScale = retainingStructure.HatchScale * maxDraw,
                    HatchPattern = canvas.VDraw.Doc.HatchPatterns.FindName(hatchPatternName),
                    FillColor = new vdColor(retainingStructure.Color) { ByLayer = false }
                }
            };

            var renderer = new WallCutSectionRenderer();
            // The wall design is looked up by the same WallShape name used for the layer.
            var entities =
                renderer.Render(wallReference, wallStart, wallEnd, retainingStructures.WallDesigns.GetDesignConfiguration(retainingStructure.WallShape), settings);

            foreach (var vFigure in entities)
            {
                // place it on another layer
                vFigure.Layer = wallLayer;

                // Figures other than lines and polylines get the layer but are not added to the
                // output.
                switch (vFigure)
                {
                    case vdLine line:
                        // The pen colour is set explicitly, so it does not follow the wall layer's
                        // colour.
                        line.PenColor = new vdColor(retainingStructure.Color) { ByLayer = false };
                        cutSectionEntities.Add(new VLine(line));
                        break;
                    case vdPolyline polyline:
                        polyline.PenColor = new vdColor(retainingStructure.Color) { ByLayer = false };
                        cutSectionEntities.Add(new VPolyline(polyline));
                        break;
                }
            }

            return true;
        }
    }
}
