/*
 * Tests the SewNet data rules on two models: the older project model, through its whole-project
 * verification, angle check, editing with undo and binary save and load, and the current entities
 * with their separate verification checks. Nodes are placed in mm and levels are in m, while sewer
 * shapes come back in mm. Each test class calls Net.Init in its constructor, so bindings use plain
 * events before any entity is built. Each check is read through its Outputs or its returned
 * message text, and the tests compare that text exactly or by its start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.PE;
using DALSARIO.SewNet.Data.SewerTypes;
using DALSARIO.SewNet.Data.Verification;
using Xunit;
using LegacyProject = DALSARIO.SewNet.Data.Compatibility.Project;
using LegacyPEInput = DALSARIO.SewNet.Data.Compatibility.PEInput;

namespace DALSARIO.SewNet.Data.Tests
{
    using Parameter = DALSARIO.Parameters.Parameter;
    using SewerTypes = DALSARIO.SewNet.SewNetEngine.Sewer.SewerTypes;

    /// <summary>
    /// Rules of the older project model that Analysis converts the current project to.
    /// </summary>
    public class OlderModelRuleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test in the class.
        /// </summary>
        public OlderModelRuleTests() => Net.Init();

        /// <summary>
        /// Three nodes with no sewers: 50 m east, then 50 m north, with the last ground level 1 m
        /// lower.
        /// </summary>
        private static LegacyProject Corner()
        {
            var project = Net.Create();
            project.Nodes.Add(new PointD(0, 0), 100);
            project.Nodes.Add(new PointD(50000, 0), 100);
            project.Nodes.Add(new PointD(50000, 50000), 99);
            return project;
        }

        /// <summary>
        /// Sewer 2 to 3 is added first and 1 to 2 second, and the second is returned. The
        /// verification messages refer to the returned sewer as (2).
        /// </summary>
        private static Compatibility.Sewer TwoSewers(out LegacyProject project)
        {
            project = Corner();
            project.Add("2", "3");
            return project.Add("1", "2");
        }

        [Fact]
        public void Verification_reports_fixed_values_that_cannot_hold()
        {
            // Verify sets this flag to tell a warning that only needs confirming apart from errors
            // that block analysis.
            var warningOnly = false;
            var gradient = TwoSewers(out var project);
            (gradient.IterateInverseGradient, gradient.InverseGradient) = (false, 300);
            Assert.Equal(" -Sewers (2) gradient out of parameter range.\n", Compatibility.Verification.Verify(project, ref warningOnly));

            // Both ends and the gradient fixed, but 0.1 m of fall over 50 m is flatter than 1 in 200.
            var levels = TwoSewers(out project);
            levels.IterateInverseGradient = false;
            (levels.IterateStartIL, levels.StartInvertLevel, levels.IterateEndIL, levels.EndInvertLevel) = (false, 98.8, false, 98.7);
            Assert.StartsWith(" -The gradient of sewers mark (2) are contradict", Compatibility.Verification.Verify(project, ref warningOnly));

            // A force main with no storage well and a fixed start level makes its upstream node 1
            // an error.
            var forceMain = TwoSewers(out project);
            forceMain.Type = SewerTypes.ForceMain;
            forceMain.ForceMainPropreties.UseStorageWell = false;
            forceMain.IterateStartIL = false;
            Assert.StartsWith(" -Node(s) 1 belong(s) to upstream of force main without storage well", Compatibility.Verification.Verify(project, ref warningOnly));
            // The force-main case above is an error, so the flag stays false.
            Assert.False(warningOnly);

            // A smaller fixed pipe downstream alone is only a warning to confirm.
            var smaller = Corner();
            // A fixed 225 mm pipe followed by a fixed default 150 mm pipe.
            smaller.Add("1", "2", diameter: 225, iterateDiameter: false);
            smaller.Add("2", "3", iterateDiameter: false);
            Assert.Equal("Sewers (2) diameter smaller than previous sewer.\nProceed?", Compatibility.Verification.Verify(smaller, ref warningOnly));
            Assert.True(warningOnly);
        }

        [Fact]
        public void A_sharp_turn_between_inlet_and_outlet_is_reported_with_its_angle()
        {
            var project = Net.Create();
            project.Nodes.Add(new PointD(0, 0), 100);
            project.Nodes.Add(new PointD(50000, 0), 100);
            project.Nodes.Add(new PointD(10000, 30000), 99);
            project.Nodes.Add(new PointD(50000, -50000), 99);
            project.Add("1", "2");
            project.Add("2", "3");
            // Node 2 has one inlet and two outlets. The outlet to node 4 runs due south, 90
            // degrees off the inlet's backward direction, and only node 2 is returned, keyed with
            // the angle of the outlet to node 3.
            project.Add("2", "4");

            var sharp = project.InletOutletAngleChecking();

            // Back along the inlet is due west; the outlet to node 3 runs 3 north for 4 west.
            Assert.Equal("2", sharp.Single().Key.Mark);
            Assert.Equal(Math.Atan2(3, 4) * 180 / Math.PI, sharp.Single().Value, 6);
        }

        [Fact]
        public void Editing_splits_renames_removes_and_undoes()
        {
            var project = Corner();
            var sewer = project.Add("1", "2", pe: 10);

            // The new node lies on sewer 1 to 2 and splits it into 1 to 4 and 4 to 2.
            project.Nodes.Add(new PointD(20000, 0), 100);
            Assert.Equal(new[] { ("1", "4"), ("4", "2") }, project.Sewers.Record.Select(s => (s.FromNode, s.ToNode)));
            // The downstream piece keeps the PE of 10.
            Assert.Equal(10, project.Sewers.Record[1].PE);

            // Record[3] is the node just added, and renaming it renames the sewer ends that refer
            // to it.
            project.Nodes.Record[3].Mark = "A";
            Assert.Equal(new[] { ("1", "A"), ("A", "2") }, project.Sewers.Record.Select(s => (s.FromNode, s.ToNode)));

            // Removing node 1 also removes the sewer that started there.
            project.Nodes.Remove(project.Nodes.Record[0]);
            Assert.Equal(new[] { ("A", "2") }, project.Sewers.Record.Select(s => (s.FromNode, s.ToNode)));

            // Undo goes back to the point set by the rename.
            Assert.True(project.Undo(out var step));
            Assert.Equal("Update node mark", step);
            Assert.Equal(4, project.Nodes.Count);
            Assert.Equal(new[] { ("1", "A"), ("A", "2") }, project.Sewers.Record.Select(s => (s.FromNode, s.ToNode)));
        }

        [Fact]
        public void Loading_drops_stale_pe_inputs_and_pipes_to_missing_nodes_and_unanalysed_results()
        {
            var project = Corner();
            // Twenty residential units, a breakdown that does not match the 90 typed in below.
            var houses = new LegacyPEInput(project) { TypeOfPremise = "Residential", Unit = 20 };
            project.Add("1", "2", pe: 90, inputs: new List<LegacyPEInput> { houses });
            // Points the second sewer at a node the project does not have, so loading drops it.
            project.Add("2", "3").UpdateToNode("9");
            // Marked analysed without any stored result, so loading resets it to Initial.
            project.State = DALSARIO.Parameters.ProjectStateEnum.Analyzed;
            var stream = new MemoryStream();
            project.Serialize(new BinaryWriter(stream));
            // The stream is rewound so the new project reads it from the start.
            stream.Position = 0;

            var loaded = new LegacyProject(new Parameter());
            loaded.Deserialize(new BinaryReader(stream));

            // 20 houses give 100, not the 90 typed in, so the breakdown is cleared.
            Assert.Equal((90d, 0d), (loaded.Sewers.Record.Single().PE, loaded.Sewers.Record.Single().PEInputs.Single().Unit));
            Assert.Equal(DALSARIO.Parameters.ProjectStateEnum.Initial, loaded.State);
        }
    }

    /// <summary>
    /// Geometry and sizing rules of the current Sewer and Node entities.
    /// </summary>
    public class EntityRuleTests
    {
        public EntityRuleTests() => Net.Init();

        /// <summary>
        /// A start level fixed at 99.7 m and an end left to iterate; the outer diameter is 300 + 2
        /// x 50 = 400 mm.
        /// </summary>
        private static Sewer Bent(out Node from, out Node to)
        {
            from = new Node { Mark = "A", Position = new PointD(0, 0), GroundLevel = 101 };
            to = new Node { Mark = "B", Position = new PointD(30000, 40000), GroundLevel = 100 };
            return new Sewer
            {
                From = from, To = to, IntermediatePoints = new[] { new PointD(30000, 0) },
                StartInvertLevel = 99.7, EndInvertLevel = 98.3, IterateStartIL = false,
                Diameter = new DiameterSet { InnerDiameter = 300, Thickness = 50 },
            };
        }

        [Fact]
        public void A_sewer_falls_evenly_along_its_bends_and_reverses_with_its_levels()
        {
            var sewer = Bent(out var a, out var b);

            // 30 m then 40 m; 1.4 m of fall over 70 m puts the bend 0.6 m down.
            Assert.Equal(new[] { 99700d, 99100, 98300 }, sewer.Shape3D.Select(p => Math.Round(p.Z, 6)));
            // Depths are ground minus invert: 101 - 99.7 = 1.3 m and 100 - 98.3 = 1.7 m.
            Assert.Equal((1.3, 1.7), (Math.Round(sewer.StartNodeDepth, 6), Math.Round(sewer.EndNodeDepth, 6)));

            // Reverse swaps the nodes, the levels and the iterate flags, and sets ReverseLabeling.
            sewer.Reverse();

            Assert.Equal((b, a, 98.3, 99.7), (sewer.From, sewer.To, sewer.StartInvertLevel, sewer.EndInvertLevel));
            Assert.Equal((true, false, true), (sewer.IterateStartIL, sewer.IterateEndIL, sewer.ReverseLabeling));
            // A single bend point reads the same either way, so this only shows that it survives.
            Assert.Equal(new[] { new PointD(30000, 0) }, sewer.IntermediatePoints);
        }

        [Fact]
        public void A_manhole_is_sized_from_its_largest_pipe()
        {
            var big = Bent(out var a, out var b);
            var c = new Node { Mark = "C", Position = new PointD(0, 10000) };
            // The outer diameter of this pipe is 150 + 2 x 60 = 270 mm.
            var small = new Sewer { From = c, To = a, Diameter = new DiameterSet { InnerDiameter = 150, Thickness = 60 } };

            var size = new TrueNodeSize(new[] { big, small });

            Assert.Equal(300, size.GetInnerSize(a));
            // The largest outer diameter, 300 + 2 x 50, already holds the walls.
            Assert.Equal(400, size.GetOuterSize(a));
            // Node C touches only the small pipe, so its own 270 mm sets the size.
            Assert.Equal(150 + 2 * 60, size.GetOuterSize(c));
        }
    }

    /// <summary>
    /// Verification checks on single sewers and on the network of sewers.
    /// </summary>
    public class CheckRuleTests
    {
        public CheckRuleTests() => Net.Init();

        /// <summary>
        /// Joins every output message with "|"; a check with no outputs gives an empty string.
        /// </summary>
        private static string Messages(DALSARIO.MiTS.Common.Data.Verification.IVerification check) => string.Join("|", check.Outputs.Select(o => o.Message));

        /// <summary>
        /// 50 m on level ground with 0.2 m of fall and a nominal 1 in 100.
        /// </summary>
        private static Sewer Pipe() => new Sewer
        {
            From = new Node { Mark = "A", Position = new PointD(0, 0), GroundLevel = 100 },
            To = new Node { Mark = "B", Position = new PointD(50000, 0), GroundLevel = 100 },
            Mark = "S1", StartInvertLevel = 98.8, EndInvertLevel = 98.6, InverseGradient = 100,
        };

        [Fact]
        public void Gradient_checks_follow_the_range_and_the_freedom_left_to_the_design()
        {
            var sewer = Pipe();
            var design = new Parameters.Design(null);
            // The check is built once and read after each change, and its Outputs follow the
            // sewer's current values.
            var check = new GradientVerification(sewer, design);
            Assert.Equal("", Messages(check));

            sewer.IterateGradient = false;
            sewer.InverseGradient = 300;
            // Once the gradient is fixed, a fixed 1 in 300 falls outside the default range.
            Assert.Equal("Gradient is out of range.", Messages(check));

            // Raising MinInverseGradient to 400 brings the fixed 1 in 300 back inside the range.
            design.MinInverseGradient = 400;
            Assert.Equal("", Messages(check));

            sewer.IterateStartIL = sewer.IterateEndIL = false;
            // A fixed gradient with both ends also fixed is reported even when it lies in range.
            Assert.Equal("Not enough freedom of design for Sewer S1", Messages(check));
        }

        [Fact]
        public void Fixed_levels_and_gradient_must_agree()
        {
            var sewer = Pipe();
            var check = new FixedValuesVerification(sewer);
            sewer.IterateGradient = false;
            sewer.IterateStartIL = false;
            sewer.IterateEndIL = false;
            // 50 m at 1 in 100 needs 0.5 m of fall; the levels give 0.2 m.
            Assert.Equal("Fixed gradient conflicts with fixed invert levels of its start- and end-node.", Messages(check));

            // With 0.6 m of fall the fixed levels no longer conflict.
            sewer.EndInvertLevel = 98.2;
            Assert.Equal("", Messages(check));
        }

        [Fact]
        public void A_pumped_sewer_without_a_well_may_not_fix_its_start_level()
        {
            var sewer = Pipe();
            var check = new ForceMainVerification(sewer);
            sewer.ForceMainPropreties.UseStorageWell = false;
            sewer.IterateStartIL = false;
            // The sewer is still gravity, so the force-main rule does not apply yet.
            Assert.Equal("", Messages(check));

            sewer.SewerType = SewerTypes.ForceMain;
            Assert.Equal("Force main sewer without storage well may not have fixed invert level at start node.", Messages(check));

            sewer.IterateStartIL = true;
            Assert.Equal("", Messages(check));
        }

        [Fact]
        public void Pe_must_match_its_inputs_unless_typed_in_and_may_not_be_negative()
        {
            var sewer = Pipe();
            // 20 units at 5 PE each make 100 PE.
            sewer.PEInputs.Add(new PEInput { Type = new RecommendedPE { Type = "Residential", PEPerUnit = 5 }, NrOfUnits = 20 });
            var inputs = new PEInputsVerification(sewer);
            var negative = new PEVerification(sewer);

            sewer.PE = 100;
            Assert.Equal("", Messages(inputs));
            sewer.PE = 90;
            Assert.Equal("The PE and its inputs are unmatching", Messages(inputs));
            // A manual PE skips the match with its inputs, but the separate check still rejects a
            // negative value.
            sewer.IsManual = true;
            sewer.PE = -1;
            Assert.Equal("", Messages(inputs));
            Assert.Equal("PE may not be negative.", Messages(negative));
        }

        /// <summary>
        /// A display factory that gives no display, so the diameter check runs without any.
        /// </summary>
        private class NoDisplays : DALSARIO.MiTS.Common.Data.Verification.IEntityDisplayFactory<Sewer>
        {
            public DALSARIO.MiTS.Common.Data.Verification.IEntityDisplay Create(Sewer sewer) => null;
        }

        [Fact]
        public void A_fixed_pipe_narrower_than_the_fixed_pipe_flowing_into_it_is_reported()
        {
            var upstream = Pipe();
            // The downstream pipe starts at the upstream pipe's end node B, which makes the
            // upstream pipe its incoming pipe.
            var downstream = new Sewer { From = upstream.To, To = new Node { Mark = "C", Position = new PointD(100000, 0), GroundLevel = 100 }, Mark = "S2" };
            upstream.IterateDimension = downstream.IterateDimension = false;
            upstream.Diameter = new DiameterSet { InnerDiameter = 300 };
            downstream.Diameter = new DiameterSet { InnerDiameter = 225 };

            // The network monitor over both pipes lets the check find which fixed pipe flows into
            // which.
            var check = new DiameterVerification(new Networks.Helper.NetworkMonitor<Sewer, Node>(new DALSARIO.Library.Mvvm.DataStructures.ObservableCollectionEx<Sewer> { upstream, downstream }), new NoDisplays());

            var output = (DALSARIO.MiTS.Common.Data.Verification.EntityVerificationOutput)check.Outputs.Single();
            // The single output names the narrower downstream pipe, not the one feeding it.
            Assert.Equal(("Fixed diameter is smaller than fixed diameter of incoming pipe.", "S2"), (output.Message, output.Entity.Mark));
        }
    }
}
