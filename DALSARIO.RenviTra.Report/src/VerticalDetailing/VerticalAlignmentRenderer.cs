/*
 * Draws the vertical-alignment row of a longitudinal detailing table for a chainage window, as
 * drawing figures produced lazily. The alignment is walked from chainage 0: each vertical curve
 * adds the straight grade leading into it and then the curve itself, and a final grade runs on to
 * the road length. Each piece is clipped to [startChainage, endChainage], and its x is shifted by
 * startChainage and multiplied by the horizontal scale. A running chainage, startOffset, carries
 * the position from one piece to the next, so the curves must be enumerated in chainage order.
 */
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class VerticalAlignmentRenderer : TableEntryRenderer
    {
        /// <summary>
        /// Uses "Vertical Alignment" as the table name.
        /// </summary>
        public VerticalAlignmentRenderer(IRoadString rs)
            : this(rs, "Vertical Alignment") { }

        public VerticalAlignmentRenderer(IRoadString rs, string tableName)
            : base(rs, tableName)
        {
        }

        /// <summary>
        /// Nothing is drawn until the result is enumerated, because this is an iterator. The header
        /// comes first. If the road has neither curves nor vertical lines, the header is the only
        /// figure.
        /// </summary>
        public override IEnumerable<vdFigure> Draw(double y, double headerWidth, double cellHeight, double startChainage, double endChainage)
        {
            // draw header
            yield return DrawHeader(y, headerWidth, cellHeight);

            vdLayer outlineLayer = GetLayer(LineLayerEnum.Table);
            vdLayer labelLayer = GetLayer(TextLayerEnum.TableText);
            vdTextstyle labelTS = GetTextStyle(TextLayerEnum.TableText);
            var txtlayer = Layers.GetTextLayer(TextLayerEnum.TableText);

            double hscale = Settings.HorizontalScale;
            double vscale = Settings.VerticalScale;
            // The vertical centre of the cell in drawing units. Curves are drawn around it.
            double cellMidPt = y + cellHeight * vscale / 2;

            // The running chainage where the next piece begins. It starts at 0, so the first grade
            // always begins at chainage 0.
            double startOffset = 0;

            // All figures are added to this block. The block is disposed when enumeration ends or
            // is abandoned, including after the yield break below.
            using (var blk = new vdBlock())
            {
                // The margin between the cell edges and a grade line's end points. With cellHeight
                // 10 and vscale 1 it is 3, so grade lines run between y+3 and y+7.
                double offset = cellHeight * vscale * 0.3;

                foreach (var vtcv in Road.VertCurves)
                {
                    // vertical line entry
                    double lineInLen = vtcv.VPC - startOffset;
                    // Clips the tangent before the curve's start (VPC) to the window. When end is
                    // not greater than start, the tangent lies outside the window or has zero
                    // length, so the division below never sees lineInLen 0.
                    double start = Math.Max(startChainage, startOffset);
                    double end = Math.Min(endChainage, startOffset + lineInLen);
                    if (end > start)
                    {
                        // A positive grade rises from the low margin to the high one and a
                        // negative grade falls. A zero grade gives both ends the high offset, so
                        // it draws a flat line near the top. Example: grade 2 and offset 3 in a
                        // cell 10 high gives in=3 and out=7.
                        double offsetIn = vtcv.InitialGrade > 0 ? offset : cellHeight * vscale - offset;
                        double offsetOut = vtcv.InitialGrade < 0 ? offset : cellHeight * vscale - offset;

                        // The line is built in chainage units so it can be sampled at a clipped
                        // chainage. Example: a tangent from 0 to 100 with startChainage 25 takes
                        // its y at fraction 0.25.
                        LineD line = new LineD(startOffset, offsetIn, startOffset + lineInLen, offsetOut);
                        if (startOffset < startChainage)
                            offsetIn = line.Interpolate((startChainage - startOffset) / lineInLen).Y;
                        if (startOffset + lineInLen > endChainage)
                            offsetOut = line.Interpolate((endChainage - startOffset) / lineInLen).Y;

                        // A falling grade is labelled bottom-justified at the cell's lower edge.
                        // Any other grade is labelled top-justified at the upper edge.
                        double texty = vtcv.InitialGrade < 0 ? y : y + cellHeight * vscale;
                        VdConstVerJust textAlign = vtcv.InitialGrade < 0 ? VdConstVerJust.VdTextVerBottom : VdConstVerJust.VdTextVerTop;
                        yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, y + offsetIn, (end - startChainage) * hscale, y + offsetOut, outlineLayer);
                        yield return DrawHelper.AddText(Doc, blk, ((end + start) / 2 - startChainage) * hscale, texty, "G=" + vtcv.InitialGrade.ToString(Settings.Decimals) + "  L=" + lineInLen.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale, horJust: VdConstHorJust.VdTextHorCenter, verJust: textAlign);
                    }

                    startOffset += lineInLen;

                    // vertical curve
                    double curveLength = vtcv.VPT - vtcv.VPC;
                    start = Math.Max(startChainage, startOffset);
                    end = Math.Min(endChainage, startOffset + curveLength);

                    // start equals startOffset only when the curve's start is not cut off by
                    // startChainage, so the tick at the start of the curve appears only when that
                    // point is inside the window.
                    if (end >= start && start == startOffset) // the start of curve
                    {
                        yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, y, (start - startChainage) * hscale, y + cellHeight * vscale, outlineLayer);
                    }

                    if (end > start)
                    {
                        // sign folds in the vertical scale. A crest puts the middle vertex above
                        // the cell centre and the ends below it, and a sag reverses this.
                        double sign = vtcv.IsSag ? -1 : 1;
                        sign *= vscale;
                        Vertexes vtx = new Vertexes();
                        // The three vertices stay in chainage x so the trim lines can be placed at
                        // startChainage and endChainage directly. They move to drawing x after
                        // trimming.
                        vtx.Add(startOffset, cellMidPt - cellHeight * 0.3 * sign, 0, 0);
                        vtx.Add(startOffset + curveLength / 2, cellMidPt + cellHeight * 0.3 * sign, 0, 0);
                        vtx.Add(startOffset + curveLength, cellMidPt - cellHeight * 0.3 * sign, 0, 0);
                        vdPolyline poly = new vdPolyline()
                        {
                            VertexList = vtx,
                            SPlineFlag = VdConstSplineFlag.SFlagFITTING
                        };
                        // trim the curve
                        vdInfinityLine checkStart = new vdInfinityLine(new gPoint(startChainage, y), new Vector(0, 1, 0));
                        gPoints startIntersection = new gPoints();
                        // When the vertical line at a window edge crosses the fitted spline, the
                        // crossing point replaces that end vertex. Otherwise the original end is
                        // kept.
                        bool trimStart = checkStart.IntersectWith(poly, VdConstInters.VdIntExtendThis, startIntersection);
                        vdInfinityLine checkEnd = new vdInfinityLine(new gPoint(endChainage, y), new Vector(0, 1, 0));
                        gPoints endIntersection = new gPoints();
                        bool trimEnd = checkEnd.IntersectWith(poly, VdConstInters.VdIntExtendThis, endIntersection);
                        bool addMidPoint = false;
                        Vertexes vtx2 = new Vertexes();
                        if (trimStart)
                        {
                            vtx2.Add(startIntersection[0]);
                            // If a trimmed end lies beyond the apex, the apex falls outside the
                            // kept range. In that case the spline is sampled again halfway between
                            // the two kept ends, so the shape still has a middle point.
                            if (startIntersection[0].x >= vtx[1].x)
                                addMidPoint = true;
                        }
                        else
                        {
                            vtx2.Add(vtx[0]);
                        }
                        if (trimEnd)
                        {
                            vtx2.Add(endIntersection[0]);
                            if (endIntersection[0].x <= vtx[1].x)
                                addMidPoint = true;
                        }
                        else
                        {
                            vtx2.Add(vtx[2]);
                        }

                        if (addMidPoint)
                        {
                            vdInfinityLine checkMid = new vdInfinityLine(new gPoint((vtx2[0].x + vtx2[1].x) / 2, y), new Vector(0, 1, 0));
                            gPoints midIntersection = new gPoints();
                            checkMid.IntersectWith(poly, VdConstInters.VdIntExtendThis, midIntersection);
                            // If the midpoint sample finds no crossing, the polyline keeps only
                            // its two end points.
                            if (midIntersection.Count > 0)
                                vtx2.InsertAt(1, new Vertex(midIntersection[0]));
                        }
                        else
                        {
                            vtx2.InsertAt(1, vtx[1]);
                        }

                        foreach (var vertex in vtx2)
                        {
                            // Converts chainage to drawing x. This must happen after all the
                            // intersections, which work in chainage.
                            vertex.x = (vertex.x - startChainage) * hscale;
                        }

                        yield return DrawHelper.AddPolyline(Doc, blk, vtx2, outlineLayer, VdConstSplineFlag.SFlagFITTING);

                        double texty = vtcv.IsSag ? y + cellHeight * vscale : y;
                        VdConstVerJust textAlign = vtcv.IsSag ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom;
                        // The length label sits at the curve's full midpoint chainage, whatever
                        // the clipping. Sag labels hang from the top edge and crest labels sit on
                        // the bottom edge.
                        yield return DrawHelper.AddText(Doc, blk, (startOffset + curveLength / 2 - startChainage) * hscale, texty, "L=" + curveLength.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale, horJust: VdConstHorJust.VdTextHorCenter, verJust: textAlign);
                    }

                    startOffset += curveLength;

                    // After startOffset is advanced, end equals it only when the curve's end is
                    // not cut off by endChainage, so the tick at the end of the curve appears only
                    // when that point is inside the window.
                    if (end >= start && end == startOffset) // the end of curve
                    {
                        yield return DrawHelper.AddLine(Doc, blk, (end - startChainage) * hscale, y, (end - startChainage) * hscale, y + cellHeight * vscale, outlineLayer);
                    }
                }

                // final grade
                double finalGrade;
                if (Road.VertCurves.Any())
                {
                    // With curves present, the closing grade is the final grade of the last curve.
                    finalGrade = Road.VertCurves.Last().FinalGrade;
                }
                else if (Road.VertLines.Any())
                {
                    // With no curves, the road is expected to have exactly one vertical line,
                    // since Single throws when there are more.
                    finalGrade = Road.VertLines.Single().ToLineD().Gradient();
                }
                else
                {
                    yield break;
                }

                // The closing tangent runs from the last curve's end to Road.Length, but it is
                // drawn to endChainage and not clipped to the road's end.
                double start2 = Math.Max(startChainage, startOffset);
                double end2 = endChainage;
                double lineLen = Road.Length - startOffset;
                if (end2 > start2)
                {
                    double offsetIn = finalGrade > 0 ? offset : cellHeight * vscale - offset;
                    double offsetOut = finalGrade < 0 ? offset : cellHeight * vscale - offset;

                    LineD line = new LineD(startOffset, offsetIn, startOffset + lineLen, offsetOut);
                    // Same clipping by interpolation as for the tangents before the curves. Here
                    // lineLen comes from the road length and not from a curve's VPC.
                    if (startOffset < startChainage)
                        offsetIn = line.Interpolate((startChainage - startOffset) / lineLen).Y;
                    if (startOffset + lineLen > endChainage)
                        offsetOut = line.Interpolate((endChainage - startOffset) / lineLen).Y;

                    double texty = finalGrade < 0 ? y : y + cellHeight * vscale;
                    VdConstVerJust textAlign = finalGrade < 0 ? VdConstVerJust.VdTextVerBottom : VdConstVerJust.VdTextVerTop;
                    yield return DrawHelper.AddLine(Doc, blk, (start2 - startChainage) * hscale, y + offsetIn, (endChainage - startChainage) * hscale, y + offsetOut, outlineLayer);
                    yield return DrawHelper.AddText(Doc, blk, ((endChainage + start2) / 2 - startChainage) * hscale, texty, "G=" + finalGrade.ToString(Settings.Decimals) + "  L=" + lineLen.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale, horJust: VdConstHorJust.VdTextHorCenter, verJust: textAlign);
                }
            }
        }
    }
}
