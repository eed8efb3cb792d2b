using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Verification;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class VerificationTests
    {
        // Mono's weak-event managers are not implemented; the bindings use plain events instead.
        public VerificationTests() => Binding.WeakEventsAllowed = false;

        [Fact]
        public void A_built_network_reports_its_crossing_pipes_and_a_pipe_left_dangling_beside_another()
        {
            var net = new Network();
            var a = net.Node("A", 0, 0);
            var b = net.Node("B", 10000, 0);
            net.Edge("P1", a, b);
            net.Edge("P2", net.Node("C", 5000, -5000), net.Node("D", 5000, 5000));
            // P3 stops 100 mm short of P1 without joining it.
            net.Edge("P3", net.Node("E", 3000, 4000), net.Node("F", 3000, 100));
            // 0.5 m is 500 mm, and F lies 100 mm from P1, well within it.
            var limits = new Limits { MinNodeSpacing = 0.5 };
            var displays = new Displays();

            var crossings = new IntersectionVerification<Pipe, Manhole>(net.NetworkMonitor, displays, "pipe", null);
            var dangling = new NodeOnEdgeVerfication<Pipe, Manhole>(net.NetworkNodes, net.NetworkEdges, limits, displays, "pipe", null);
            // Both checks report in the background, so the test waits for their outputs.
            Wait.Until(() => crossings.Outputs.Any() && dangling.Outputs.Any());

            var crossing = Assert.Single(crossings.Outputs);
            Assert.Equal(("Pipes P1 and P2 intersect.", VerificationOutput.Level.Error), (crossing.Message, crossing.Type));
            crossing.Display();
            var near = Assert.Single(dangling.Outputs);
            Assert.Equal(("Node F is located very close to pipe P1, but the drain does not connect to it.", VerificationOutput.Level.Warning), (near.Message, near.Type));
            near.Display();
            // The crossing display names both pipes; the near-node display names only F.
            Assert.Equal(new[] { "P1,P2", "F" }, displays.Shown);

            // Taking P2 out is seen by the network monitor and clears the crossing.
            net.NetworkEdges.Remove(net.NetworkEdges[1]);
            // The removal is also processed in the background.
            Wait.Until(() => !crossings.Outputs.Any());
            Assert.Empty(crossings.Outputs);
        }

        [Fact]
        public void A_pipe_shorter_or_longer_than_the_limits_is_reported_until_the_limits_allow_it()
        {
            var net = new Network();
            var pipe = net.Edge("P1", net.Node("A", 0, 0), net.Node("B", 0, 120000));
            // P1 runs 120000 mm, which is 120 m, above the 100 m maximum.
            var limits = new Limits { MinLength = 1, MaxLength = 100 };
            var displays = new Displays();

            var length = new LengthVerification<Pipe>(pipe, limits, displays, "Pipe");
            var output = Assert.Single(length.Outputs);
            Assert.Equal(("Pipe length should be between 1m and 100m", VerificationOutput.Level.Error), (output.Message, output.Type));
            output.Display();
            Assert.Equal("P1", Assert.Single(displays.Shown));

            // A length equal to the maximum passes, and the output updates with no wait.
            limits.MaxLength = 120;
            Assert.Empty(length.Outputs);
        }

        [Fact]
        public void A_node_where_an_outlet_turns_back_sharper_than_the_allowed_angle_is_reported()
        {
            var net = new Network();
            var a = net.Node("A", 0, 0);
            var b = net.Node("B", 10000, 0);
            net.Edge("P1", a, b);
            // P2 leaves B at 30 degrees to the incoming P1.
            var p2 = net.Edge("P2", b, net.Node("C", 10000 - 8660, 5000));
            var limits = new Limits { InletOutletAngle = 45 };

            var angle = new InletOutletVerification<Pipe, Manhole>(b, net.NetworkMonitor, limits, new Displays(), "pipes");
            var output = Assert.Single(angle.Outputs);
            Assert.Equal(("The angle between inlet and outlet pipes is less than 45 degrees", VerificationOutput.Level.Error), (output.Message, output.Type));

            // Running on to (20000,0) makes P2 straight ahead of P1, so the angle is 180 degrees.
            p2.To = net.Node("D", 20000, 0);
            Assert.Empty(angle.Outputs);
            // A node with no outlet has nothing to compare.
            Assert.Empty(new InletOutletVerification<Pipe, Manhole>(net["D"], net.NetworkMonitor, limits, new Displays(), "pipes").Outputs);
        }

        [Fact]
        public void A_node_with_more_than_one_outflow_is_warned_with_the_pipes_named()
        {
            var net = new Network();
            var a = net.Node("A", 0, 0);
            net.Edge("P1", a, net.Node("B", 1000, 0));
            var p2 = net.Edge("P2", net.Node("C", -1000, 0), a);
            var displays = new Displays();

            var outflows = new MultipleOutflowVerification<Pipe, Manhole>(net.NetworkEdges, net.NetworkNodes, displays, "Pipes");
            var beginnings = new StartNodeNoUniquePipeVerification<Pipe, Manhole>(net.NetworkEdges, net.NetworkNodes, displays);
            // P1 leaves A and P2 enters it, so A has only one outflow.
            Assert.Empty(outflows.Outputs);

            net.Edge("P3", a, net.Node("D", 0, 1000));
            net.Edge("P4", a, net.Node("E", 0, -1000));
            var output = Assert.Single(outflows.Outputs);
            // The outflows are listed in the order the pipes were added.
            Assert.Equal(("Node A has multiple outflows: Pipes P1, P3 and P4", VerificationOutput.Level.Warning), (output.Message, output.Type));
            output.Display();
            Assert.Equal("A", Assert.Single(displays.Shown));
            // Fed by P2, A is not where the network begins; without it, it is.
            Assert.Empty(beginnings.Outputs);
            net.NetworkEdges.Remove(p2);
            Assert.Equal("Beginning node A in the network is not uniquely connected to a pipe", Assert.Single(beginnings.Outputs).Message);
        }

        [Fact]
        public void Loops_pipes_back_to_their_own_node_doubled_pipes_and_lone_nodes_are_errors()
        {
            var net = new Network();
            var a = net.Node("A", 0, 0);
            var b = net.Node("B", 1000, 0);
            var c = net.Node("C", 0, 1000);
            net.Edge("P1", a, b);
            net.Edge("P2", b, c);
            var p3 = net.Edge("P3", c, a);
            net.Node("L", 5000, 5000);
            var displays = new Displays();

            var ends = new StartNodeVerification<Pipe, Manhole>(net.NetworkEdges, displays);
            var orphans = new OrphanNodeVerification<Pipe, Manhole>(net.NodeMonitor, net.NetworkEdges, net.NetworkNodes, displays, "pipe", null);
            var doubled = new DuplicatedEdgeVerification<Pipe, Manhole>(net.NetworkMonitor, displays, "pipe");
            // This check watches the single pipe P3.
            var self = new DuplicateNodeVerification<Pipe, Manhole>(p3);
            Wait.Until(() => orphans.Outputs.Any());

            // In the triangle A->B->C->A every node has both an inlet and an outlet, so none
            // begins or ends the network.
            Assert.Equal(new[] { "Network has no start node.", "Network has no end node." }, ends.Outputs.Select(o => o.Message));
            Assert.Equal("Node L is not connected to any pipe.", Assert.Single(orphans.Outputs).Message);
            Assert.Empty(doubled.Outputs);

            // P3 is turned into C -> C, and a second pipe is laid from A to B.
            p3.To = c;
            net.Edge("P4", a, b);
            Assert.Equal("Start- and end-nodes must be different.", Assert.Single(self.Outputs).Message);
            // P1 and P4 both run A->B and are reported together.
            Assert.Equal("Pipe P1,P4 contains same nodes", Assert.Single(doubled.Outputs).Message);
            // A is now the start of the network, and C, fed by P2, its end.
            Assert.Empty(ends.Outputs);
        }

        [Fact]
        public void Nodes_closer_than_the_spacing_and_a_pipe_crossing_itself_are_reported()
        {
            var net = new Network();
            var a = net.Node("A", 0, 0);
            // B is 500 mm from A (a 300-400-500 triangle): that passes a 0.4 m spacing and fails
            // 0.6 m.
            net.Node("B", 300, 400);
            // The third leg runs back across the first.
            net.Edge("P1", a, net.Node("C", 0, -5000), new Geometry.PointD(10000, 0), new Geometry.PointD(10000, 5000), new Geometry.PointD(5000, -5000));
            var limits = new Limits { MinNodeSpacing = 0.4 };

            var spacing = new NodesVerification<Manhole>(net.NodeMonitor, limits, new Displays());
            var crossings = new IntersectionVerification<Pipe, Manhole>(net.NetworkMonitor, new Displays(), "pipe", null);
            // The spacing result is asserted at once, while the crossing check has to be waited
            // for.
            Assert.Empty(spacing.Outputs);
            Wait.Until(() => crossings.Outputs.Any());

            Assert.Equal("Pipe P1 self-intersects.", Assert.Single(crossings.Outputs).Message);
            limits.MinNodeSpacing = 0.6;
            Assert.Equal("Nodes A and B are very close to each other.", Assert.Single(spacing.Outputs).Message);
        }
    }
}
