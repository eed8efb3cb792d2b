/*
 * Checks that NodeRenumberAction and EdgeRenumberAction renumber marks branch by branch
 * downstream, using each running network's node and edge prefixes, and that undoing both brings
 * the old marks back.
 */
using System.Linq;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class RenumberTests
    {
        [Fact]
        public void Nodes_and_pipes_are_renumbered_downstream_with_their_running_networks_prefixes_and_undone()
        {
            // Two branches, from "t" and from "u", meet at "m" and run on to the outfall "o"; a
            // second network, prefixed "S", stands apart.
            var net = new Network();
            net.Edge("a", net.Node("m", 10000, 0), net.Node("o", 20000, 0));
            net.Edge("b", net.Node("t", 0, 0), net.Node("k", 5000, 0));
            net.Edge("c", net["k"], net["m"]);
            net.Edge("d", net.Node("u", 10000, 8000), net["m"]);
            // Only pipe e is put in the storm network, yet its nodes x and y come out as SMH1 and
            // SMH2.
            var storm = new RunningNetwork("Storm") { NodePrefix = "SMH", EdgePrefix = "S" };
            var s = net.Edge("e", net.Node("x", 0, 50000), net.Node("y", 9000, 50000));
            s.RunningNetwork = storm;

            var nodes = new NodeRenumberAction<Pipe, Manhole>(net);
            var pipes = new EdgeRenumberAction<Pipe, Manhole>(net);
            nodes.Execute();
            pipes.Execute();

            // Branch by branch from the top ends: t, k, m along the first, then u, then the outfall o.
            Assert.Equal(new[] { "P4:MH3>MH5", "P1:MH1>MH2", "P2:MH2>MH3", "P3:MH4>MH3", "S1:SMH1>SMH2" }, net.Describe());

            // Undone last-first, pipes before nodes.
            pipes.Undo();
            nodes.Undo();
            Assert.Equal(new[] { "a:m>o", "b:t>k", "c:k>m", "d:u>m", "e:x>y" }, net.Describe());
        }

        [Fact]
        public void Each_branch_leaving_a_junction_is_numbered_along_it_in_turn()
        {
            var net = new Network();
            net.Edge("p", net.Node("t", 0, 0), net.Node("j", 1000, 0));
            net.Edge("q", net["j"], net.Node("a", 2000, 0));
            net.Edge("r", net["a"], net.Node("o", 3000, 0));
            net.Edge("s", net["j"], net.Node("b", 1000, 1000));
            net.Edge("u", net["b"], net.Node("v", 1000, 2000));
            net.Edge("w", net["j"], net.Node("c", 1000, -1000));
            net.Edge("x", net["c"], net.Node("y", 1000, -2000));

            // Only nodes are renumbered here, so the pipes keep their letter marks.
            new NodeRenumberAction<Pipe, Manhole>(net).Execute();

            // t is 1 and j is 2; the branch along q is numbered to its end (a 3, o 4) before the
            // one along s (b 5, v 6) and then the one along w (c 7, y 8).
            Assert.Equal(new[] { "p:MH1>MH2", "q:MH2>MH3", "r:MH3>MH4", "s:MH2>MH5", "u:MH5>MH6", "w:MH2>MH7", "x:MH7>MH8" }, net.Describe());
        }
    }
}
