using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.DataSharing.InfraDesign.Pump;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.DataSharing.Tests
{
    /// <summary>
    /// Pump curves (flow X, head Y): head = A + B * flow^C fitted through one or three duty points,
    /// otherwise read off a linear spline.
    /// </summary>
    public class PumpCurveTests
    {
        private static PumpCurve Curve(params double[] xy)
        {
            var points = new List<PointD>();
            for (int i = 0; i < xy.Length; i += 2)
                points.Add(new PointD(xy[i], xy[i + 1]));
            return new PumpCurve(points);
        }

        [Fact]
        public void CurveFittedThroughThreeDutyPointsGivesTheFlowAtAHead()
        {
            // Head = 40 - 0.1 flow^2 passes through (0, 40), (10, 30) and (20, 0).
            var curve = Curve(20, 0, 0, 40, 10, 30);

            Assert.True(curve.IsValid);
            Assert.False(curve.IsInterpolated);
            Assert.Equal(40, curve.A, 9);
            Assert.Equal(-0.1, curve.B, 9);
            Assert.Equal(2, curve.C, 9);
            Assert.Equal(15, curve.ComputeDischarge(17.5), 9);
        }

        [Fact]
        public void OneDutyPointIsWidenedToThreeAndOtherCountsAreInterpolated()
        {
            // (10, 30) gives shut-off head 40 at zero flow and zero head at flow 20: the curve above.
            var single = Curve(10, 30);
            Assert.Equal(-0.1, single.B, 9);
            Assert.Equal(15, single.ComputeDischarge(17.5), 9);

            var two = Curve(0, 40, 20, 0);
            Assert.True(two.IsInterpolated);
            Assert.Equal(5, two.ComputeDischarge(30), 9);
        }

        [Fact]
        public void RisingOrUnfittableCurvesAreInvalidAndGiveNoFlow()
        {
            // Head rising with flow, a flow given twice, and a fit refused for a shut-off head of zero.
            foreach (var curve in new[] { Curve(0, 30, 10, 40), Curve(0, 40, 10, 30, 10, 20), Curve(0, 0, 10, -5, 20, -10) })
            {
                Assert.False(curve.IsValid);
                Assert.Throws<InvalidOperationException>(() => curve.ComputeDischarge(20));
            }
        }

        [Fact]
        public void CurveIsReadBackAsWrittenAndAnUnknownVersionIsRefused()
        {
            var stream = new MemoryStream();
            Curve(0, 40, 10, 30, 20, 0).Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new PumpCurve();
            read.Deserialize(new BinaryReader(stream));

            Assert.Equal(3, read.Count());
            Assert.Equal(15, read.ComputeDischarge(17.5), 9);

            var wrongVersion = new MemoryStream(BitConverter.GetBytes(2));
            Assert.Throws<FormatException>(() => new PumpCurve().Deserialize(new BinaryReader(wrongVersion)));
        }
    }
}
