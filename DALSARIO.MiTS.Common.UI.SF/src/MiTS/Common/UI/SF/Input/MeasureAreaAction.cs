/*
 * Lets the user pick the corners of a polygon on a VectorDraw document and hands the finished list
 * of points to the view model for an area measurement. Attaching a document creates a Points
 * collection and a set of preview lines. It also subscribes to view model, document and control
 * events and builds an input provider and a mouse location provider; detaching clears and unhooks
 * them. Each picked point adds a grey zero-length line, the newest line follows the mouse, and the
 * document's action drawing paints all visible lines. Picking stops when input is cancelled or a
 * click lands near the first point.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.VM.InputModes;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public partial class MeasureAreaAction : ObservableObject, IDocumentExtension
    {
        private readonly MeasureAreaVM _viewModel;
        private vdDocument _document;
        private vdMouseLocationProvider _mouseProvider;
        private bool _skipped;
        /// <summary>
        /// Preview lines, one per picked point; the last one taken from the set is the line that
        /// follows the cursor.
        /// </summary>
        protected ISet<vdLine> Figures { get; private set; }

        public vdDocument Document
        {
            get => _document;
            set
            {
                if (_document != null)
                {
                    System.ComponentModel.PropertyChangedEventManager.RemoveHandler(_viewModel, OnVMChanged, string.Empty);
                    // Points and Figures are always cleared together so that no preview line
                    // outlives its point.
                    Points.Clear();
                    Points.CollectionChanged -= Points_CollectionChanged;
                    Figures.Clear();
                    InputProvider = null;
                    _document.OnAfterModifyObject -= OnAfterModify;
                    _document.OnActionDraw -= OnDrawAfter;
                    if (_document.ActionControl is VectorDrawBaseControl c)
                    {
                        c.vdKeyDown -= OnKeyDown;
                        c.LostFocus -= OnLostFocus;
                        _mouseProvider = null;
                        c.vdMouseMove -= Control_vdMouseMove;
                    }
                }

                _document = value;
                if (_document != null)
                {
                    System.ComponentModel.PropertyChangedEventManager.AddHandler(_viewModel, OnVMChanged, string.Empty);
                    Points = new ObservableCollectionEx<PointD>();
                    Figures = new HashSet<vdLine>();

                    Points.CollectionChanged += Points_CollectionChanged;
                    InputProvider = new vdInputProvider(_document);
                    _document.OnAfterModifyObject += OnAfterModify;
                    _document.OnActionDraw += OnDrawAfter;
                    if (_document.ActionControl is VectorDrawBaseControl d)
                    {
                        d.vdKeyDown += OnKeyDown;
                        d.LostFocus += OnLostFocus;
                        _mouseProvider = new vdMouseLocationProvider(d, _document);
                        d.vdMouseMove += Control_vdMouseMove;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a change of the document's ViewSize to the OnZoomChanged hook, which does
        /// nothing here and is left for subclasses.
        /// </summary>
        protected virtual void OnAfterModify(object sender, string propertyname)
        {
            if (propertyname == nameof(vdDocument.ViewSize))
            {
                OnZoomChanged();
            }
        }

        protected virtual void OnZoomChanged()
        {
        }

        private void OnDrawAfter(object sender, object action, bool isHideMode, ref bool cancel)
        {
            // The action is cast to BaseAction; its render target draws only the lines whose
            // visibility is Visible.
            ActionWrapperRender wrap = ((BaseAction)action).Render;
            foreach (vdLine figure in Figures.Where(f => f.visibility == vdFigure.VisibilityEnum.Visible))
            {
                figure.Draw(wrap);
            }
        }

        public ObservableCollectionEx<PointD> Points { get => Get<ObservableCollectionEx<PointD>>(); private set => Set(value); }
        private vdInputProvider InputProvider { get; set; }
        /// <summary>
        /// Fifteen times the input provider's pixel size; a click within this distance of the first
        /// point closes the polygon.
        /// </summary>
        private double Tolerance { get => InputProvider.PixelSize * 15; }
        public PointD MousePosition { get => Get<PointD>(); set => Set(value); }

        public MeasureAreaAction(MeasureAreaVM viewModel)
        {
            _viewModel = viewModel;
        }

        private void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // One preview line is dropped from Figures for each removed point, then the remaining
            // last line is pointed at the mouse again.
            if (e.OldItems != null)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    vdLine figure = Figures.Last();
                    Figures.Remove(figure);
                }
                UpdateCurrentLine();
            }
            if (e.NewItems != null)
            {
                // Single throws unless exactly one point was added, so points must be added one at
                // a time.
                PointD p = e.NewItems.Cast<PointD>().Single();
                gPoint g = new gPoint(p.X, p.Y);
                vdLine newLine = Create<vdLine>();
                // The new line starts with equal start and end points; UpdateCurrentLine later
                // moves its end to the cursor.
                newLine.StartPoint = newLine.EndPoint = g;
                newLine.PenColor.FromRGB(100,100,100);
                Figures.Add(newLine);
            }
            Document.RequestRedraw(false);
        }

        private void UpdateCurrentLine()
        {
            // Before the first pick there is no line to stretch, so mouse moves only update
            // MousePosition.
            if (Figures.Any())
            {
                PointD current = MousePosition;
                vdLine line = Figures.Last();
                line.EndPoint = new gPoint(current.X, current.Y);
                line.Update();
            }
        }

        private void OnVMChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MeasureAreaVM.IsActive))
            {
                if (_viewModel.IsActive)
                {
                    Points.Clear();
                    Figures.Clear();

                    PointD? p = InputProvider?.GetPoint();
                    if (p == null)
                    {
                        _viewModel.IsActive = false;
                        return;
                    }
                    Points.Add(p.Value);
                    PointD? next;
                    // Each further point is asked for relative to the last one. A point farther
                    // than Tolerance from the first is added, while a cancelled pick or one within
                    // Tolerance ends the loop without being added. Example: a pixel size of 0.01
                    // gives a Tolerance of 0.15, so a click 0.1 from the first point closes the
                    // shape.
                    do
                    {
                        next = InputProvider?.GetRefPoint(Points.Last(), true);
                        if (next != null && next.Value.Distance(Points.First()) > Tolerance)
                            Points.Add(next.Value);
                    }
                    while (next != null && next.Value.Distance(Points.First()) > Tolerance);
                    // The measurement is skipped if Points is empty at this point; OnKeyDown is
                    // one place that clears it.
                    if (Points.Count != 0)
                    {
                        _viewModel.DoMeasure(Points.ToArray());
                    }
                    Points.Clear();
                    Figures.Clear();
                }
                else
                {
                    InputProvider?.CancelCurrentAction();
                }
            }
        }

        private void Control_vdMouseMove(MouseEventArgs e, ref bool cancel)
        {
            // Only a known mouse location updates MousePosition and stretches the newest preview
            // line.
            if (_mouseProvider?.Position is PointD p)
            {
                MousePosition = p;
                UpdateCurrentLine();
            }
        }

        public void OnKeyDown(KeyEventArgs args, ref bool cancel)
        {
            if (args.KeyCode == Keys.Escape)
            {
                Points.Clear();
                Figures.Clear();

                _viewModel.IsActive = false;
                cancel = true;
            }
        }

        public void OnLostFocus(object sender, EventArgs e)
        {
            // The first focus loss after attaching only sets the flag; every later one turns
            // IsActive off, because nothing in this class sets the flag back to false.
            if (_skipped)
                _viewModel.IsActive = false;
            _skipped = true;
        }

        public void Detach()
        {
            Document = null;
        }
    }
}
