/*
 * Draws the on-screen feedback for an ExtendEdgeAction. When the document is attached with no node
 * chosen yet, red circles mark both end nodes of the edge. Once Action.Node is set, the circles
 * are cleared and a dimension is drawn from the opposite end node to the current ActualPosition,
 * then moved on every later position change. Zoom changes rescale circle radii and dimension text
 * from the pixel size so they keep a fixed screen size.
 */
using System.Collections.Generic;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using DALSARIO.VectorDrawUtilities.Convertor;
using System.ComponentModel;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Networks.InputTools;
using DALSARIO.Networks.Data;
using System;
using System.Drawing;
using VectorDraw.Geometry;
using DALSARIO.Geometry;

namespace DALSARIO.Networks.Renderers
{
  public class ExtendEdgeActionRenderer<E, N> : ActionRendererBase<ExtendEdgeAction<E, N>>
      where E : class, IEdge<N> where N : class, INode
  {
    /// <summary>
    /// End-node markers; set to null once a node is chosen.
    /// </summary>
    List<vdCircle> _circles;
    /// <summary>
    /// Stays null until a node is chosen.
    /// </summary>
    vdDimension _dim;

    public override VectorDraw.Professional.vdObjects.vdDocument Document
    {
      get => base.Document;
      set
      {
        base.Document = value;
        // Circles are only made when no node is chosen at attach time; each radius is twelve
        // pixels at the current zoom.
        if (value != null && Action.Node == null)
        {         
          var fromCircle = Create<vdCircle>();
          fromCircle.Center = Action.Drain.From.Position.ToGPoint();
          fromCircle.Radius = (Document.ActionLayout.PixelSize * 12);
          fromCircle.PenColor = new vdColor(Color.Red);
          Figures.Add(fromCircle);
          _circles.Add(fromCircle);

          var toCircle = Create<vdCircle>();
          toCircle.Center = Action.Drain.To.Position.ToGPoint();
          toCircle.Radius = (Document.ActionLayout.PixelSize * 12);
          toCircle.PenColor = new vdColor(Color.Red);
          Figures.Add(toCircle);
          _circles.Add(toCircle);
        }
      }
    }

    public ExtendEdgeActionRenderer(ExtendEdgeAction<E, N> inputAction) :
        base(inputAction)
    {
      _circles = new List<vdCircle>();
    }

    protected override void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(Action.Node))
      {
        // Clearing the list stops OnZoomChanged from resizing circles that are no longer drawn.
        _circles = null;
        Figures.Clear();
        PointD endPoint = Action.Drain.To.Position;
        // The dimension starts at the end not being extended: choosing To measures from From, and
        // any other node measures from To.
        if (Action.Drain.To == Action.Node)
        {
          endPoint = Action.Drain.From.Position;
        }

        _dim = CreateDimension();
        _dim.DefPoint1 = endPoint.ToGPoint();
        _dim.ExtLineColor = new vdColor(VdConstColorTheme.VdThColorGray10);
        _dim.DimLineColor = new vdColor(VdConstColorTheme.VdThColorGray10);
        _dim.TextColor = new vdColor(VdConstColorTheme.VdThColorGray10);
        _dim.PenColor = new vdColor(Color.Red);
        _dim.TextHeight = Document.ActionLayout.PixelSize * 15;

        SetEndPoint();

        Figures.Add(_dim);
      }
      else if (e.PropertyName == nameof(Action.ActualPosition) && _dim != null)
      {
        SetEndPoint();
      }
    }

    void SetEndPoint()
    {
      PointD p1 = Action.ActualPosition;
      _dim.DefPoint2 = new gPoint(p1.X, p1.Y);
      // Line and text sit at the midpoint, so DefPoint1 (0,0) and a cursor at (10,4) place both at
      // (5,2).
      _dim.LinePosition = new gPoint((_dim.DefPoint1.x + p1.X) / 2, (_dim.DefPoint1.y + p1.Y) / 2);
      _dim.TextPosition = new gPoint((_dim.DefPoint1.x + p1.X) / 2, (_dim.DefPoint1.y + p1.Y) / 2);

      _dim.Update();
    }

    protected override void OnZoomChanged()
    {
      if (_circles != null)
      {
        foreach (var r in _circles)
        {
          r.Radius = (Document.ActionLayout.PixelSize * 12);
          r.Update();
        }
      }

      if (_dim != null)
      {
        _dim.TextHeight = Document.ActionLayout.PixelSize * 15;
        _dim.Update();
      }      
    }
  }
}
