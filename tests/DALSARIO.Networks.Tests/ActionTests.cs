/*
 * Exercises the undoable editing actions on networks of Manhole nodes and Pipe edges: extending a
 * pipe by a typed length, reversing pipes that rise, deleting nodes, shifting invert and ground
 * levels, and removing and re-inserting a pipe point. Most tests build a small network with
 * Network's Node, Edge and mark indexer, run Execute, check Describe strings of the form
 * mark:from>to, then run Undo and check that the earlier state is back. Stacked actions are undone
 * last-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using DALSARIO.Networks.InputTools;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class ActionTests
    {
        /// <summary>Node input whose constructor, which needs WPF's weak collection events, is not run; it holds only its text box.</summary>
        private class NodeInput : NodeInputVM<Manhole, Pipe>
        {
            /// <summary>
            /// WithTextBox creates instances without calling any constructor, so this one never
            /// runs and its nine nulls only satisfy the base signature.
            /// </summary>
            private NodeInput() : base(null, null, null, null, null, null, null, null, null) { }
            /// <summary>
            /// Both factories throw, so any path that tries to delete or add nodes through this
            /// input fails at once.
            /// </summary>
            protected override IAction CreateDeleteNodesAction(IEnumerable<Manhole> nodes) => throw new NotSupportedException();
            protected override AddNodeAction<Pipe, Manhole> CreateAddNodeAction(Manhole node, double tolerance, PrefixedNumericMarkGenerator marks) => throw new NotSupportedException();

            public static NodeInput WithTextBox()
            {
                // GetUninitializedObject allocates the object with every field at its default and
                // runs no constructor.
                var input = (NodeInput)FormatterServices.GetUninitializedObject(typeof(NodeInput));
                // TextBox has no setter, so its backing field is written by reflection; if the
                // property is renamed or given a body, GetField returns null and SetValue throws
                // NullReferenceException.
                typeof(NodeInputVM<Manhole, Pipe>).GetField("<TextBox>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(input, new OffsetTextBoxVM(null));
                return input;
            }
        }

        [Fact]
        public void A_typed_length_beyond_the_pipe_puts_its_end_node_that_far_along_the_pipe()
        {
            // A to the bend (4000, 3000) forms a 3-4-5 triangle of 5000, and the last leg runs
            // along +x, so any point past B keeps y = 3000.
            var pipe = new Pipe(new Manhole("A", 0, 0), new Manhole("B", 10000, 3000), new PointD(4000, 3000));
            var input = NodeInput.WithTextBox();
            var extend = new ExtendEdgeAction<Pipe, Manhole>(input, pipe, null) { Node = pipe.To };

            // The pipe runs 5000 to its bend and 6000 more to B, so 13000 lies 2000 past B.
            input.TextBox.Value = 13000;
            // The asserted position shows that the typed length, not this mouse point, decides
            // where the end lands.
            extend.MousePosition = new PointD(1, 1);

            Assert.Equal(new PointD(12000, 3000), extend.ActualPosition);
        }

        [Fact]
        public void Deleting_a_node_joins_its_pipes_and_reversing_turns_uphill_pipes_and_both_are_undone()
        {
            var net = new Network();
            var p1 = net.Edge("P1", net.Node("X1", 0, 0), net.Node("X2", 10000, 0));
            var p2 = net.Edge("P2", net["X2"], net.Node("X3", 20000, 0));
            p1.StartInvertLevel = 10;
            p1.EndInvertLevel = 9;
            p2.StartInvertLevel = 8;
            p2.EndInvertLevel = 8.5;

            // The lambda reads an edge's start or end invert level; P1 falls from 10 to 9 while P2
            // rises from 8 to 8.5, so only P2 is turned round.
            var reverse = new ReverseEdgesAction<Pipe, Manhole>(net.NetworkMonitor, net.NetworkEdges, (e, start) => start ? e.StartInvertLevel : e.EndInvertLevel);
            reverse.Execute();
            Assert.Equal(new[] { "P1:X1>X2", "P2:X3>X2" }, net.Describe());
            // The levels swap along with the ends, so P2 still runs from its higher invert to its
            // lower one.
            Assert.Equal((8.5, 8.0), (p2.StartInvertLevel, p2.EndInvertLevel));
            reverse.Undo();
            Assert.Equal(new[] { "P1:X1>X2", "P2:X2>X3" }, net.Describe());

            var delete = new DeleteNodesAction<Manhole, Pipe>(net.NodeMonitor, new[] { net["X2"] }, net.NetworkNodes, net.NetworkEdges);
            delete.Execute();
            var joined = Assert.Single(net.NetworkEdges);
            Assert.Equal("P1:X1>X3", net.Describe().Single());
            // The merged pipe keeps P1's mark and carries X2's old position (10000, 0) as a bend.
            Assert.Equal(new[] { new PointD(10000, 0) }, joined.IntermediatePoints);
            Assert.Equal(new[] { "X1", "X3" }, net.NetworkNodes.Select(n => n.Mark));

            delete.Undo();
            Assert.Equal(new[] { p1, p2 }, net.NetworkEdges.OrderBy(e => e.Mark));
            Assert.Equal(3, net.NetworkNodes.Count);
        }

        [Fact]
        public void Invert_levels_shift_from_themselves_or_follow_ground_level_and_ground_levels_shift_and_all_undo()
        {
            var net = new Network();
            var pipe = net.Edge("P1", net.Node("A", 0, 0), net.Node("B", 1000, 0));
            net["A"].GroundLevel = 12;
            net["B"].GroundLevel = 11;
            pipe.StartInvertLevel = 10;
            pipe.EndInvertLevel = 9;

            // Adjustment adds -0.5 to each current invert: 10 becomes 9.5 and 9 becomes 8.5.
            var shift = new ILUpdateAction<Pipe, Manhole>(net, new[] { pipe }, new ILUpdateInformation(ILUpdateType.Adjustment, -0.5));
            shift.Execute();
            Assert.Equal((9.5, 8.5), (pipe.StartInvertLevel, pipe.EndInvertLevel));
            // FollowGL sets each invert to its node's ground level plus -1.5: A gives 12 - 1.5 =
            // 10.5 and B gives 11 - 1.5 = 9.5, whatever the earlier shift left.
            var follow = new ILUpdateAction<Pipe, Manhole>(net, new[] { pipe }, new ILUpdateInformation(ILUpdateType.FollowGL, -1.5));
            follow.Execute();
            Assert.Equal((10.5, 9.5), (pipe.StartInvertLevel, pipe.EndInvertLevel));
            // Only B is passed, so B's ground goes from 11 to 11.25 and A's stays 12.
            var ground = new GLUpdateAction<Pipe, Manhole>(net, new[] { net["B"] }, 0.25);
            ground.Execute();
            Assert.Equal((12, 11.25), (net["A"].GroundLevel, net["B"].GroundLevel));

            ground.Undo();
            follow.Undo();
            shift.Undo();
            Assert.Equal((12, 11), (net["A"].GroundLevel, net["B"].GroundLevel));
            Assert.Equal((10.0, 9.0), (pipe.StartInvertLevel, pipe.EndInvertLevel));
        }

        [Fact]
        public void Deleting_a_junction_removes_its_pipes_without_joining_them()
        {
            var net = new Network();
            // J has three pipes, two in and one out, where X2 in the previous test had one of
            // each.
            var j = net.Node("J", 0, 0);
            net.Edge("P1", net.Node("A", -1000, 0), j);
            net.Edge("P2", net.Node("B", 0, 1000), j);
            net.Edge("P3", j, net.Node("C", 1000, 0));

            var delete = new DeleteNodesAction<Manhole, Pipe>(net.NodeMonitor, new[] { j }, net.NetworkNodes, net.NetworkEdges);
            delete.Execute();
            Assert.Empty(net.NetworkEdges);
            Assert.Equal(new[] { "A", "B", "C" }, net.NetworkNodes.Select(n => n.Mark));

            delete.Undo();
            Assert.Equal(3, net.NetworkEdges.Count);
        }

        [Fact]
        public void Removing_a_pipes_end_point_and_putting_it_back_restores_the_pipe()
        {
            var net = new Network();
            // Points lists the start, the bend and the end, so index 0 is A's position.
            var pipe = net.Edge("P1", net.Node("A", 0, 0), net.Node("B", 10000, 0), new PointD(5000, 0));

            EdgeHelper.RemovePoint(pipe, 0);
            EdgeHelper.InsertPoint(pipe, 0, new PointD(0, 0));

            Assert.Equal(new[] { new PointD(0, 0), new PointD(5000, 0), new PointD(10000, 0) }, pipe.Points);
        }
    }
}
