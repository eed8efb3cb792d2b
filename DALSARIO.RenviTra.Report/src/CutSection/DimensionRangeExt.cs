/*
 * Turns point lists into dimension ranges and clips a range's polyline to an X window, reporting
 * whether points lay outside either side of it. Clip rebuilds its result through ToDimRange, so
 * the first and last surviving points become From and To. Separately, a cut-section drawer fills
 * each gap between existing labeler marks with evenly spaced marks and then has the labeler write
 * its geometry into a new list.
 */
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Report.CutSection
{
    public static class DimensionRangeExt
    {
        public static DimensionRange ToDimRange(this List<PointD> pts, String type)
        {
            List<PointD> ipts = pts.ToList();
            if (ipts.Count == 0)
            {
                return new DimensionRange { Type = type };
            }
            else if (ipts.Count == 1)
            {
                // A single point serves as both From and To, with no intermediates.
                return new DimensionRange { From = ipts.First(), To = ipts.Last(), Type = type };
            }
            else
            {
                // Points between the first and last become intermediates; with four points,
                // Skip(1).Take(2) keeps the second and third.
                return new DimensionRange { From = ipts.First(), To = ipts.Last(), Intermediate = ipts.Skip(1).Take(ipts.Count - 2), Type = type };
            }
        }

        public static DimensionRange Clip(this DimensionRange dr, double minX, double maxX, out bool isLeftClipped, out bool isRightClipped)
        {
            var ipts = dr.AllPoints.ToList();

            List<PointD> resPts = new List<PointD>();
            isLeftClipped = false;
            isRightClipped = false;
            for (int i = 1; i < ipts.Count; i++)
            {
                LineD lineFull = new LineD(ipts[i - 1], ipts[i]);
                if (lineFull.StartPoint.X < minX) isLeftClipped = true;
                if (lineFull.EndPoint.X > maxX) isRightClipped = true;

                double clipStartX = Math.Max(minX, lineFull.StartPoint.X);
                // The X distance to the clip limit, as a fraction of the segment's X span, is the
                // interpolation ratio; for a segment spanning X 0 to 10 with minX 4, this is 0.4.
                PointD ptStart = lineFull.Interpolate((clipStartX - lineFull.StartPoint.X) / (lineFull.EndPoint.X - lineFull.StartPoint.X));

                double clipEndX = Math.Min(maxX, lineFull.EndPoint.X);
                PointD ptEnd = lineFull.Interpolate((clipEndX - lineFull.StartPoint.X) / (lineFull.EndPoint.X - lineFull.StartPoint.X));

                LineD lineClipped = new LineD(ptStart, ptEnd);
                // A segment lying wholly outside the window clips to a reversed line, so a
                // non-positive dot product drops it; for X 0 to 2 with minX 4, the clipped line
                // runs from 4 back to 2.
                if (PointD.Dot(lineFull.UnitVector(), lineClipped.UnitVector()) > 0)
                {
                    resPts.Add(ptStart);
                    resPts.Add(ptEnd);
                }
            }
            // Adjacent kept segments share a vertex that was added twice, so duplicates are
            // removed.
            var opts = resPts.Distinct().ToList();
            return opts.ToDimRange(dr.Type);
        }
    }
public class InputBasedLabeler : ICutSectionDrawer<RoadDrawingContext>
    {
        public IEnumerable<DALSARIO.VectorDrawUtilities.Entity.VGeometry> Draw(RoadDrawingContext context)
        {
            var offset = context.OffsetDistance;
            if (offset != 0.0)
            {
                foreach (var m in context.Labeler.GetMarks().ToArray().Pairwise())
                {
                    double mark = m.Item1;
                    do
                    {
                        // Rounds mark plus offset down to a multiple of offset; mark 3 with offset
                        // 5 gives 8 - 3 = 5, and mark -7 gives -2 - (-2) = 0, then -5 since the
                        // remainder was negative.
                        double modOffset = mark + offset;
                        var rem = modOffset % offset;
                        modOffset -= rem;
                        if (rem < 0) modOffset -= offset;
                        context.Labeler.Mark(modOffset);
                        mark = modOffset;
                    }
                    while (mark <= m.Item2 - offset);
                }
            }
            List<DALSARIO.VectorDrawUtilities.Entity.VGeometry> resGeo = new List<DALSARIO.VectorDrawUtilities.Entity.VGeometry>();
            // The margin is the larger of 1.5 title text heights and 2.5 cut text heights, scaled
            // by the ratio of horizontal to vertical scale.
            double verticalMargin = Math.Max(context.TextLayers[TextLayerEnum.Title].TextHeight * 1.5, context.TextLayers[TextLayerEnum.Cut].TextHeight * context.HorizontalScale / context.VerticalScale * 2.5);
            context.Labeler.Finalize(resGeo, context.Datum, context.Datum + context.VerticalScale, verticalMargin);
            return resGeo;
        }
    }
}
