/*
 * Runs an interactive loop that collects a polygon outline from an input provider one segment at a
 * time: a straight line of picked or typed length, or a segment through two further picked points.
 * Accepted segments go into _segments, whose CollectionChanged handler mirrors them into the flat
 * Points list, so adding or removing a segment appends or trims its points at the end.
 * CurrentSegment is the preview being edited, rebuilt as the mouse, the typed length or the curve
 * segment count changes. The loop ends when the outline snaps shut on its first point, when the
 * view model's close command arrives with more than two points, or when the start point request is
 * cancelled; derived classes receive the vertices through AddEntity. Execute creates Points and
 * _segments, so it must run before the segment handlers fire.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public abstract class PolygonShapeInputAction : BaseInputAction
    {
        /// <summary>
        /// Its PropertyChanged and CloseCommandRequest events are subscribed in the constructor and
        /// released in Dispose.
        /// </summary>
        protected readonly IPolygonInputVM _viewModel;
        /// <summary>
        /// Holds the start point segment and every accepted segment; replaced with a fresh
        /// collection on each Execute.
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<SegmentDefinition> _segments;

        /// <summary>
        /// Receives the finished vertices; when the outline closes by snapping, the final point,
        /// which repeats the first, is left out.
        /// </summary>
        protected abstract void AddEntity(IEnumerable<PointD> points);

        /// <summary>
        /// Preview segment from the last fixed point to the current input; it is only added to
        /// _segments once accepted.
        /// </summary>
        public SegmentDefinition CurrentSegment
        {
            get => Get<SegmentDefinition>();
            set => Set(value);
        }
        /// <summary>
        /// Set when the user switches input type; it stops the loop from resetting the type to Line
        /// and from undoing the last segment after the resulting cancel.
        /// </summary>
        protected bool _inputTypeChanged = false;
        /// <summary>
        /// Tells the loop that a cancel came from the close command, so the outline has already
        /// been passed to AddEntity.
        /// </summary>
        private bool _closeRequested = false;

        protected PolygonShapeInputAction(IUserInputProvider userInputProvider, IPolygonInputVM viewModel)
            : base(userInputProvider)
        {
            this._viewModel = viewModel;
            this._viewModel.PropertyChanged += OnVMChanged;
            this._viewModel.CloseCommandRequest += OnCloseCommandRequested;
        }

        private void OnCloseCommandRequested(object? sender, EventArgs e)
        {
            // Two points or fewer cannot form a polygon, so the close request is ignored.
            if (this.Points.Count <= 2) return;
            // The points are copied and the flag set before cancelling, so the loop in Execute
            // breaks at its close branch instead of treating the cancel as an undo.
            var points = this.Points.ToArray();
            this._closeRequested = true;
            this.InputProvider.CancelCurrentAction();
            this.AddEntity(points);
        }

        private void OnVMChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPolygonInputVM.CurrentInputType))
            {
                this._inputTypeChanged = true;
                // Cancelling the pending request makes the loop restart the current step with the
                // new input type.
                this.InputProvider.CancelCurrentAction();
            }
            else if (e.PropertyName == nameof(IPolygonInputVM.CurveSegmentCount))
            {
                // Rebuilds the preview so a curve is resampled with the new segment count.
                this.UpdateActualPosition();
            }
        }

        public override void Dispose()
        {
            this._viewModel.PropertyChanged -= OnVMChanged;
            this._viewModel.CloseCommandRequest -= OnCloseCommandRequested;
            base.Dispose();
        }

        /// <summary>
        /// Takes the type and sample count from the view model at call time, so each rebuilt
        /// segment picks up the latest settings.
        /// </summary>
        protected SegmentDefinition CreateSegment(PointD pt1, PointD? pt2 = null, PointD? pt3 = null)
        {
            return new SegmentDefinition(type: this._viewModel.CurrentInputType,
                pt1: pt1,
                pt2: pt2,
                pt3: pt3,
                this._viewModel.CurveSegmentCount);
        }

        /// <summary>
        /// Removed segments are assumed to be the last ones, so their point count is trimmed from
        /// the end of Points; for example, removing a curve sampled into 10 pieces drops the last
        /// 10 points. The preview then restarts from the new last point.
        /// </summary>
        protected void OnSegmentsChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                int c = e.OldItems.Cast<SegmentDefinition>().Sum(s => s.Points.Count());
                this.Points.RemoveRange(this.Points.Count - c, c);
                if (this.Points.Any())
                {
                    this.CurrentSegment = CreateSegment(this.Points.Last(), this.CurrentSegment.Pt2, this.CurrentSegment.Pt3);
                }
                else
                {
                    this.CurrentSegment = null;
                }
            }

            if (e.NewItems != null)
            {
                // A start segment contributes Pt1, and a later segment contributes only the points
                // after its start, so shared end points are not duplicated.
                this.Points.AddRange(e.NewItems.Cast<SegmentDefinition>().SelectMany(s => s.Points));
            }
        }

        public ObservableCollectionEx<PointD> Points
        {
            get => Get<ObservableCollectionEx<PointD>>();
            protected set => Set(value);
        }

        /// <summary>
        /// Snap distance of 15 screen pixels expressed in model units.
        /// </summary>
        private double Tolerance => InputProvider.PixelSize * 15;

        protected override void OnMyPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Once two points exist, a mouse position within the tolerance of the first point is
            // moved onto it, so the end can match the start exactly and close the outline.
            if (args.PropertyName == nameof(MousePosition) && Points.Count > 1)
            {
                double d = this.MousePosition.Distance(this.Points.First());
                if (d < Tolerance) MousePosition = this.Points.First();
            }
        }

        /// <summary>
        /// Without a typed length the preview follows the mouse: a straight segment takes the mouse
        /// as Pt2, and after the first click of a two-click segment Pt2 stays at the clicked point
        /// while Pt3 follows the mouse. With a typed length only Pt2 is set, at that distance from
        /// the last point.
        /// </summary>
        protected void UpdateActualPosition()
        {
            if (CurrentSegment == null) return;
            if (TextBox.Value == null)
            {
                this.CurrentSegment = CreateSegment(this.CurrentSegment.Pt1,
                    pt2: this.CurrentSegment.Pt3 == null ? MousePosition : this.CurrentSegment.Pt2,
                    pt3: this.CurrentSegment.Pt3 == null ? null : MousePosition);
            }
            else
            {
                // place the point at the entered length from the last point, in the direction of the mouse position

                double co2 = XMath.GetAngle(this.Points.Last(), this.MousePosition);
                LineD line = new LineD(this.Points.Last(), co2);
                this.CurrentSegment = CreateSegment(this.CurrentSegment.Pt1,
                    pt2: line.Interpolate_Abs(TextBox.Value.Value));
            }
        }

        protected OffsetTextBoxVM TextBox
        {
            get => this._viewModel.TextBox;
        }

        public override void Execute()
        {
            // Each run starts with empty state, so a previous run's points and close flag do not
            // carry over.
            this._closeRequested = false;
            this.Points = new ObservableCollectionEx<PointD>();
            this._segments = new System.Collections.ObjectModel.ObservableCollection<SegmentDefinition>();
            this._segments.CollectionChanged += OnSegmentsChanged;

            // the main input loop
            while (true)
            {
                // Every step defaults back to Line unless the user just switched type, which is
                // kept for this step.
                if (!_inputTypeChanged) this._viewModel.CurrentInputType = InputType.Line;
                _inputTypeChanged = false;
                if (!Points.Any())
                {
                    // if not started, put a new point at the start and just keep updating that
                    this._viewModel.IsInInput = false;
                    // Cancelling the start point ends the whole action.
                    var f = InputProvider.GetPoint();
                    if (!f.HasValue) break;
                    // The start segment has only Pt1, so it adds exactly the first point.
                    this._segments.Add(CreateSegment(f.Value));
                }
                else
                {
                    // get other points and join them
                    this._viewModel.IsInInput = true;

                    // determine last point in existing polygon
                    PointD pt1 = this.Points.Last();

                    // start by assuming the segment is going to end at the current mouse position
                    // and the segment to be added will be represented by that single point
                    this.CurrentSegment = CreateSegment(pt1, pt2: MousePosition);
                    bool accepted;
                    if (this._viewModel.CurrentInputType == InputType.Line)
                    {
                        // For the specified length input mode, create an offset helper and use that to add a valid value to the points.
                        var helper = new OffsetInputHelper(TextBox, this.InputProvider, this);
                        helper.PropertyChanged += (object? o, PropertyChangedEventArgs e) =>
                        {
                            if (e.PropertyName == nameof(OffsetInputHelper.Value) || e.PropertyName == nameof(OffsetInputHelper.Point))
                            {
                                this.UpdateActualPosition();
                            }
                        };
                        // The helper updates the preview through the handler above as its value or
                        // point changes, and reports whether a length or point was accepted.
                        accepted = helper.GetValue($"Length (m): ", (IUserInputProvider i) => i.GetRefPoint(this.Points.Last(), false));
                    }
                    else
                    {
                        // otherwise, get the mouse position and add a segment for that (will move as input moves), 
                        // then overwrite it by the input point, once that has been obtained.
                        using (new MouseMoveHelper(this, this.UpdateActualPosition))
                        {
                            // The first pick sets the middle point (Pt2 and Pt3 both at it); mouse
                            // moves then drag Pt3. The second pick only has to succeed, and the
                            // end comes from the preview's Pt3. Cancelling the second pick without
                            // a type change or close request restarts this segment at its first
                            // pick.
                            while (true)
                            {
                                this.CurrentSegment = CreateSegment(pt1, pt2: MousePosition);
                                var p = InputProvider.GetRefPoint(pt1);
                                accepted = p != null;
                                if (!accepted) break;

                                this.CurrentSegment = CreateSegment(pt1, pt2: p, pt3: p);
                                accepted = InputProvider.GetRefPoint(p.Value) != null;
                                if (accepted || this._inputTypeChanged || this._closeRequested) break;

                                // if not complete, loop back
                            }
                        }
                    }

                    if (accepted)
                    {
                        // Read before adding, because OnSegmentsChanged appends these points to
                        // Points.
                        var end = this.CurrentSegment.Points.Last();
                        this._segments.Add(CurrentSegment);

                        // A closed outline, e.g. square points (0,0),(10,0),(10,10),(0,10),(0,0),
                        // yields the four vertices without the repeated start.
                        if (end.Distance(this.Points.First()) < this.Tolerance)
                        {
                            this.AddEntity(this.Points.Take(this.Points.Count - 1).ToArray());
                            break;
                        }
                    }
                    else if (this._closeRequested)
                    {
                        // The close handler has already passed the points to AddEntity.
                        break;
                    }
                    else if (!this._inputTypeChanged)
                    {
                        // A plain cancel undoes the last segment; undoing the start segment
                        // empties Points, so the next pass asks for a new start point.
                        this._segments.RemoveAt(this._segments.Count - 1);
                    }
                }

                // Stops the loop once the action has been disposed.
                if (IsDisposed) break;
            }
            this._viewModel.IsInInput = false;
        }

        /// <summary>
        /// Calls the callback on each MousePosition change while it exists; the using block removes
        /// the subscription however the inner loop exits.
        /// </summary>
        protected class MouseMoveHelper : IDisposable
        {
            private readonly PolygonShapeInputAction _action;
            private readonly Action _callback;

            public MouseMoveHelper(PolygonShapeInputAction action, Action callback)
            {
                this._action = action;
                this._callback = callback;
                action.PropertyChanged += OnActionChanged;
            }

            private void OnActionChanged(object? sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(PolygonShapeInputAction.MousePosition)) _callback();
            }

            public void Dispose()
            {
                _action.PropertyChanged -= OnActionChanged;
            }
        }
    }
}
