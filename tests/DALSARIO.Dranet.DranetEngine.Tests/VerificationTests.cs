using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.Protection;
using DALSARIO.NodeBranchCompute;
using Xunit;
using static DALSARIO.Dranet.DranetEngine.Tests.Network;
using Params = DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.DranetEngine.Tests
{
    /// <summary>
    /// Checks before and after a design: the layout verification and the drain-by-drain
    /// constraint check, and the dongle-guarded constraint conversion.
    /// </summary>
    public class VerificationTests
    {
        /// <summary>
        /// Builds sumps A, B and C with drains AB and BC, lets the test change them, and returns
        /// the first problem found, or null if there is none.
        /// </summary>
        private static string Verify(Action<List<Sump>, List<Drain>> change, bool multipleOutflow = false)
        {
            // Ground falls 250 per 50000 at each step, a gradient of 1 in 200.
            Sump a = Sump("A", 0, 100000), b = Sump("B", 50000, 99750), c = Sump("C", 100000, 99500);
            var sumps = new List<Sump> { a, b, c };
            var drains = new List<Drain> { Box("AB", End(a), End(b), 0.5, 450), Box("BC", End(b), End(c), 0.5, 450) };
            change(sumps, drains);
            var verification = new DrainVerification(sumps, drains, Constraints(drains, Constraint()), Types(), multipleOutflow);
            verification.Verify();
            // A null description must go with success, and any text must go with failure.
            Assert.Equal(verification.StatusDescription == null, verification.IsSuccess);
            return verification.StatusDescription;
        }

        [Fact]
        public void LayoutVerificationReportsTheFirstProblemFound()
        {
            Assert.Null(Verify((s, d) => { }));
            Assert.Equal("Nodes mark (B) have an invalid ground level value.", Verify((s, d) => s[1].GroundLevel = double.NaN));
            // A fixed gradient of 0.001 (1 in 1000) is too flat.
            Assert.Equal("The fixed gradients of drains mark (AB) are out of range.", Verify((s, d) => { d[0].FixGradient = true; d[0].Gradient = 0.001; }));
            // The steepest gradient allowed, 1 in 50, is in range.
            Assert.Null(Verify((s, d) => { d[0].FixGradient = true; d[0].Gradient = 1 / 50.0; }));
            // CC starts and ends at the same sump, C.
            Assert.Equal("Some drains has repeated nodes; Drain CC has repeated node mark", Verify((s, d) => d.Add(Box("CC", End(s[2]), End(s[2]), 0))));
            // A fixed start 500 mm down, less than the 600 mm minimum depth.
            Assert.StartsWith("Some drain ILs are set higher than permissible level", Verify((s, d) =>
            {
                // Turning Iterate off fixes the level: 100000 - 99500 is only 500 below A's
                // ground.
                d[0].StartNodeIL.Iterate = false;
                d[0].StartNodeIL.InvertLevel = 99500;
            }));
            // Multiple outflows are off, so a second drain leaving A is rejected.
            Assert.Equal("The sump A has more than one outflow", Verify((s, d) => d.Add(Box("AC", End(s[0]), End(s[2]), 0))));
            // With multiple outflows on, A's two outflow ratios add up to 0.5 + 0.4 = 0.9.
            Assert.Equal("The sump A has incorrect total outflow ratio", Verify((s, d) =>
            {
                d.Add(Box("AC", End(s[0]), End(s[2]), 0));
                d[0].PrevFlowRatio = 0.5;
                d[2].PrevFlowRatio = 0.4;
            }, true));
            // CA closes the loop A to B to C to A, so no sump is left without an inflow.
            Assert.StartsWith("Layout contains a network without start node", Verify((s, d) => d.Add(Box("CA", End(s[2]), End(s[0]), 0))));
            // D is added with no drain to or from it.
            Assert.Equal("Sump mark D do not have any drain connected to it", Verify((s, d) => s.Add(Sump("D", 0, 0))));
            // AB is fixed to rise 100, from 99000 at A to 99100 at B.
            Assert.StartsWith("Sump mark (A,B)", Verify((s, d) => SetFixed(d[0], 99000, 99100)));
            // A fixed 900 mm box whose fixed end is only 750 mm below its own node's ground.
            Assert.Equal("Some drain ILs are set higher than permissible level in relative to the ground; please review the ILs for drain AB", Verify((s, d) =>
            {
                ((Box)d[0]).H = 900;
                // With the size fixed, the 900 box keeps its height when sizes are checked.
                d[0].FixBranchSize = true;
                d[0].EndNodeIL.Iterate = false;
                d[0].EndNodeIL.InvertLevel = 99000;
            }));
            // A fixed 40 deep box is shallower than its freeboard.
            Assert.Equal("Depth of drain AB is smaller than its freeboard.", Verify((s, d) => { ((Box)d[0]).H = 40; d[0].FixBranchSize = true; }));
        }

        private static void SetFixed(Drain drain, double startIL, double endIL)
        {
            // The chained assignment turns Iterate off at both ends.
            drain.StartNodeIL.Iterate = drain.EndNodeIL.Iterate = false;
            drain.StartNodeIL.InvertLevel = startIL;
            drain.EndNodeIL.InvertLevel = endIL;
        }

        // 450 x 450 box, 50 m from A (ground 100000) to B (99750), catching 0.5 ha.
        private static ConstraintCheckEnum Check(Action<Box, DrainDesignConstraint> change, double startIL = 99300, double endIL = 98800)
        {
            // Start 700 below A and end 950 below B: a 500 drop over 50000 is 1 in 100.
            var drain = Box("AB", End(Sump("A", 0, 100000), startIL), End(Sump("B", 50000, 99750), endIL), 0.5, 450);
            drain.CulmulativeCA = 0.5;
            drain.Gradient = 0.01;
            var constraint = Constraint();
            change(drain, constraint);
            // IsOK gives a status for each drain; only this drain's status is returned.
            DranetSystemDesign.IsOK(Constraints(new[] { drain }, constraint), new List<Drain> { drain }, out _, out var status, out _, true);
            return status[drain];
        }

        [Fact]
        public void EachDrainIsCheckedRuleByRule()
        {
            // Laid 700 mm to 950 mm down at 1 in 100: full-bore velocity 0.274731 x 0.1 / 0.013 =
            // 2.113 m/s, capacity 0.18 x 2.113 = 0.380 m3/s against 0.139 m3/s.
            Assert.Equal(ConstraintCheckEnum.OK, Check((d, c) => { }));
            // An end of 99250 leaves a drop of 50 over 50000, which is 1 in 1000 and out of range.
            Assert.Equal(ConstraintCheckEnum.GradientOutOfRange, Check((d, c) => { }, endIL: 99250));
            // The full-bore velocity of 2.113 m/s exceeds a 2.0 limit.
            Assert.Equal(ConstraintCheckEnum.VelocityOutOfRange, Check((d, c) => c.MaxVelocity = 2.0));
            // The start is now only 500 below ground, less than the 600 minimum.
            Assert.Equal(ConstraintCheckEnum.LessThanMinDepth, Check((d, c) => { }, startIL: 99500, endIL: 99000));
            // The end lies 950 deep, beyond a 900 maximum.
            Assert.Equal(ConstraintCheckEnum.MoreThanMaxDepth, Check((d, c) => c.MaxDepth = 900));
            // Six times the catchment of the passing case.
            Assert.Equal(ConstraintCheckEnum.PeakFlowHigherThanCapacity, Check((d, c) => d.CulmulativeCA = 3.0));
            // The 40 box fails its dimension check.
            Assert.Equal(ConstraintCheckEnum.DimensionNotOK, Check((d, c) => d.H = 40));

            // Half round 600 mm deep at its end: wall H1 = 600 - 150 = 450 may be at most
            // H1Ratio x W1.
            var halfRound = new HalfRound(End(Sump("A", 0, 100000), 99400), End(Sump("B", 50000, 99500), 98900),
                new Params.Drain.HalfRoundDrain(), Rain(0), "") { W1 = 450, W2 = 300, H1Ratio = 0.5 };
            // H1 is 450, which is more than 0.5 x 450 = 225; with a ratio of 1 the limit is 450
            // and the wall passes.
            Assert.False(DranetSystemDesign.isH1OK(halfRound));
            halfRound.H1Ratio = 1;
            Assert.True(DranetSystemDesign.isH1OK(halfRound));
        }

        [Fact]
        public void DrainLeavingASumpBelowNoIncomingDrainFailsTheNetwork()
        {
            // XA arrives at A at 99200; AB leaves A higher, at 99300.
            Sump x = Sump("X", -50000, 100250), a = Sump("A", 0, 100000), b = Sump("B", 50000, 99750);
            Drain xa = Box("XA", End(x, 99600), End(a, 99200), 0.5, 450), ab = Box("AB", End(a, 99300), End(b, 98800), 0.5, 450);
            var drains = new List<Drain> { xa, ab };
            drains.ForEach(d => { d.CulmulativeCA = 0.5; d.Gradient = 0.01; });

            // The overall status takes the status of the failing branch, while XA itself stays OK.
            var result = DranetSystemDesign.IsOK(Constraints(drains, Constraint()), drains, true);

            Assert.Equal(ConstraintCheckEnum.OK, result.BranchStatus[xa]);
            Assert.Equal(ConstraintCheckEnum.IncomingILsLower, result.BranchStatus[ab]);
            Assert.Equal(ConstraintCheckEnum.IncomingILsLower, result.OveralStatus);
        }

        [Fact]
        public void ConstraintConversionGetsNoVelocityLimitsWithoutADongle()
        {
            // The velocity limits come back only through the dongle; with none they are 0 and
            // every velocity fails.
            var conversion = new ConvertConstraint(new Params.Design(), new Params.Drain.DrainTypes());

            conversion.Generate();

            var constraint = conversion.ConstraintResult;
            Assert.Equal("3204", conversion.FileID);
            Assert.Equal((0.0, 0.0), (constraint.MinVelocity, constraint.MaxVelocity));
            // The rest converts from the design settings: m to mm, 1 in 50 to 0.02.
            Assert.Equal((1200.0, 6000.0, 0.02), (constraint.MinimumCoverCulvert, constraint.MaxDepth, constraint.MaxGroundLevelGradient));
            Assert.Equal(CascadingOptionEnum.AlwaysDont, constraint.CascadingDrainApply);
        }
    }
}
