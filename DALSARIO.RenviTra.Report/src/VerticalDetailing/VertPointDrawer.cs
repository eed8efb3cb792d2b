/*
 * Draws a marker circle and a label for each of the road's vertical points whose chainage falls
 * inside the drawing window, optionally with a solid fill. Draw lowers each point by Datum,
 * filters it by chainage, and passes it to DrawSinglePoint together with CreateCircle and
 * CreateText. Those two factories turn road coordinates into drawing coordinates relative to the
 * start chainage and _y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.RenviTra.Report.VerticalDetailing;

public class VertPointDrawer : RendererBase
{
    private readonly double _y;
    private readonly double _startChainage;
    private readonly double _endChainage;

    /// <summary>
    /// When true, each circle gets a solid fill.
    /// </summary>
    private readonly bool _hatch;

    public VertPointDrawer(double y, double start, double end, bool hatch)
    {
        _y = y;
        _startChainage = start;
        _endChainage = end;
        _hatch = hatch;
    }

    public override IEnumerable<vdFigure> Draw()
    {
        var vipTxtLyr = GetLayer(TextLayerEnum.Label);
        var vipTxtSty = GetTextStyle(TextLayerEnum.Label);
        var vdlVPT = GetLayer(LineLayerEnum.LineInput);
        var height = Layers.GetTextLayer(TextLayerEnum.Label).TextHeight;

        var pts = Road.VertPoints.ToList();

        for (int i = 0; i < pts.Count; i++)
        {
            var pt = pts[i].ToPointD() - new PointD(0, Datum);

            // The 0.001 tolerance keeps a point just past the end chainage, for example one at
            // 500.0005 when the end is 500.
            if (pt.X < _startChainage || pt.X > _endChainage + 0.001)
                continue;

            foreach (var entity in DrawSinglePoint(pt, pts[i].Mark, _hatch, CreateCircle, CreateText))
                yield return entity;
        }
    }

    private vdCircle CreateCircle(double x, double y)
    {
        var vdlVPT = GetLayer(LineLayerEnum.LineInput);
            
        using var innerBlock = new vdBlock();
        return DrawHelper.AddCircle(Doc, innerBlock,
                Settings.HorizontalScale,
                (x - _startChainage) * Settings.HorizontalScale,
                _y + y * Settings.VerticalScale,
                vdlVPT
            );
    }

    /// <summary>
    /// The text is created empty; DrawSinglePoint fills in the mark and sets the justification
    /// afterwards.
    /// </summary>
    private vdText CreateText(double x, double y)
    {
        var vipTxtLyr = GetLayer(TextLayerEnum.Label);
        var vipTxtSty = GetTextStyle(TextLayerEnum.Label);
        var height = Layers.GetTextLayer(TextLayerEnum.Label).TextHeight;

        using var innerBlock = new vdBlock();
        return DrawHelper.AddText(Doc,
            innerBlock,
            (x - _startChainage) * Settings.HorizontalScale,
            _y + y * Settings.VerticalScale,
            "",
            vipTxtLyr, vipTxtSty,
            height * 0.001 * Settings.VerticalScale,
            VdConstHorJust.VdTextHorLeft

            , VdConstVerJust.VdTextVerTop
        );
    }

    /// <summary>
    /// Public and static, so any caller can supply its own circle and text factories, which receive
    /// road coordinates and do the scaling. Lazy: the factories run only as the result is
    /// enumerated, the circle first.
    /// </summary>
    public static IEnumerable<vdFigure> DrawSinglePoint(PointD location, string mark, bool doHatch, Func<double, double, vdCircle> circleFunc, Func<double, double, vdText> textFunc)
    {
        var circle = circleFunc(location.X, location.Y);
        if (doHatch)
        {
            circle.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
        }

        yield return circle;

        // The label anchor is offset by 1 in both directions before the factory scales it. With
        // top-left justification, the text hangs down and to the right from a point above and
        // right of the circle centre.
        var text = textFunc(location.X + 1, location.Y + 1);
        text.TextString = mark;
        text.HorJustify = VdConstHorJust.VdTextHorLeft;
        text.VerJustify = VdConstVerJust.VdTextVerTop;

        yield return text;
    }
}
