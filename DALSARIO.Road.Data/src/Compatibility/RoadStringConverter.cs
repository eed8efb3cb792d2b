/*
 * Rebuilds one legacy engine road string as a new-model road string. Horizontal IP points are
 * added first, which lets the alignment create its lines and curves, and line and curve settings
 * are then copied onto them by position. The vertical alignment is built the same way from its
 * points. Road widths, custom cross sections and scalar settings follow. All horizontal converters
 * share one point converter, so endpoints looked up by mark resolve to the points already added.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.Parameters.Design;

namespace DALSARIO.Road.Data.Compatibility
{
    public class RoadStringConverter
    {
        public DALSARIO.Road.Data.Entities.RoadString Convert(RenviTra.Engine.RoadString old, DesignParams designParams, DesignParams.StandardType standard)
        {
            RoadWidthParams rwParams = designParams.RoadWidth;

            // Fresh converters are made for each road string, so the point caches start empty on
            // every call.
            HorzPointConverter pointConverter = new HorzPointConverter();
            HorzLineConverter horzLineConverter = new HorzLineConverter(pointConverter);
            HorzCurveConverter horzCurveConverter = new HorzCurveConverter(horzLineConverter, pointConverter, standard);
            VertPointConverter vertPointConverter = new VertPointConverter();
            VertCurveConverter vertCurveConverter = new VertCurveConverter(designParams, standard);
            RoadOffsetConverter roadOffsetConverter = new RoadOffsetConverter();

            DALSARIO.Road.Data.Entities.RoadString newrs = new DALSARIO.Road.Data.Entities.RoadString();

            newrs.HorizontalAlignment.DefaultCrossfallProvider = rwParams;


            // add ip points
            foreach (IPPoint p in old.HorzIPPoints)
            {
                newrs.HorizontalAlignment.AddPoint(pointConverter.Convert(p), true);
            }

            if (old.IsClosed)
            {
                newrs.HorizontalAlignment.IsClosed = true;
            }

            newrs.HorizontalAlignment.Design = designParams;

            // Old and new lines are paired by position, so the alignment must have built at least
            // as many lines as the old road has, in the same order; a shorter list makes the index
            // fail.
            for (int i = 0; i < old.HorzLines.Count; i++)
            {
                ConstructionLine oline = old.HorzLines[i];
                HorizontalLine nline = newrs.HorizontalAlignment.Lines[i];
                horzLineConverter.Convert(oline, nline);
            }

            for (int i = 0; i < old.HorzCurves.Count; i++)
            {
                IHorzCurve ocurve = old.HorzCurves[i];
                DALSARIO.Road.Data.Entities.Horizontal.HorizontalCurve ncurve = newrs.HorizontalAlignment.Curves[i];

                // The cast throws InvalidCastException for any curve that is not a HorzCurve.
                horzCurveConverter.Convert(( HorzCurve )ocurve, ncurve);
            }

            // -- convert vertical

            newrs.VerticalAlignment.Design = designParams;

            foreach (RenviTra.Engine.VerticalPoint point in old.VertPoints)
            {
                // Vertical points are added in legacy order, one point object per mark. The curves
                // below are paired with the alignment's curves by position, as for horizontal
                // curves.
                newrs.VerticalAlignment.Add(vertPointConverter.Convert(point), null);
            }

            for (int i = 0; i < old.VertCurves.Count; i++)
            {
                VertCurve oldCurve = old.VertCurves[i];
                DALSARIO.Road.Data.Entities.Vertical.VerticalCurve newCurve = newrs.VerticalAlignment.Curves[i];
                vertCurveConverter.Convert(oldCurve, newCurve);
            }

            // convert road widths

            if (old.RoadOffsets2 != null)
            {
                // Skipped when the legacy road has no width table, which leaves newrs.RoadOffsets
                // as the constructor made it.
                roadOffsetConverter.Convert(old.RoadOffsets2, newrs.RoadOffsets);
            }

            // -- convert custom crossections

            foreach (CrossSectionUser customCrossSection in old.GetCustomCrossSection())
            {
                // Each custom cross section keeps its chainage, left and right lengths, and mark.
                newrs.CrossSections.Add(new Entities.CrossSections.CrossSection(
                    customCrossSection.Chainage, customCrossSection.LeftLength, customCrossSection.RightLength)
                {
                    Mark = customCrossSection.Mark
                });
            }

		    // Copy scalar values
            newrs.Mark = old.Mark;
            newrs.GeneralizedWidth = old.GeneralizedWidth;
            newrs.ChainageOffset = old.ChainageOffset;
            // The design vehicle keeps its name; the old B12m bus has no namesake and becomes the
            // single-unit truck, the closest vehicle.
            newrs.CurveWideningProperties.VehicleType = System.Enum.TryParse(old.DesignVehicle.ToString(), out Entities.CurveWidening.VehicleType vehicle)
                ? vehicle : Entities.CurveWidening.VehicleType.SU;
            newrs.SuperelevationProperties.ShoulderCrossfall = old.ShoulderCrossSlope;

            return newrs;
        }
    }
}
