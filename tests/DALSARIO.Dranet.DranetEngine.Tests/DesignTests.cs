using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.NodeBranchCompute;
using Xunit;
using static DALSARIO.Dranet.DranetEngine.Tests.Network;

namespace DALSARIO.Dranet.DranetEngine.Tests
{
    /// <summary>
    /// Network design: drains sized from the dimension table and laid by linear programming,
    /// normal runs and cascading runs.
    /// </summary>
    public class DesignTests
    {
        [Fact]
        public void DrainsInSeriesAreSizedFromTheTableAndLaidToCarryTheirPeakFlow()
        {
            // A -> B -> C, 50 m each, ground falling 1 in 200 from 100.000 m. Each drain drains
            // 0.5 ha at 100 mm/h: AB carries 0.5 x 100 / 360 = 0.138889 m3/s, BC 0.277778 m3/s.
            Sump a = Sump("A", 0, 100000), b = Sump("B", 50000, 99750), c = Sump("C", 100000, 99500);
            var drains = new List<Drain> { Box("AB", End(a), End(b), 0.5), Box("BC", End(b), End(c), 0.5) };
            var design = Design(drains, Constraint());

            design.Design();

            Assert.Equal(DesignStatusEnum.OK, design.Status);
            Box ab = (Box)drains[0], bc = (Box)drains[1];
            // 300 x 300 carries AB even at 1 in 50: A = 0.25 x 0.3 = 0.075 m2, P = 0.8 m, R =
            // 0.09375 m, Q = 0.075 x 0.20637 x 0.14142 / 0.013 = 0.1684 m3/s < BC's 0.2778, so BC
            // takes the next size, 450 x 450 (A = 0.18 m2, P = 1.25 m, R = 0.144 m).
            Assert.Equal(300, ab.W);
            Assert.Equal(450, bc.W);
            Assert.Equal(450, bc.H);
            // Each is laid at the gradient that makes it run full to the freeboard: v = Q / A,
            // S = (n v / R^(2/3))^2.
            //   AB: v = 0.138889 / 0.075 = 1.851852 m/s, S = (0.013 x 1.851852 / 0.206370)^2 = 0.0136083
            //   BC: v = 0.277778 / 0.18  = 1.543210 m/s, S = (0.013 x 1.543210 / 0.274731)^2 = 0.0053324
            Assert.Equal(1.851852, ab.VelocityReal(), 5);
            Assert.Equal(1.543210, bc.VelocityReal(), 5);
            Assert.Equal(0.0136083, ab.GradientReal, 7);
            Assert.Equal(0.0053324, bc.GradientReal, 7);
            // The head sits at the 600 mm minimum depth and BC carries on from AB's end.
            Assert.Equal(99400, ab.StartIL, 3);
            Assert.Equal(99400 - 50000 * 0.0136083, ab.EndIL, 0);
            Assert.Equal(ab.EndIL, bc.StartIL, 6);
            Assert.Equal(98452.97, bc.EndIL, 2);
            Assert.Null(ab.CascadeDrainInfo);
            Assert.Same(drains, design.Result.DrainList);
        }

        [Fact]
        public void SteepDrainsInSeriesAreCascadedInStepsOfTheSetDrop()
        {
            // Ground falls 1 in 12.5, faster than the 1 in 20 that Auto allows, so both drains
            // cascade with 500 mm drops. Minimum depth 300 mm, so each head sits at ground - 300.
            Sump a = Sump("A", 0, 100000), b = Sump("B", 50000, 96000), c = Sump("C", 100000, 92000);
            var drains = new List<Drain> { Box("AB", End(a), End(b), 0.5), Box("BC", End(b), End(c), 0.5) };
            var constraint = Constraint(CascadingOptionEnum.Auto);
            constraint.MinDepthValue = 300;

            Design(drains, constraint).Design();

            Box ab = (Box)drains[0], bc = (Box)drains[1];
            Assert.Equal(300, ab.W);
            Assert.Equal(450, bc.W);
            // The gradient between steps is bisected (to 1e-5) for the flattest that still carries
            // the flow: just above the full-bore 0.0136083 and 0.0053324 above.
            Assert.InRange(ab.Gradient, 0.0136083, 0.0136183);
            Assert.InRange(bc.Gradient, 0.0053324, 0.0053424);
            Assert.True(ab.DrainCapacity >= ab.PeakFlowM3s && bc.DrainCapacity >= bc.PeakFlowM3s);
            // AB: from 99700 to at most 96000 - 300 (its height) = 95700, a fall of 4000; the
            // slope gives 50000 x 0.01361 = 681, so ceil(3319 / 500) = 7 steps of 50000 / 7 mm.
            var abSteps = ab.CascadeDrainInfo;
            Assert.Equal(7, abSteps.StepNumber);
            Assert.Equal(50000 / 7.0, abSteps.StepLength, 6);
            Assert.Equal(99700, ab.StartIL, 6);
            Assert.Equal(99700 - 7 * (50000 / 7.0 * ab.Gradient + 500), ab.EndIL, 6);
            // BC starts at AB's end (95519.3, below 96000 - 450) and falls to at most 92000 - 450:
            // (95519.3 - 91550 - 50000 x 0.005337) / 500 = 7.4, so 8 steps.
            Assert.Equal(ab.EndIL, bc.StartIL, 6);
            Assert.Equal(8, bc.CascadeDrainInfo.StepNumber);
            Assert.Equal(bc.StartIL - 8 * (6250 * bc.Gradient + 500), bc.EndIL, 6);
            Assert.Equal(bc.CascadeDrainInfo.Gradient, bc.GradientReal);
        }

        [Fact]
        public void DesignThatCannotMeetTheVelocityLimitFailsAndSaysWhy()
        {
            // Even the flattest gradient (1 in 200) runs the largest box faster than 0.5 m/s.
            Sump a = Sump("A", 0, 100000), b = Sump("B", 50000, 99750);
            var drains = new List<Drain> { Box("AB", End(a), End(b), 0.5) };
            var constraint = Constraint();
            constraint.MaxVelocity = 0.5;
            var design = Design(drains, constraint);

            design.Design();

            Assert.Equal(DesignStatusEnum.Failed, design.Status);
            Assert.Equal("Velocity out of range", design.StatusDescription);
            Assert.Equal(750, ((Box)drains[0]).W);
        }
    }
}
