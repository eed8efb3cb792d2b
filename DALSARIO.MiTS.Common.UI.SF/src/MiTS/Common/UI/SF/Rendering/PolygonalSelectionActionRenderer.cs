/*
 * Previews a polygonal selection. Every point added to the action becomes a grey dimension, the
 * last one stretching from its point to the mouse, and a filled polygon covers all points plus the
 * mouse position. The dimension list mirrors Action.Points by position, so additions append and
 * removals take from the end. Each collection change asks the document to redraw, while mouse
 * moves only update the last dimension and show a hint tooltip.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities.Convertor;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Render;
using ActionWrapperRender = VectorDraw.Actions.ActionWrapperRender;
using DocumentExtension = DALSARIO.MiTS.Common.UI.SF.Rendering.DocumentExtension;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering;

public class PolygonalSelectionActionRenderer : ActionRendererBase<PolygonalSelectAction>
{
    private readonly List<vdDimension> _entities = new();

    public PolygonalSelectionActionRenderer(PolygonalSelectAction action) : base(action)
    {
        Action.Points.CollectionChanged += OnPointChanged;
    }

    public override void Detach()
    {
        Action.Points.CollectionChanged -= OnPointChanged;
        base.Detach();
    }

    private void UpdateCurrentLine(PointD currPosition)
    {
        // Before the first point there is no dimension to stretch, and no tooltip is shown.
        if (!_entities.Any()) return;

        var line = _entities.Last();
        line.DefPoint2 = currPosition.ToGPoint();
        line.LinePosition = line.TextPosition = (line.DefPoint1 + line.DefPoint2) / 2;
        line.Update();

        ShowToolTip("Right click or click on the first point to complete the selection");
    }

    protected override void OnMousePositionChanged(object sender, PropertyChangedEventArgs e)
    {
        UpdateCurrentLine(Action.MousePosition);
    }

    protected override void OnDrawAfter(object sender, object action, bool isHideMode, ref bool cancel)
    {
        base.OnDrawAfter(sender, action, isHideMode, ref cancel);

        // The base call draws the dimensions first, so the fill is painted over them. The pen
        // style is popped afterwards so it does not carry over to later drawing.
        var act = (VectorDraw.Actions.ActionWrapperRender)((BaseAction)action).Render;

        var style = new vdGdiPenStyle(Color.AliceBlue, 50);
        act.PushPenstyle(style);

        act.DrawSolidPolygon(this, new gPoints(_entities.Select(ent => ent.DefPoint1).Concat(Action.MousePosition.ToGPoint().Yield()).ToArray()));
        act.PopPenstyle();
    }

    private void OnPointChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            // One dimension is dropped from the end for each removed point, whichever positions
            // were removed.
            for (var index = 0; index < e.OldItems.Count; index++)
            {
                var dim = _entities.Last();
                Figures.Remove(dim);
                _entities.Remove(dim);
            }
            UpdateCurrentLine(Action.MousePosition);
        }

        if (e.NewItems != null)
        {
            // Single requires each add notification to carry exactly one point.
            var pl = e.NewItems.Cast<PointD>().Single();
            // Points arrive in model coordinates and are converted to drawing coordinates before
            // the dimension is placed.
            var pp = Action.ViewModel.Scale.Model2Drawing(pl).ToGPoint();

            var dim = CreateDimension();
            // All four positions start at the new point, which gives a zero-length dimension until
            // the mouse moves.
            dim.TextPosition = dim.LinePosition = dim.DefPoint2 = dim.DefPoint1 = pp;
            dim.TextHeight  = Document.Model.PixelSize*15;
            dim.PenColor.FromRGB(100, 100, 100);
            dim.Update();

            Figures.Add(dim);
            _entities.Add(dim);
        }

        DocumentExtension.RequestRedraw(Document, false);
    }
}
