using System.Collections.Generic;
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Geometry;
using Xunit;
using static DALSARIO.Dranet.DranetEngine.Tests.Network;
using Params = DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.DranetEngine.Tests
{
    /// <summary>
    /// Sumps join drains: flow, catchment and time of concentration pass down through them.
    /// </summary>
    public class SumpFlowTests
    {
        // A -> C (60 m, 0.3 ha, 10 min overland) and B -> C (30 m, 0.2 ha, 5 min) join at C;
        // C -> D (60 m, 0.1 ha) takes 0.5 of what arrives.
        private static List<Drain> Junction(out Drain ac, out Drain bc, out Drain cd)
        {
            Sump a = Sump("A", 0, 100000), b = Sump("B", 60000, 100000), c = Sump("C", 60000, 99000), d = Sump("D", 120000, 98000);
            ac = Box("AC", End(a), End(c), 0, 450, Rain(0.3, 10));
            bc = Box("BC", End(b), End(c), 0, 450, Rain(0.2, 5));
            cd = Box("CD", End(c), End(d), 0, 450, Rain(0.1));
            b.Position = new PointD(60000, 30000);
            cd.PrevFlowRatio = 0.5;
            return new List<Drain> { cd, ac, bc };
        }

        [Fact]
        public void FlowsJoiningAtASumpAddUpDownstream()
        {
            var drains = Junction(out var ac, out var bc, out var cd);

            Design(drains, Constraint()).ComputeFlow();

            // Rational formula Q = CA i / 360 on the catchment drained so far: CD has 0.1 + 0.5 x
            // (0.3 + 0.2) = 0.35 ha, so 0.35 x 100 / 360 = 0.097222 m3/s.
            Assert.Equal(0.3, ac.CulmulativeCA, 9);
            Assert.Equal(0.35, cd.CulmulativeCA, 9);
            Assert.Equal(0.097222, cd.PeakFlowM3s, 6);
            // At the constant average velocity of 1 m/s a 60 m drain takes 1 minute: AC reaches
            // C at 10 + 1 = 11 min, BC at 5 + 0.5; CD starts from the later, 11 min.
            Assert.Equal(11, ac.RawTc, 9);
            Assert.Equal(5.5, bc.RawTc, 9);
            Assert.Equal(11, cd.PreviousConcentrationTime, 9);
            Assert.Equal(12, cd.Tc, 9);
        }

        [Fact]
        public void CumulativeMethodAddsTheShareOfUpstreamPeakFlows()
        {
            var drains = Junction(out var ac, out var bc, out var cd);

            Design(drains, Constraint(), cumulative: true).ComputeFlow();

            // 0.5 x (0.3 + 0.2) x 100 / 360 from upstream plus CD's own 0.1 x 100 / 360.
            Assert.Equal(0.5 * 0.5 * Intensity / 360, cd.PerviousPeakFlowM3s, 9);
            Assert.Equal(0.35 * Intensity / 360, cd.PeakFlowM3s, 9);
        }

        [Fact]
        public void ManningFlowMethodTimesADrainByItsOwnVelocity()
        {
            Sump a = Sump("A", 0, 100000), b = Sump("B", 60000, 99000);
            var drain = Box("AB", End(a), End(b), 0, 450, Rain(0.3, 0, Params.DrainFlowMethod.ManningEquation));
            drain.Gradient = 0.005;

            // 450 x 450 at 1 in 200: R = 0.144 m, v = 0.274731 x 0.070711 / 0.013 = 1.494342 m/s,
            // so 60 m takes 60 / 1.494342 / 60 = 0.669191 min.
            Assert.Equal(1.494342, drain.Velocity(), 6);
            Assert.Equal(0.669191, drain.CurrentDrainTime, 6);
        }

        [Fact]
        public void SumpsAreOneByMarkAndKeepTheirLevelsWhenSaved()
        {
            var sump = Sump("S1", 1500, 99250.5);
            sump.DepthBelowInvert = 300;
            var stream = new MemoryStream();
            sump.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new Sump();

            read.Deserialize(new BinaryReader(stream));

            Assert.Equal(sump, read);
            Assert.Equal(sump.GetHashCode(), read.GetHashCode());
            Assert.Equal(99250.5, read.GroundLevel);
            Assert.Equal(300, read.DepthBelowInvert);
            Assert.Equal(1500, read.Position.X);
            Assert.NotEqual(sump, Sump("S2", 1500, 99250.5));
        }
    }
}
