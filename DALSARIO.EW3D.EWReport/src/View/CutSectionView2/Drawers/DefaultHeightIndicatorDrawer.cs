/*
 * Draws the elevation axis at the left edge of the section. It writes a label at the datum, then
 * labels at each multiple of the Z interval up to Top, then horizontal grid lines every 1000 units
 * from the datum upward. Label values are the elevation divided by 1000, shown with ValueDisplay
 * decimal places.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Constants;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultHeightIndicatorDrawer : ICutSectionDrawer<DrawingContext>
    {
        /// <summary>
        /// Used as the label spacing whenever context.ZInterval is exactly 0.
        /// </summary>
        private static double DefaultElevationLevel = 5000.0;

        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            #region Fields
            var canvas = context.Canvas;
            var top = context.Top;
            var altitudeZero = context.Datum;
            var leftX = context.Left;
            var layerContainer = context.DetailLayers;
            var elevationLevel = context.ZInterval == 0 ? DefaultElevationLevel : context.ZInterval;
            #endregion

            var cutSectionEntities = new List<VectorDrawUtilities.Entity.VGeometry>();

            var line = new LineD(leftX, altitudeZero, leftX, top);
            // A datum equal to Top gives a zero-length axis and no output.
            if (line.Length == 0.0) return cutSectionEntities;

            // Elevation of the terrain section 
            var line2 = line.GetPerpLine(altitudeZero - line.StartPoint.Y, -600.0);
            // The text goes 375 units past the end of the 600-long perpendicular.
            var textPosition = line2.Interpolate_Abs(line2.Length + 375.0);

            var original = canvas.CreateText(textPosition, (altitudeZero / 1000.0).ToString("F" + layerContainer.ValueDisplay), TextLayerEnum.TextLevel);
            original.VerticalJustify = TextVerticalJustificationFlag.Bottom;
            cutSectionEntities.Add(original);

            // Draw the elevation labels upwards
            var num = (int)Math.Ceiling(altitudeZero / elevationLevel) * elevationLevel;

            while (num <= top)
            {
                var line3 = line.GetPerpLine(num - line.StartPoint.Y, -600.0);
                var textPosition2 = line3.Interpolate_Abs(line3.Length + 375.0);

                var vText = canvas.CreateText(textPosition2, (num / 1000.0).ToString("F" + layerContainer.ValueDisplay), TextLayerEnum.TextLevel);
                vText.VerticalJustify = TextVerticalJustificationFlag.Bottom;
                cutSectionEntities.Add(vText);

                num += elevationLevel;
            }

            // Draw a graduated scale
            num = altitudeZero - altitudeZero % 1000.0;
            while (num <= top)
            {
                // Grid lines below the datum are stepped over without drawing.
                if (num < altitudeZero)
                {
                    num += 1000;
                }
                else
                {
                    var num4 = line.GetPerpLine(num - line.StartPoint.Y, -600.0);
                    var entity = canvas.CreateLine(num4, LineLayerEnum.HeightIndicatorGrid);
                    cutSectionEntities.Add(entity);
                    num += 1000;
                }
            }

            return cutSectionEntities;
        }
    }
}
