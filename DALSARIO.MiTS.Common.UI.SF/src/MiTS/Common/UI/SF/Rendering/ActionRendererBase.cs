/*
 * Base for renderers that draw temporary overlay figures on a VectorDraw document while an input
 * action runs. Assigning Document subscribes to its modify and action-draw events, and each action
 * draw pass paints the visible members of Figures on top of the action's render. A ViewSize change
 * is reported through OnZoomChanged, so subclasses can rescale sizes held in drawing units. The
 * generic subclass binds one input action, forwards its MousePosition changes and can show a
 * balloon tooltip at the mouse. Detach undoes the subscriptions and clears the overlay.
 */
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using ActionWrapperRender = VectorDraw.Actions.ActionWrapperRender;
using DocumentExtension = DALSARIO.MiTS.Common.UI.SF.Rendering.DocumentExtension;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering;

public abstract partial class ActionRendererBase : IDocumentExtension
{
    private vdDocument _document;

    public ActionRendererBase()
    {
        Figures = new HashSet<vdFigure>();
    }


    public virtual vdDocument Document
    {
        get => _document;
        set
        {
            // Handlers are removed from the old document before they are added to the new one.
            // This way the renderer never listens to two documents, and assigning the same
            // document again does not subscribe twice.
            if (_document != null)
            {
                _document.OnAfterModifyObject -= OnAfterModify;
                _document.OnActionDraw -= OnDrawAfter;
            }
            _document = value;
            if (_document != null)
            {
                _document.OnAfterModifyObject += OnAfterModify;
                _document.OnActionDraw += OnDrawAfter;
            }
        }
    }

    protected vdDimension CreateDimension()
    {
        // Values are scaled by 0.001, shown with three decimals and given the suffix m, so a
        // measured length of 2500 reads as 2.500m.
        var dim = this.Create<vdDimension>();
        dim.DecimalPrecision = 3;
        dim.LinearScaleFactor = 0.001;
        dim.PostString = "m";
        return dim;
    }

    protected ISet<vdFigure> Figures { get; }

    private void OnAfterModify(object sender, string propertyname)
    {
        // A ViewSize change means the zoom changed, so sizes based on pixels have to be
        // recomputed.
        if (propertyname == "ViewSize")
        {
            OnZoomChanged();
        }
    }

    protected virtual void OnDrawAfter(object sender, object action, bool isHideMode, ref bool cancel)
    {
        var act = ((VectorDraw.Actions.BaseAction)action).Render;

        // Hidden figures stay in the set but are skipped.
        foreach (var fig in Figures.Where(f => f.visibility == vdFigure.VisibilityEnum.Visible))
        {
            fig.Draw(act);
        }
    }

    protected virtual void OnZoomChanged()
    {
    }

    public virtual void Detach()
    {
        Figures.Clear();
        // Setting null also removes the document event handlers.
        Document = null;
    }
}

public abstract class ActionRendererBase<T> : ActionRendererBase where T : BaseInputAction
{
    private readonly System.Windows.Forms.ToolTip _toolTip;

    protected ActionRendererBase(T action)
    {
        Action = action;
        Action.PropertyChanged += OnActionPropertyChanged;
        // Zero delays make the tooltip appear as soon as Show is called, and ShowAlways lets it
        // appear even when the form is not active.
        _toolTip = new System.Windows.Forms.ToolTip()
        {
            InitialDelay = 0,
            ReshowDelay = 0,
            ShowAlways = true,
            IsBalloon = true
        };
    }

    protected virtual void OnMousePositionChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    protected virtual void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BaseInputAction.MousePosition))
        {
            OnMousePositionChanged(sender, e);
        }
    }

    protected T Action { get; }

    protected void ShowToolTip(string message)
    {
        // Needs Document to be set. The world mouse position is converted to control pixels, and
        // the fractions are truncated to whole pixels.
        var pixelPosition = Document.World2PixelMatrix.Transform(Action.MousePosition.ToGPoint());
        _toolTip.Show(message, Document.ActionControl, (int)pixelPosition.x, (int)pixelPosition.y);
    }

    public override void Detach()
    {
        // Unsubscribes from the action and disposes the tooltip before the base clears the figures
        // and drops the document.
        Action.PropertyChanged -= OnActionPropertyChanged;
        _toolTip.Dispose();
        base.Detach();
    }
}
