using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class SubPlatformTests
    {
        private static readonly Line3D Edge = new Line3D(new Point3D(0, 0, 0), new Point3D(8, 0, 0));

        private static SubPlatform2 Band(int layer, double smallSlope, PlatFormCondition condition)
        {
            return new SubPlatform2(condition)
            {
                WhichLayer = layer,
                SmallSlope = smallSlope,
                PlatformEdge = Edge,
                SlopeStartEdge = Edge,
                CutMaxH = 1,
                FillMaxH = 2,
                SlopeInMaxH = 3,
                SlopeOutOrIn = Direction.Out,
                CutFillOption = new CutFillRatio(2, 1.5, 4, AutoSlope.No, Direction.Out),
            };
        }

        private static string Types(double smallSlope, PlatFormCondition condition, params int[] layers)
        {
            return string.Join(" ", layers.Select(l => Band(l, smallSlope, condition).SubPlatformType));
        }

        [Fact]
        public void LayersCycleThroughSlopeBermAndDrain()
        {
            Assert.Equal("Slope Berm Slope", Types(0, PlatFormCondition.CutType, 0, 1, 2));
            // With small slopes the cycle is four layers; the berm and the drain swap places when
            // the band's condition is not that of its start edge.
            Assert.Equal("Slope Berm BermDrain Slope", Types(1, PlatFormCondition.CutType, 0, 1, 2, 4));
            Assert.Equal("BermDrain Berm", Types(1, PlatFormCondition.FillType, 1, 2));
            Assert.Equal(SubPlatformType.Auxiliary, new SubPlatform2 { SubPlatformType = SubPlatformType.Auxiliary }.SubPlatformType);
        }

        [Fact]
        public void PlanReachIsHeightTimesRatioOfTheBandsKind()
        {
            var cut = Band(0, 0, PlatFormCondition.CutType);
            var fill = Band(0, 0, PlatFormCondition.FillType);
            fill.SlopeOutOrIn = Direction.Boundary;
            var slopeIn = Band(0, 0, PlatFormCondition.CutType);
            slopeIn.SlopeOutOrIn = Direction.In;

            Assert.Equal(new[] { 2, 3.0, 12 }, new[] { cut, fill, slopeIn }.Select(b => b.MaxPlanValue()));
        }

        [Fact]
        public void ArcsRunAlongTheStartEdgeOnEveryThirdLayer()
        {
            // Reach 2 along an 8 long edge: two half circles of radius 2.
            List<Arc> cutArcs = Band(0, 0, PlatFormCondition.CutType).GenerateArc();
            List<Arc> fillArcs = Band(3, 0, PlatFormCondition.FillType).GenerateArc();

            Assert.Equal(2, cutArcs.Count);
            Assert.All(cutArcs, a => Assert.Equal(2, a.Radius, 9));
            Assert.Equal(new PointD(6, 0), cutArcs[1].CenterPoint);
            Assert.Equal(2, fillArcs.Count);
            Assert.Equal(3, fillArcs[0].Radius, 9);
            Assert.Empty(Band(1, 0, PlatFormCondition.CutType).GenerateArc());
        }

        [Fact]
        public void MovedBandDrawsItsArcsAtItsNewPlace()
        {
            var band = Band(0, 0, PlatFormCondition.CutType);

            band.Move(new Point3D(10, 5, 0));

            Assert.Equal(new PointD(16, 5), band.GenerateArc()[1].CenterPoint);
        }

#pragma warning disable CS0618 // the old sub-platform still loads from older files
        [Fact]
        public void OldSubPlatformTellsCutFromFillByItsLinesAboveTheEdge()
        {
            var sub = new SubPlatform(new CutFillRatio(1.5, 2, 1, AutoSlope.No, Direction.Out))
            {
                PlatformEdge = new Line3D(new Point3D(0, 0, 4), new Point3D(8, 0, 4)),
                Line1 = new List<Point3D> { new Point3D(0, 3, 5), new Point3D(8, 3, 5) },
                Line2 = new List<Point3D> { new Point3D(0, 6, 7), new Point3D(4, 6, 7), new Point3D(8, 6, 7) },
            };
            Assert.Equal(PlatFormCondition.FillType, sub.PlatformCondition);

            sub.Radius = 3;

            Assert.Equal(PlatFormCondition.CutType, sub.PlatformCondition);
            Assert.Equal(4.5, sub.MaxPlanValue());
            Assert.Same(sub.Line1, sub.GetBaseLinePts());
            Assert.Equal(2, sub.GetTopLines().Count);
            sub.CutFillOption = new CutFillRatio(1.5, 2, 1, AutoSlope.No, Direction.In);
            Assert.Equal(PlatFormCondition.FillType, sub.PlatformCondition);
        }
#pragma warning restore CS0618
    }
}
