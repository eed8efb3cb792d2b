/*
 * Mouse-driven edge editing for a network. EdgeInputTool starts an EdgeInputAction when empty
 * space is clicked, and on the view model's offset, extend, map-node and break requests it starts
 * the matching action on the selected edge. EdgeInputAction draws edges point by point, taking
 * each end from the mouse or from a typed distance toward the mouse. BreakEdgeAction puts a new
 * node on an edge, either at a typed distance along it or at the point GetNearestPointTo gives for
 * the mouse.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.InputTools
{
    /// <summary>
    /// ActualPosition is recomputed on mouse moves only while no length is typed, and on every
    /// typed-value change, so a typed length pins the point while the mouse moves.
    /// </summary>
    public class BreakEdgeAction<E, N> : BaseInputAction
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly NodeInputVM<N, E> _viewModel;

        public E Drain { get; }

        public BreakEdgeAction(NodeInputVM<N, E> project, E drain, IUserInputProvider inputProvider)
            : base(inputProvider)
        {
            _viewModel = project;
            Drain = drain;
        }

        public PointD ActualPosition
        {
            get => Get<PointD>();
            private set => Set(value);
        }

        private void UpdateActualPosition()
        {
            // The text box is moved only here, so once a length is typed it stops following the
            // mouse until the value changes again.
            _viewModel.TextBox.Position = MousePosition;

            var lines = Drain.Points
                .Pairwise((p1, p2) => new LineD(p1, p2));

            var curLine = default(LineD);

            if (_viewModel.TextBox.Value.HasValue)
            {
                // The typed length is clamped to [0, Drain.Length] and then walked off segment by
                // segment: with segments of 3 and 4 and a value of 5, the first segment leaves 2,
                // which fits on the second, so the point is 2 along it.
                var value = XMath.Clamp(_viewModel.TextBox.Value.Value, 0, Drain.Length);

                foreach (var line in lines)
                {
                    curLine = line;

                    // Less-or-equal keeps a value that falls exactly on a bend at the end of the
                    // current segment, which gives the same point as offset 0 on the next.
                    if (value <= line.Length)
                    {
                        break;
                    }

                    value -= line.Length;
                }

                // At the full length the loop breaks on the last segment with its own length, so
                // the point is its end.
                ActualPosition = curLine.Interpolate_Abs(value);
            }
            else
            {
                // Without a typed length, the point is what the edge's GetNearestPointTo returns
                // for the mouse position.
                ActualPosition = Drain.GetNearestPointTo(MousePosition);
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(MousePosition))
            {
                if (_viewModel.TextBox.Value.HasValue == false)
                {
                    UpdateActualPosition();
                }
            }
        }

        public override void Execute()
        {
            var helper = new OffsetInputHelper(_viewModel.TextBox, InputProvider, this);
            helper.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(helper.Value))
                {
                    UpdateActualPosition();
                }
            };

            // Cancelling the prompt leaves the edge unchanged.
            if (helper.GetValue("Length (m): ", i => i.GetPoint()) == false)
            {
                return;
            }

            // The node is placed at ActualPosition as last computed, not at any point the prompt
            // returned; 0.01 is the tolerance passed to AddNode.
            _viewModel.AddNode(ActualPosition, 0.01);
        }
    }

    /// <summary>
    /// Each accepted end point closes an edge from StartPoint through Intermediates and becomes the
    /// start of the next one, so edges are entered as a chain until the action is cancelled.
    /// </summary>
    public class EdgeInputAction : BaseInputAction
    {
        private readonly IEdgeInputVM _project;
        private readonly double _tolerance;
        private readonly bool _allowIntermediatePoints;

        public ObservableCollection<PointD> Intermediates
        {
            get => Get<ObservableCollection<PointD>>();
            set => Set(value);
        }

        public PointD StartPoint
        {
            get => Get<PointD>();
            set => Set(value);
        }

        public EdgeInputAction(IEdgeInputVM project, IUserInputProvider inputProvider, double tolerance, bool allowIntermediatePoints)
            : base(inputProvider)
        {
            _tolerance = tolerance;
            _project = project;
            _allowIntermediatePoints = allowIntermediatePoints;
        }

        public PointD ActualPosition
        {
            get => Get<PointD>();
            private set => Set(value);
        }

        private void UpdateActualPosition()
        {
            if (_project.TextBox.Value == null)
            {
                ActualPosition = MousePosition;
            }
            else
            {
                // With a typed length, the point lies that far from the last placed point (the
                // last bend, or else the start), along the angle XMath.GetAngle gives from that
                // point to the mouse.
                var lastPt = Intermediates.Any() ? Intermediates.Last() : StartPoint;
                var angle = XMath.GetAngle(lastPt, MousePosition);
                var line = new LineD(lastPt, angle);

                ActualPosition = line.Interpolate_Abs(_project.TextBox.Value.Value);
            }
        }

        public override void Execute()
        {
            var point1 = InputProvider.GetPoint();

            if (point1 == null)
            {
                return;
            }

            Intermediates = new ObservableCollection<PointD>();
            StartPoint = point1.Value;

            do
            {
                var lastPt = Intermediates.Any() ? Intermediates.Last() : StartPoint;
                // A new helper is made for each point, with lastPt as the reference passed to
                // GetRefPoint, so each prompt works from the most recently placed point.
                var helper = new OffsetInputHelper(_project.TextBox, InputProvider, this);
                helper.PropertyChanged += (o, e) =>
                {
                    if (e.PropertyName == nameof(helper.Value) || e.PropertyName == nameof(helper.Point))
                    {
                        UpdateActualPosition();
                    }
                };

                if (helper.GetValue("Length (m): ", i => i.GetRefPoint(lastPt, false)))
                {
                    // With Shift alone held and bends allowed, the point is kept as a bend and the
                    // edge continues; otherwise the point ends the edge, unless it equals
                    // StartPoint.
                    if (_allowIntermediatePoints && Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        Intermediates.Add(ActualPosition);
                    }
                    else if (StartPoint != ActualPosition && _project.AddEdge(StartPoint, Intermediates.ToList(), ActualPosition, _tolerance))
                    {
                        // The end becomes the next start only when AddEdge reports success; on
                        // failure, the same start and bends stay for another try.
                        Intermediates = new ObservableCollection<PointD>();
                        StartPoint = ActualPosition;
                    }
                }
                else if (Intermediates.Any())
                {
                    // A cancel removes the last bend first, so each cancel steps back one point.
                    Intermediates.RemoveAt(Intermediates.Count - 1);
                }
                else
                {
                    // With no bends left, a cancel ends the action.
                    break;
                }
            } while (IsDisposed == false);
        }
    }

    public class EdgeInputTool<E, N> : SelectionInputTool<E, EdgeInputVM<E, N>>
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly bool _allowIntermediatePoints;

        public EdgeInputTool(EdgeInputVM<E, N> vm, bool allowIntermediatePoints = true) : base(vm)
        {
            // Each handler added here is removed in Dispose, and the two lists must stay matched,
            // or a disposed tool would still start actions on the view model's requests.
            ViewModel.RequestOffset += OnOffsetRequested;
            ViewModel.RequestExtend += OnExtendRequested;
            ViewModel.RequestMapNode += OnMapNodeRequested;
            ViewModel.RequestBreak += OnBreakRequested;

            _allowIntermediatePoints = allowIntermediatePoints;
        }

        /// <summary>
        /// Six times PixelSize; the same value is handed to the edge, offset and map-node actions
        /// this tool starts.
        /// </summary>
        protected override double Tolerance => InputProvider.PixelSize * 6;
        protected override ICommand Delete => ViewModel.Delete;

        protected override void OnNothingClick(PointD location)
        {
            base.OnNothingClick(location);

            DoAction(new EdgeInputAction(ViewModel, InputProvider, Tolerance, _allowIntermediatePoints));
        }

        public override void OnMouseDoubleClick(vdMouseEventArgs e)
        {
            var at = Mouse2Model(e.Location);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var item = ViewModel.EntityAt(at, Tolerance);

                // A double click on empty space, or with Ctrl alone held, does nothing; otherwise
                // only an edge that is already selected gets reversed.
                if (item == null || Keyboard.Modifiers == ModifierKeys.Control)
                {
                    return;
                }

                if (ViewModel.Selection.IsSelected(item))
                {
                    ViewModel.Reverse(item);
                }
            }
        }

        private void OnOffsetRequested(object sender, EdgeInputVM<E, N>.OffsetArgs e)
        {
            var vm = new EdgeOffsetVM<E, N>(e.OrderedEdges, ViewModel);
            DoAction(new OffsetEdgeAction<E, N>(vm, InputProvider, Tolerance));
        }

        private void OnExtendRequested(object sender, EdgeInputVM<E, N>.ExtendArgs e)
        {
            // Extend, map-node and break all act on the one selected edge; Single throws unless
            // exactly one item is selected.
            DoAction(new ExtendEdgeAction<E, N>(e.NodeVM, ViewModel.Selection.SelectedItems.Single(), InputProvider));
        }

        private void OnMapNodeRequested(object sender, EdgeInputVM<E, N>.MapNodeArgs e)
        {
            DoAction(new MapNodeAction<E, N>(ViewModel, e.NodeVM, ViewModel.Selection.SelectedItems.Single(), InputProvider, Tolerance));
        }

        private void OnBreakRequested(object sender, EdgeInputVM<E, N>.BreakArgs e)
        {
            DoAction(new BreakEdgeAction<E, N>(e.NodeVM, ViewModel.Selection.SelectedItems.Single(), InputProvider));
        }

        public override void Dispose()
        {
            base.Dispose();

            ViewModel.RequestOffset -= OnOffsetRequested;
            ViewModel.RequestExtend -= OnExtendRequested;
            ViewModel.RequestMapNode -= OnMapNodeRequested;
            ViewModel.RequestBreak -= OnBreakRequested;
        }
    }
}
