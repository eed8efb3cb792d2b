/*
 * Draws the horizontal alignment row of the vertical detailing table as a schematic strip. It
 * walks the curves in order and keeps a running chainage, startOffset. Each curve adds the
 * straight before it, then its entry spiral, its arc and its exit spiral. Each element is clipped
 * to the startChainage–endChainage window and placed at (chainage - startChainage) * hscale.
 * Straights sit on the cell's mid line, spirals are sloped lines and arcs are three-point splines,
 * each labelled with its length or radius. Vertical dividers mark element boundaries that fall
 * inside the window. A trailing straight taken from the last horizontal line completes the strip.
 */
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using DALSARIO.Geometry;
using VectorDraw.Professional.Constants;
using System;
using System.Collections.Generic;
using VectorDraw.Professional.vdFigures;
using DALSARIO.Parameters.Road;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class HorizontalAlignmentRenderer : TableEntryRenderer
    {
        public HorizontalAlignmentRenderer(IRoadString rs) : this(rs, "Horizontal Alignment") { }
        public HorizontalAlignmentRenderer(IRoadString rs, string tableName) : base(rs, tableName) { }
        public override IEnumerable<vdFigure> Draw(double y, double headerWidth, double cellHeight, double startChainage, double endChainage)
        {
            using (var blk = new vdBlock())
            {
                //draw header
                yield return DrawHeader(y, headerWidth, cellHeight);

                //get required layers
                var outlineLayer = GetLayer(LineLayerEnum.Table); ;
                var labelLayer = GetLayer(TextLayerEnum.TableText);
                var labelTS = GetTextStyle(TextLayerEnum.TableText);
                var txtlayer = Layers.GetTextLayer(TextLayerEnum.TableText);

                var hscale = Settings.HorizontalScale;
                var vscale = Settings.VerticalScale;
                // cellHeight is in unscaled units, so every vertical offset in the cell is
                // multiplied by vscale.
                var cellMidPt = y + cellHeight * vscale / 2;

                var startOffset = 0d;
                var prevTanOut = 0d;
                // On a closed road the first straight also loses the last curve's tangent out,
                // because that curve joins back to the first one.
                var isClosed = Road.IsClosed;
                if (isClosed)
                {
                    prevTanOut = Road.HorzCurves.Last().TangentLengthOut;
                }
                //Start drawing.
                foreach (var hzcv in Road.HorzCurves)
                {
                    //Straight.
                    var lineInLen = hzcv.IPLengthIn - hzcv.TangentLengthIn - prevTanOut;

                    // Clipping an element to the window; if the element lies wholly outside, end
                    // <= start and nothing is drawn.
                    var start = Math.Max(startChainage, startOffset);
                    var end = Math.Min(endChainage, startOffset + lineInLen);
                    if (end > start)
                    {
                        yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, cellMidPt,
                            (end - startChainage) * hscale, cellMidPt, outlineLayer);
                        yield return DrawHelper.AddText(Doc, blk, ((end + start) / 2 - startChainage) * hscale, cellMidPt,
                            "L=" + lineInLen.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale,
                            VdConstHorJust.VdTextHorCenter, VdConstVerJust.VdTextVerBaseLine);
                    }

                    // startOffset advances by the full element length even when nothing is drawn,
                    // so later elements keep their true chainage.
                    startOffset += lineInLen;

                    // The turning direction flips every vertical offset in the cell, so left-hand
                    // curves are drawn as the mirror image of right-hand ones.
                    var pureSign = hzcv.IsLeftTurning ? -1 : 1;
                    var sign = pureSign * vscale;

                    //TransitionIn.
                    var spiralIn = hzcv.SpiralLengthIn;
                    if (spiralIn > 0)
                    {
                        start = Math.Max(startChainage, startOffset);
                        end = Math.Min(endChainage, startOffset + spiralIn);

                        // A divider is drawn at the spiral's start only when that start lies
                        // inside the window rather than being clipped.
                        if (end >= start && start == startOffset)
                        {
                            yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, y,
                                (start - startChainage) * hscale, y + cellHeight * vscale, outlineLayer);
                        }
                        if (end > start)
                        {
                            var offsetIn = -0.3;
                            var offsetOut = 0.3;
                            var line = new LineD(startOffset, offsetIn, startOffset + spiralIn, offsetOut);
                            // When a clipped spiral is clipped, its y offset is interpolated along
                            // the -0.3 to +0.3 ramp. For example, a 40 m spiral starting at 100,
                            // with the window starting at 110, gives t = 0.25 and offsetIn =
                            // -0.15.
                            if (startOffset < startChainage) offsetIn = line.Interpolate((startChainage - startOffset) / spiralIn).Y;
                            if (startOffset + spiralIn > endChainage) offsetOut = line.Interpolate((endChainage - startOffset) / spiralIn).Y;
                            yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, cellMidPt + cellHeight * offsetIn * sign,
                                (end - startChainage) * hscale, cellMidPt + cellHeight * offsetOut * sign, outlineLayer);
                            yield return DrawHelper.AddText(Doc, blk, ((end + start) / 2 - startChainage) * hscale, y + cellHeight * vscale,
                                "Ls=" + hzcv.SpiralLengthIn.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale,
                                VdConstHorJust.VdTextHorCenter, VdConstVerJust.VdTextVerBaseLine);
                        }                        
                    }
                    // No divider is drawn between the spiral and the arc here; the arc's own start
                    // divider marks that boundary.
                    startOffset += spiralIn;

                    //Arc.
                    var curveLength = hzcv.ArcLength;

                    start = Math.Max(startChainage, startOffset);
                    end = Math.Min(endChainage, startOffset + curveLength);
                    // Dividers at the arc's start and end (the latter further down) appear only
                    // when those chainages fall within the window.
                    if (end >= start && start == startOffset)
                    {
                        yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, y,
                            (start - startChainage) * hscale, y + cellHeight * vscale, outlineLayer);
                    }
                    if (end > start)
                    {
                        var vtx = new Vertexes();

                        // The x values are still chainages while the y values are already in
                        // drawing units. The ends sit 0.3 of the cell below the mid line and the
                        // apex sits 0.3 above, with the sign flipping this for left turns.
                        vtx.Add(startOffset, cellMidPt - (cellHeight * 0.3) * sign, 0, 0);
                        vtx.Add(startOffset + curveLength / 2, cellMidPt + (cellHeight * 0.3) * sign, 0, 0);
                        vtx.Add(startOffset + curveLength, cellMidPt - (cellHeight * 0.3) * sign, 0, 0);

                        //Draw the curve with polyline with SPlineFlag.
                        var poly = new vdPolyline
                        {
                            VertexList = vtx,
                            SPlineFlag = VectorDraw.Professional.Constants.VdConstSplineFlag.IsSplinePoint
                        };

                        //Intersect the polyline with the start and the end chainage.
                        //Trim or extend start point if needed.
                        var checkStart = new vdInfinityLine(new gPoint(startChainage, y), new Vector(0, 1, 0));
                        var startIntersection = new gPoints();
                        // Vertical lines at the window edges are intersected with the spline to
                        // find where the visible part of the arc starts and ends. When no
                        // intersection is found, the original end vertex is kept.
                        var trimStart = checkStart.IntersectWith(poly, VdConstInters.VdIntExtendThis, startIntersection);
                        //Trim or extend end point if needed.
                        var checkEnd = new vdInfinityLine(new gPoint(endChainage, y), new Vector(0, 1, 0));
                        var endIntersection = new gPoints();
                        var trimEnd = checkEnd.IntersectWith(poly, VdConstInters.VdIntExtendThis, endIntersection);

                        //Check whether it is required to include the mid point in the arc's vertices.
                        var addMidPoint = false;

                        var vtx2 = new Vertexes();
                        if (trimStart)
                        {
                            vtx2.Add(startIntersection[0]);
                            // If the visible part no longer contains the apex, because the start
                            // was trimmed past it or the end trimmed before it, the middle vertex
                            // is taken from the spline at the midpoint between the two new ends.
                            // Otherwise the original apex is reused.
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
                            var checkMid = new vdInfinityLine(new gPoint((vtx2[0].x + vtx2[1].x)/2, y), new Vector(0, 1, 0));
                            var midIntersection = new gPoints();
                            checkMid.IntersectWith(poly, VdConstInters.VdIntExtendThis, midIntersection);
                            if (midIntersection.Count > 0)
                                vtx2.InsertAt(1, new Vertex(midIntersection[0]));
                        }
                        else
                        {
                            vtx2.InsertAt(1, vtx[1]);
                        }

                        //Consider horizontal scale.
                        foreach (Vertex vertex in vtx2)
                        {
                            // The chainage x values are converted to drawing x only now, after all
                            // intersections have been done in chainage units.
                            vertex.x = (vertex.x - startChainage) * hscale;
                        }

                        yield return DrawHelper.AddPolyline(Doc, blk, vtx2, outlineLayer, VdConstSplineFlag.IsSplinePoint);

                        // The radius is printed with the turning sign, so left-hand curves show a
                        // negative R.
                        yield return DrawHelper.AddText(Doc, blk, (vtx2[0].x + vtx2.Last().x) / 2, y + cellHeight * vscale,
                            "R=" + (pureSign * hzcv.Radius).ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale,
                            VdConstHorJust.VdTextHorCenter, VdConstVerJust.VdTextVerBaseLine);
                        // Lc is placed one text height below R, and both are centred over the
                        // visible part of the arc.
                        yield return DrawHelper.AddText(Doc, blk, (vtx2[0].x + vtx2.Last().x) / 2, y + cellHeight * vscale- txtlayer.TextHeight * 0.001 * vscale,
                           "Lc=" + hzcv.ArcLength.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale,
                           VdConstHorJust.VdTextHorCenter, VdConstVerJust.VdTextVerBaseLine);
                    }
                    if (end >= start && end == startOffset + curveLength)
                    {
                        yield return DrawHelper.AddLine(Doc, blk, (end - startChainage) * hscale, y,
                            (end - startChainage) * hscale, y + cellHeight * vscale, outlineLayer);
                    }
                    startOffset += curveLength;

                    //TransitionOut.
                    var spiralOut = hzcv.SpiralLengthOut;
                    if (spiralOut > 0)
                    {
                        start = Math.Max(startChainage, startOffset);
                        end = Math.Min(endChainage, startOffset + spiralOut);
                        if (end > start)
                        {
                            // The exit spiral mirrors the entry spiral, ramping from +0.3 down to
                            // -0.3 so it returns to the mid line level used by straights.
                            var offsetIn = 0.3;
                            var offsetOut = -0.3;
                            var line = new LineD(startOffset, offsetIn, startOffset + spiralOut, offsetOut);
                            if (startOffset < startChainage) offsetIn = line.Interpolate((startChainage - startOffset) / spiralOut).Y;
                            if (startOffset + spiralOut > endChainage) offsetOut = line.Interpolate((endChainage - startOffset) / spiralOut).Y;
                            yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, cellMidPt + cellHeight * offsetIn * sign,
                                (end - startChainage) * hscale, cellMidPt + cellHeight * offsetOut * sign, outlineLayer);
                            yield return DrawHelper.AddText(Doc, blk, ((end + start) / 2 - startChainage) * hscale, y + cellHeight * vscale,
                                "Ls=" + hzcv.SpiralLengthOut.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale,
                                VdConstHorJust.VdTextHorCenter, VdConstVerJust.VdTextVerBaseLine);
                        }
                        // The exit spiral draws only its end divider; its start coincides with the
                        // arc's end divider.
                        if (end >= start && end == startOffset + spiralOut)
                        {
                            yield return DrawHelper.AddLine(Doc, blk, (end - startChainage) * hscale, y,
                                (end - startChainage) * hscale, y + cellHeight * vscale, outlineLayer);
                        }
                    }
                    startOffset += spiralOut;
                    // Remembered so that the next straight can subtract this curve's tangent out.
                    prevTanOut = hzcv.TangentLengthOut;
                }

                //Finish up.
                if (Road.HorzLines.Any())
                {
                    // The last straight is the final horizontal line's length less the last
                    // tangent out and, on a closed road, less the first curve's tangent in.
                    var lineOutLen = Road.HorzLines.Last().Length - prevTanOut - (isClosed? Road.HorzCurves.First().TangentLengthIn : 0);

                    var start = Math.Max(startChainage, startOffset);
                    var end = Math.Min(endChainage, startOffset + lineOutLen);
                    if (end > start)
                    {
                        yield return DrawHelper.AddLine(Doc, blk, (start - startChainage) * hscale, cellMidPt,
                            (end - startChainage) * hscale, cellMidPt, outlineLayer);
                        yield return DrawHelper.AddText(Doc, blk, ((end + start) / 2 - startChainage) * hscale, cellMidPt,
                            "L=" + lineOutLen.ToString(Settings.Decimals), labelLayer, labelTS, txtlayer.TextHeight * 0.001 * vscale,
                            VdConstHorJust.VdTextHorCenter, VdConstVerJust.VdTextVerBaseLine);
                        startOffset += end - start;
                    }
                }
            }
        }
    }
}
