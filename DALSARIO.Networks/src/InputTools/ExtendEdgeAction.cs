/*
 * Moves one end node of an edge so that the edge takes a new length along its own path. Execute
 * first needs a click on one of the edge's two end nodes, then asks for a length. Meanwhile, mouse
 * moves and typed values recompute ActualPosition, which is where MoveNode finally puts the node.
 */
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.InputTools
{
    public class ExtendEdgeAction<E, N> : BaseInputAction
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly NodeInputVM<N, E> _viewModel;

        public E Drain { get; }
        public N Node { get => Get<N>(); set => Set(value); }

        public ExtendEdgeAction(NodeInputVM<N, E> project, E drain, IUserInputProvider inputProvider)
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
            _viewModel.TextBox.Position = MousePosition;

            var lines = Drain.Points
                .Pairwise((p1, p2) => new LineD(p1, p2));

            // Segments run from From to To; when From is the node being moved, the segments and
            // their order are reversed, so the walk starts at the fixed end and the last segment
            // ends at the moved node.
            if (Node == Drain.From)
            {
                lines = lines.Select(l => l.Reverse()).Reverse();
            }

            if (_viewModel.TextBox.Value.HasValue)
            {
                var curLine = default(LineD);
                var value = _viewModel.TextBox.Value.Value;

                // A negative length is applied to the first segment, measured from the fixed end.
                if (value < 0)
                {
                    curLine = lines.First();
                }
                else
                {
                    // value trails remaining by one step, so a length beyond the whole edge lands
                    // past the end of the last segment: with segments of 3 and 4, a length of 5
                    // gives 2 along the second, and 10 gives 7 along it.
                    var remaining = value;
                    foreach (var line in lines)
                    {
                        curLine = line;
                        value = remaining;

                        if (remaining <= line.Length)
                        {
                            break;
                        }

                        remaining -= line.Length;
                    }
                }

                ActualPosition = curLine.Interpolate_Abs(value);
            }
            else
            {
                // Without a typed length, the mouse is mapped onto the segment that ends at the
                // moved node.
                var line = lines.Last();
                ActualPosition = line.MapPointToLine(MousePosition);
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(MousePosition))
            {
                UpdateActualPosition();
            }
        }

        public override void Execute()
        {
            var point = InputProvider.GetPoint();

            if (point == null)
            {
                return;
            }

            // Only the edge's own From or To node, matched by reference, can be picked within the
            // 0.1 rectangle at the click; anything else ends the action.
            var foundNode = _viewModel.GetEntities(new RectangleD(point.Value, 0.1, 0.1), true)
                .FirstOrDefault(n => ReferenceEquals(n, Drain.From) || ReferenceEquals(n, Drain.To));

            if (foundNode == null)
            {
                return;
            }

            Node = foundNode;

            var helper = new OffsetInputHelper(_viewModel.TextBox, InputProvider, this);
            helper.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(helper.Value))
                {
                    UpdateActualPosition();
                }
            };

            if (helper.GetValue("Length (m): ", i => i.GetPoint()) == false)
            {
                return;
            }

            _viewModel.MoveNode(Node, ActualPosition);
        }
    }
}
