/*
 * Abstract base for renderers that turn network edges into VectorDraw figures: filled arrows, plus
 * property labels placed along the edge and at its ends. While a document is attached, it watches
 * the layer's text and line settings, the display settings and each drawing property's visibility,
 * and any such change triggers a full regen. A Mesh change on a single edge geometry is instead
 * queued in UpdateHelper, whose callback UpdatePipes passes the geometries to Update. Subclasses
 * supply the edge lookup, the per-edge colour, which properties are start, end or skipped labels,
 * and CreateFigures, which can build on GenerateArrows and CreatePipeLabels.
 */
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;
using DALSARIO.Networks.Helper;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.Networks.Renderers
{
  public abstract class EdgeRenderer<E, N, TE, EG, VM> : EntityRenderer<EG, TE, VM>
      where E : IEdge<N>
      where N : INode
      where TE : IEdgeRenderEntities
      where EG : EdgeGeometry
      where VM : EntityRendererVM<EG>, IEdgeRendererVM
  {
    readonly NetworkMonitor<E, N> _networkEdgeMonitor;
    readonly NodeMonitor<N> _nodeMonitor;

    /// <summary>
    /// Lets a subclass skip a visible property in the main label block of CreatePipeLabels; the
    /// start and end label loops do not consult it.
    /// </summary>
    protected abstract bool DontExecute(IDrawingProperty<E> property);

    /// <summary>
    /// Selects the properties that CreatePipeLabels draws as separate labels at the start or end of
    /// the edge instead of with the main block.
    /// </summary>
    protected abstract bool IsStartIL(IDrawingProperty property);
    protected abstract bool IsEndIL(IDrawingProperty property);
    protected abstract ICustomColor GetCustomColor(E pipe);
    protected abstract E GetEntity(EG edgeGeometry);
    protected abstract override TE CreateFigures(EG item);

    protected UpdateHelper<EG, E, N> UpdateHelper { get; }

    protected EdgeRenderer(VM viewModel, NetworkMonitor<E, N> edgeMonitor, NodeMonitor<N> nodeMonitor) :
        base(viewModel)
    {
      _networkEdgeMonitor = edgeMonitor;
      // UpdatePipes is handed to UpdateHelper as the callback for queued geometries, so queued
      // edges come back through Update.
      UpdateHelper = new UpdateHelper<EG, E, N>(_networkEdgeMonitor, UpdatePipes);
      _networkEdgeMonitor.NetworkChanged += OnNetworkEdgeChanged;

      _nodeMonitor = nodeMonitor;
      _nodeMonitor.NetworkChanged += OnNetworkEdgeChanged;
    }

    void OnNetworkEdgeChanged(object sender, System.EventArgs e)
    {
    }

    public override vdDocument Document
    {
      get => base.Document;
      // Handlers are removed from the old document's view model before the swap and added after
      // it, so switching documents never leaves a second subscription that would regen twice.
      set
      {
        if (Document != null)
        {
          DetachedHandlers();
        }

        base.Document = value;

        if (Document != null)
        {
          AttachedHandlers();
        }
      }
    }

    /// <summary>
    /// The empty property name subscribes to every change on the text properties, while line
    /// properties fire only for ArrowSize, display settings only for EdgeDisplay and each drawing
    /// property only for Visible. Only properties present in the list at attach time get a handler.
    /// </summary>
    protected virtual void AttachedHandlers()
    {
      PropertyChangedEventManager.AddHandler(ViewModel.Layer.TextProperties, OnPropertyChanged, string.Empty);
      PropertyChangedEventManager.AddHandler(ViewModel.Layer.LineProperties, OnPropertyChanged, "ArrowSize");
      PropertyChangedEventManager.AddHandler(ViewModel.DisplaySettings, OnPropertyChanged, "EdgeDisplay");
      foreach (var item in ViewModel.Properties)
      {
        PropertyChangedEventManager.AddHandler(item, OnPropertyChanged, nameof(IDrawingProperty.Visible));
      }
    }

    /// <summary>
    /// Must mirror AttachedHandlers one for one; an override that adds handlers there has to remove
    /// the same ones here.
    /// </summary>
    protected virtual void DetachedHandlers()
    {
      PropertyChangedEventManager.RemoveHandler(ViewModel.Layer.TextProperties, OnPropertyChanged, string.Empty);
      PropertyChangedEventManager.RemoveHandler(ViewModel.Layer.LineProperties, OnPropertyChanged, "ArrowSize");
      PropertyChangedEventManager.RemoveHandler(ViewModel.DisplaySettings, OnPropertyChanged, "EdgeDisplay");
      foreach (var item in ViewModel.Properties)
      {
        PropertyChangedEventManager.RemoveHandler(item, OnPropertyChanged, nameof(IDrawingProperty.Visible));
      }
    }

    /// <summary>
    /// The pen colour is set from the entity's custom RGB only when the type is not coloured by
    /// layer and the view model allows custom colours; otherwise the figure keeps the colour Create
    /// gives it.
    /// </summary>
    protected T CreateEntity<T>(ILayer layer, ICustomColor type)
        where T : vdFigure, new()
    {
      var f = Create<T>(layer);
      if (!type.ColorByLayer && ViewModel.AllowCustomColor)
      {
        f.PenColor.FromRGB(type.CustomColor.R, type.CustomColor.G, type.CustomColor.B);
      }

      return f;
    }

    void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      InvokeRegen();
    }

    protected virtual void UpdatePipes(IEnumerable<EG> toUpdate)
    {
      BeginInvokeIfRequired(() =>
      {
        Update(toUpdate);
      });
    }

    /// <summary>
    /// Only Mesh changes matter; the geometry is queued in UpdateHelper rather than redrawn here.
    /// </summary>
    protected override void OnEntityChanged(object sender, PropertyChangedEventArgs e)
    {
      var drain = (EG)sender;
      if (e.PropertyName == nameof(EdgeGeometry.Mesh))
      {
        BeginInvokeIfRequired(() =>
        {
          UpdateHelper.QueueUpdate(drain);
        });
      }
    }

    protected List<vdFigure> GenerateArrows(E entity, EdgeHelper helper, bool isReverse)
    {
      var arrows = new List<vdFigure>();
      // One closed, solid-filled polyline is made for each vertex list the helper returns, all
      // coloured like the edge.
      foreach (var v in helper.GenerateArrowVertices(0.5, isReverse))
      {
        var arrow = CreateEntity<vdPolyline>(ViewModel.Layer, GetCustomColor(entity));
        arrow.VertexList = v;
        arrow.Flag = VdConstPlineFlag.PlFlagCLOSE;
        arrow.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
        arrows.Add(arrow);
      }
      return arrows;
    }

    protected virtual void EdgeTextAppend(List<vdText> txt, E edge)
    {
    }

    protected void CreatePipeLabels(List<vdText> texts, E edgeEntity, EdgeHelper helper)
    {
      // Every visible property must be an IDrawingProperty<E>, since Cast throws on any other. A
      // null label shows just the value, otherwise for example label "DN" and value "200" give "DN
      // = 200".
      foreach (var property in ViewModel.Properties.Where((p) => p.Visible).Cast<IDrawingProperty<E>>())
      {
        if (DontExecute(property))
        {
          continue;
        }

        var txt = CreateEntity<vdText>(ViewModel.Layer, GetCustomColor(edgeEntity));
        txt.TextString = property.Label == null ? property.Getter(edgeEntity) : property.Label + " = " + property.Getter(edgeEntity);

        texts.Add(txt);
      }

      EdgeTextAppend(texts, edgeEntity);

      // Positioning runs after the subclass hook, so appended texts are laid out too, but before
      // the start and end labels are added, so those keep their own placement.
      helper.PositionProperties(texts);

      foreach (var property in ViewModel.Properties.Where(IsStartIL).OfType<IDrawingProperty<E>>().Where((pp) => pp.Visible))
      {
        var txt = CreateEntity<vdText>(ViewModel.Layer, GetCustomColor(edgeEntity));
        txt.TextString = property.Label + " = " + property.Getter(edgeEntity);

        helper.PositionPropertiesAtStart(txt);
        // Right justification lets the start label end at its anchor, while end labels below grow
        // away from it to the left-justified side.
        txt.HorJustify = VdConstHorJust.VdTextHorRight;
        texts.Add(txt);
      }
      foreach (var property in ViewModel.Properties.Where(IsEndIL).OfType<IDrawingProperty<E>>().Where((pp) => pp.Visible))
      {
        var txt = CreateEntity<vdText>(ViewModel.Layer, GetCustomColor(edgeEntity));
        txt.TextString = property.Label + " = " + property.Getter(edgeEntity);

        helper.PositionPropertiesAtEnd(txt);

        txt.HorJustify = VdConstHorJust.VdTextHorLeft;
        texts.Add(txt);
      }
    }
  }
}
