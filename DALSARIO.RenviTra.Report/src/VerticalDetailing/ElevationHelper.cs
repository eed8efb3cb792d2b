/*
 * Computes the elevation range that a profile drawing covers. The bottom is the datum that the
 * settings give for the road. The top is the highest valid ground level or vertical point
 * elevation, plus a fixed margin.
 */
using System;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class ElevationHelper
    {
        public const double TopElevationMargin = 10;

        public double BottomElevation(IVertDetailingSettings settings, IRoadString selection)
        {
            return settings.GetDatum(selection);
        }

        public double TopElevation(IRoadString selection)
        {
            var validLevels = selection.GetGroundLevels().Where(e => !double.IsNaN(e));
            // NaN ground levels are ignored, and with none left the base is 0. For example,
            // vertical points peaking at 121 then give a top of 131.
            double topElevation = validLevels.Any() ? validLevels.Max() : 0.0;
            if (selection.VertPoints.Any())
                topElevation = Math.Max(topElevation, selection.VertPoints.Max(pt => pt.Elevation));

            return topElevation + TopElevationMargin;
        }
    }
}
