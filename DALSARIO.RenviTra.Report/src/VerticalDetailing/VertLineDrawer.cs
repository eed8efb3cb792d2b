/*
 * Draws a road's vertical grade lines between two chainages as one connected polyline, with a
 * G=grade% label at the middle of each visible piece. Lines are visited in chainage order, lowered
 * by Datum and clipped to the chainage window, and the clipped endpoints are collected for the
 * final polyline. A line whose first point lies past its second, or that has two equal points, is
 * split at the road length into a piece at the road start and a piece at the road end. Chainage
 * maps to x relative to the start chainage, and level maps to y above _y, each through its scale
 * setting.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing;

public class VertLineDrawer : RendererBase
{
    private readonly double _y;
    private readonly double _startChainage;
    private readonly double _endChainage;

    public VertLineDrawer(double y, double start, double end)
    {
        _y = y;
        _startChainage = start;
        _endChainage = end;
    }

    public override IEnumerable<vdFigure> Draw()
    {
        var vipTxtLyr = GetLayer(TextLayerEnum.Label);
        var vipTxtSty = GetTextStyle(TextLayerEnum.Label);
        var vdlVPT = GetLayer(LineLayerEnum.LineInput);
        var height = Layers.GetTextLayer(TextLayerEnum.Label).TextHeight;

        var points = new List<PointD>();

        foreach (var line in Road.VertLines.OrderBy(ln => ln.FirstPoint.Chainage))
        {
            var pt1 = line.FirstPoint.ToPointD() - new PointD(0, Datum);
            var pt2 = line.SecondPoint.ToPointD() - new PointD(0, Datum);

            if (pt1.X > pt2.X || pt1 == pt2)
            {
                // Interpolates the level at Road.Length by treating pt2 as lying Road.Length
                // further on. With Road.Length 1000, pt1 (900,10) and pt2 (100,30): y = 10 +
                // 100*20/200 = 20.
                var y = pt1.Y + (Road.Length - pt1.X) * (pt2.Y - pt1.Y) / (pt2.X + Road.Length - pt1.X);
                var end1 = new PointD(0, y);
                var start2 = pt1;
                var linePoints1 = LineHelper.ClippedPolyline(new List<PointD>{end1, pt2}, _startChainage, _endChainage, Road);
                if (linePoints1.Any())
                {
                    pt1 = linePoints1[0];
                    pt2 = linePoints1[1];

                    if (!points.Any())
                        points.Add(pt2);

                    // The start-of-road piece belongs before every point gathered so far, so pt1
                    // goes to the front; pt2 is added only when the list was empty.
                    points.Insert(0, pt1);

                    var midpt = (pt1 + pt2) / 2;
                    using var blk = new vdBlock();

                    yield return CreateText(vipTxtLyr, vipTxtSty, height, line, midpt, blk);
                }

                // The remaining piece, from the original first point to the road end, is then
                // handled by the common path below.
                pt1 = start2;
                pt2 = new PointD(Road.Length, y);
            }

            var linePoints = LineHelper.ClippedPolyline(new List<PointD>{pt1, pt2}, _startChainage, _endChainage, Road);
            if (linePoints.Any())
            {
                pt1 = linePoints[0];
                pt2 = linePoints[1];

                // Consecutive lines share endpoints, so after the first piece only each piece's
                // end point is added.
                if (!points.Any())
                    points.Add(pt1);
                points.Add(pt2);

                var midpt = (pt1 + pt2) / 2;
                using var blk = new vdBlock();

                yield return CreateText(vipTxtLyr, vipTxtSty, height, line, midpt, blk);
            }
        }

        using var blk3 = new vdBlock();
        // For a point at chainage start+10, x is 10 times HorizontalScale, and y is _y plus the
        // level times VerticalScale.
        var scaledPoints = points.Select(p => new PointD((p.X - _startChainage) * Settings.HorizontalScale, _y + p.Y * Settings.VerticalScale));
        yield return DrawHelper.AddPolyline(Doc, blk3, scaledPoints, vdlVPT);
    }

    private vdText CreateText(vdLayer vipTxtLyr, vdTextstyle vipTxtSty, double height, IVertLine line, PointD midpt, vdBlock blk)
    {
        return DrawHelper.AddText(Doc, blk, (midpt.X - _startChainage) * Settings.HorizontalScale, _y + midpt.Y * Settings.VerticalScale, $"G={line.Grade.ToString(Settings.Decimals)}%", vipTxtLyr, vipTxtSty, height * 0.001 * Settings.VerticalScale, (VdConstHorJust)6, VdConstVerJust.VdTextVerBottom);
    }
}
