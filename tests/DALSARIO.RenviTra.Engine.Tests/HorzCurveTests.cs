using System;
using System.IO;
using DALSARIO.Parameters.Road;
using Xunit;

namespace DALSARIO.RenviTra.Engine.Tests
{
    public class HorzCurveTests
    {
        // 90° right turn, A(0,0) - B(0,500) - C(500,500).
        private static HorzCurve Curve(int speed, double radius, out RoadString road)
        {
            road = Roads.Road(Roads.Standards(), 1, speed, radius, 0, 0, 0, 500, 500, 500);
            return (HorzCurve)road.HorzCurves[0];
        }

        [Fact]
        public void SpiralCurveIsComputedFromRadiusAndDesignSpeed()
        {
            var curve = Curve(60, 300, out var road);

            // The 6% table gives a 28 m runoff for 60 km/h and R 300; it becomes both spirals.
            Assert.Equal(28, curve.SpiralIn.Length, 6);
            Assert.Equal(28, curve.SpiralOut.Length, 6);
            Assert.False(curve.IsLeftTurning);
            Assert.Equal(Math.PI / 2, curve.DeviationAngle, 9);
            // Spiral angle L/2R on each side; arc plus spirals is R·Δ + L.
            Assert.Equal(28 / 600.0, curve.SpiralIn.Curvature, 9);
            Assert.Equal(300 * Math.PI / 2 + 28, curve.Length, 6);
            // P ≈ L²/24R, K ≈ L/2 - L³/240R², T = (R + P)·tan(Δ/2) + K.
            Assert.Equal(0.10888, curve.SpiralIn.P, 4);
            Assert.Equal(13.99898, curve.SpiralIn.K, 4);
            Assert.Equal(314.1079, curve.TangentLengthIn, 3);
            Assert.Equal(1000 - 2 * curve.TangentLengthIn + curve.Length, road.Length, 6);

            var output = curve.Calculate();
            Assert.Equal(300, output.Radius);
            Assert.Equal(28, output.SpiralLengthIn, 6);
            Assert.Equal(300.10888 * Math.Sqrt(2) - 300, output.ExternalDistance, 3);
        }

        [Fact]
        public void RadiusAndSpeedAreHeldToTheDesignStandard()
        {
            var curve = Curve(60, 300, out _);
            // Rural 60 km/h needs R ≥ 115.
            Assert.Equal(115, curve.MinRadius);
            curve.DesignRadius = 50;
            Assert.Equal(115, curve.DesignRadius);

            // R4 on flat terrain allows 90 km/h; speeds are rounded to tens.
            curve.UserDesignSpeed = 120;
            Assert.Equal(90, curve.UserDesignSpeed);
            curve.UserDesignSpeed = 64;
            Assert.Equal(60, curve.UserDesignSpeed);

            // At 20 km/h there is no minimum, and a radius of 0 is kept finite.
            curve.UserDesignSpeed = 20;
            curve.DesignRadius = 0;
            Assert.Equal(1, curve.DesignRadius);
        }

        [Fact]
        public void SpiralLengthFollowsTheCalculationType()
        {
            var curve = Curve(60, 300, out var road);
            Roads.Prepared(road);

            // Fixed: the table length times the lane adjustment factor (4 lanes: 1.5).
            road.RoadOffsets2.AddCarriageway(RoadOffsetDirection.Left, "cw3", road.GetLength(), 3.5, 0);
            road.RoadOffsets2.AddCarriageway(RoadOffsetDirection.Right, "cw4", road.GetLength(), 3.5, 0);
            Assert.Equal(4, road.NrOfLanes);
            Assert.Equal(42, curve.SpiralIn.Length, 6);

            // Max. relative gradient: width × e% × factor / gradient = 3.5 × 4.6 × 1.5 / 0.6.
            curve.SpiralIn.SpiralCalculationType = SpiralCalculation.MaxRelativeGradient;
            Assert.Equal(3.5 * 4.6 * 1.5 / 0.6, curve.SpiralIn.Length, 6);

            // A defined length of 0 removes the spiral: a simple curve with T = R·tan(Δ/2).
            curve.SpiralIn.DefinedLength = 0;
            curve.SpiralOut.DefinedLength = 0;
            Assert.Equal(0, curve.SpiralIn.Length);
            Assert.Equal(300, curve.TangentLengthIn, 6);
            Assert.Equal(300 * Math.PI / 2, curve.Length, 6);
        }

        private static HorzCurve Reloaded(RoadString road, IRoadStandards stds)
        {
            var copy = new RoadString(stds);
            using (var ms = new MemoryStream())
            {
                road.Serialize(new BinaryWriter(ms));
                ms.Position = 0;
                copy.Deserialize(new BinaryReader(ms));
            }
            return (HorzCurve)copy.HorzCurves[0];
        }

        [Fact]
        public void SpiralWithoutDefinedLengthStillFollowsTheCurveAfterReload()
        {
            var stds = Roads.Standards();
            var curve = Reloaded(Roads.Prepared(Roads.Road(stds, 1, 60, 300, 0, 0, 0, 500, 500, 500)), stds);
            Assert.Equal(28, curve.SpiralIn.Length, 6);
            curve.DesignRadius = 200;
            Assert.Equal(Curve(60, 200, out _).SpiralIn.Length, curve.SpiralIn.Length, 6);
        }

        [Fact]
        public void RateOfCentripetalAccelerationIsSavedAndLoaded()
        {
            var stds = Roads.Standards();
            var road = Roads.Prepared(Roads.Road(stds, 1, 60, 300, 0, 0, 0, 500, 500, 500));
            ((HorzCurve)road.HorzCurves[0]).RateOfIncreaseOfCentripetalAcceleration = 2;
            Assert.Equal(2, Reloaded(road, stds).RateOfIncreaseOfCentripetalAcceleration);
        }
    }
}
