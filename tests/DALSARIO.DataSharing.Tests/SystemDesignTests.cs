using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute;
using Xunit;

namespace DALSARIO.DataSharing.Tests
{
    /// <summary>
    /// The singly connected system design with its invert-level minimisation: chain by chain from
    /// the heads down, each chain a linear program that keeps the inverts as high as the rules let.
    /// </summary>
    public class SystemDesignTests
    {
        // Flat ground at 10.0: A-B (50 m) and D-B (30 m) join at B, B-C (40 m) runs to the outlet C.
        private static Dictionary<string, Pipe> Network()
        {
            Manhole a = new Manhole("A", 10), b = new Manhole("B", 10), c = new Manhole("C", 10), d = new Manhole("D", 10);
            return new List<Pipe> { new Pipe("B-C", b, c, 40), new Pipe("A-B", a, b, 50), new Pipe("D-B", d, b, 30) }.ToDictionary(p => p.Mark);
        }

        [Fact]
        public void InvertLevelsAreMinimisedChainByChainAtTheFlattestGradient()
        {
            var pipe = Network();
            var design = new PipeDesign(pipe.Values.ToList());

            design.Design();

            Assert.Equal(DesignStatusEnum.OK, design.Status);
            // Heads at the 1.0 m cover, every pipe at 1 in 100; B-C starts at the lower inflow,
            // A-B's 9.0 - 0.5 = 8.5, not D-B's 9.0 - 0.3 = 8.7.
            Assert.All(pipe.Values, p => Assert.Equal(0.01, p.Gradient, 9));
            Assert.Equal(9.0, pipe["A-B"].StartIL, 6);
            Assert.Equal(9.0, pipe["D-B"].StartIL, 6);
            Assert.Equal(8.7, pipe["D-B"].EndIL, 6);
            Assert.Equal(8.5, pipe["B-C"].StartIL, 6);
            Assert.Equal(8.1, pipe["B-C"].EndIL, 6);
            Assert.Equal(8.5, design.NodeMaxInvertLevel[pipe["A-B"].EndNode].InvertLevel, 6);
        }

        [Fact]
        public void LockedLevelsAndFixedGradientsAreKeptAndAGradientOutOfRangeFailsTheDesign()
        {
            var pipe = Network();
            // A locked at 8.0 (below the cover limit) and D-B held at 1 in 1000, flatter than allowed.
            pipe["A-B"].StartNodeIL.Iterate = false;
            pipe["A-B"].StartNodeIL.InvertLevel = 8.0;
            pipe["D-B"].FixGradient = true;
            pipe["D-B"].Gradient = 0.001;
            var design = new PipeDesign(pipe.Values.ToList());

            design.Design();

            Assert.Equal(8.0, pipe["A-B"].StartIL, 6);
            Assert.Equal(0.03, pipe["D-B"].StartIL - pipe["D-B"].EndIL, 6);
            Assert.Equal(DesignStatusEnum.Failed, design.Status);
            Assert.Equal("Gradient out of range", design.StatusDescription);
            Assert.All(pipe.Values, p => Assert.False(p.FixBranchSizeBecauseOK));
        }
    }
}
