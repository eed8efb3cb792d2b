using System.Linq;
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Networks.SpreadInput;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class SpreadInputTests
    {
        public SpreadInputTests() => Binding.WeakEventsAllowed = false;

        private class Row : NodeInputVM<Manhole>
        {
            /// <summary>
            /// The last base argument is passed as null.
            /// </summary>
            public Row(EntitiesMonitor<Manhole> monitor, Manhole node, IActionManager actions) : base(monitor, node, actions, null) { }
        }

        [Fact]
        public void A_node_row_shows_metres_and_edits_the_node_in_millimetres_as_undoable_steps()
        {
            var net = new Network();
            var node = net.Node("A", 12500, 3000);
            var actions = new ActionManager();
            var row = new Row(net.NodeMonitor, node, actions);
            var moves = 0;
            net.NodeMonitor.NetworkChanged += (s, e) => moves++;

            // Node positions in millimetres show as metres: 12500 mm is 12.5.
            Assert.Equal((12.5, 3.0), (row.X, row.Y));
            row.X = 20;
            row.GroundLevel = 15.5;
            // 3.000001 m would be 3000.001 mm, yet the node keeps Y = 3000.
            row.Y = 3.000001;

            Assert.Equal((20000.0, 3000.0, 15.5), (node.X, node.Y, node.GroundLevel));
            // Only the X edit counts as a move. Ground level is not a position, and the Y edit
            // changed nothing.
            Assert.Equal(1, moves);
            actions.UndoAction();
            actions.UndoAction();
            // Two undos revert ground level and then X. No step is left, so the Y edit was never
            // recorded.
            Assert.Equal((12500.0, 0.0), (node.X, node.GroundLevel));
            Assert.False(actions.CanUndo);
        }
    }
}
