using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void AreaAndPavementVolumeComeFromTheBoundary()
        {
            var platform = Shapes.Square();
            platform.PavementThickness = 0.3;

            Assert.Equal(100, platform.PlatformArea, 9);
            Assert.Equal(30, platform.PavementVolume, 9);
            Assert.Equal(100, platform.PolyBound().Area, 9);
        }

        [Fact]
        public void ConstructorRefusesOneRatioMissing()
        {
            var pts = Shapes.Square().PtList;
            Assert.Throws<Exception>(() => new Platform(pts, new List<CutFillRatio>(), new List<AutoSlopeLimitingInfo>(), new List<StartEndWallHeight>()));
        }

        [Fact]
        public void CutFillRatioIsThatOfTheEdgeCrossedNearestTheChosenEnd()
        {
            var platform = Shapes.Square();
            // Crosses the bottom edge (0) and the top edge (2).
            var section = new LineD(new PointD(5, -5), new PointD(5, 15));

            Assert.Equal(1, platform.GetCutFillRatio(section, true).CutRatio);
            Assert.Equal(3, platform.GetCutFillRatio(section, false).CutRatio);
            Assert.Throws<Exception>(() => platform.GetCutFillRatio(new LineD(new PointD(20, 0), new PointD(30, 0)), true));
        }

        [Fact]
        public void EdgeDictionariesFindEachEdgeInEitherDirection()
        {
            var platform = Shapes.Square();
            var rightEdgeReversed = new LineD(new PointD(10, 10), new PointD(10, 0));

            Assert.Equal(2, platform.CutFillRatioDic[rightEdgeReversed].CutRatio);
            Assert.Equal(4, platform.EdgeSlopeDesign.Count);
            Assert.Equal(SlopeStartHeightConfig.UseNeigbor, platform.WallHeightDict[rightEdgeReversed].SlopeStartHeight);
        }

        [Fact]
        public void HeightsComeFromThePlaneThroughTheCornersThatHaveOne()
        {
            var platform = Shapes.Square();
            platform.PtList[1] = new Point3D(10, 0, 20);
            platform.PtList[2] = new Point3D(10, 10, 20);
            platform.PtList.Add(new Point3D(5, 12, double.MaxValue));

            Assert.Equal(15, platform.GetZ(new PointD(5, 5)), 9);
            Assert.Equal(25, platform.GetPt3D(new PointD(15, 5)).Z, 9);
            Assert.True(platform.IsCompletePlan());
            Assert.False(new Platform { PtList = { new Point3D(0, 0, 1), new Point3D(1, 0, 1), new Point3D(1, 1, double.PositiveInfinity) } }.IsCompletePlan());
        }

        [Fact]
        public void PavementOffsetLowersThePlatformWhateverItsWinding()
        {
            foreach (var clockwise in new[] { false, true })
            {
                var platform = Shapes.Square(10, clockwise);
                platform.PavementThickness = 0.2;

                var lowered = (Platform)platform.PavementOffsetPlatform();

                Assert.NotSame(platform, lowered);
                Assert.All(lowered.PtList, pt => Assert.Equal(9.8, pt.Z, 9));
                Assert.All(platform.PtList, pt => Assert.Equal(10, pt.Z));
            }
            var flat = Shapes.Square();
            Assert.Same(flat, flat.PavementOffsetPlatform());
            var wall = new Platform(new List<Point3D> { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 0, 5) },
                Enumerable.Repeat(new CutFillRatio(), 3).ToList(), new List<AutoSlopeLimitingInfo>(), new List<StartEndWallHeight>());
            Assert.Throws<Exception>(() => wall.CreateOffsetPlatfrom(1));
        }

        [Fact]
        public void RetainingWallRaisesTheEdgeByItsSetting()
        {
            var platform = Shapes.Square();
            platform.WallHeight[0] = new StartEndWallHeight(1, 2);
            platform.WallHeight[1] = new StartEndWallHeight(SlopeStartHeightConfig.UseAbsHeight, new WallHeightInfo(), new WallHeightInfo(5, 6));
            var bottom = new LineD(new PointD(0, 0), new PointD(10, 0));
            var right = new LineD(new PointD(10, 0), new PointD(10, 10));
            var top = new LineD(new PointD(10, 10), new PointD(0, 10));

            var relative = platform.GetLineRetainingWall(bottom);
            var absolute = platform.GetLineRetainingWall(right);

            Assert.Equal((11.0, 12.0), (relative.StartPoint.Z, relative.EndPoint.Z));
            Assert.Equal((5.0, 6.0), (absolute.StartPoint.Z, absolute.EndPoint.Z));
            Assert.Equal(10, platform.GetLineRetainingWall(top).EndPoint.Z, 9);
        }

        [Fact]
        public void NearestPointIsOnThePlatformElseOnTheNearestEdgeWall()
        {
            var platform = Shapes.Square();

            var hit = platform.NearestPtOnPlatform(new Line3D(new Point3D(4, 6, 20), new Point3D(4, 6, 0)));
            // A level line beside the platform meets the wall over the left edge first.
            var beside = platform.NearestPtOnPlatform(new Line3D(new Point3D(-5, 5, 20), new Point3D(15, 5, 20)));

            Assert.Equal((4.0, 6.0, 10.0), (hit.Value.X, hit.Value.Y, Math.Round(hit.Value.Z, 9)));
            Assert.Equal(0, beside.Value.X, 9);
            Assert.Equal(20, beside.Value.Z, 9);
        }

        [Fact]
        public void EffectivePlatformConvertsIntoAPlatformWithOneWallPerEdge()
        {
            var square = Shapes.Square();
            var effective = new EffectivePlatform { PtList = square.PtList, CutFillRatios = square.CutFillRatios, SlopeDesigns = square.SlopeDesigns };

            var platform = effective.Convert();

            Assert.Equal(4, platform.WallHeight.Count);
            Assert.Equal(square.PtList, platform.PtList);
            Assert.Equal(10, effective.GetLine(new LineD(new PointD(20, 20), new PointD(30, 30))).EndPoint.Z, 9);
        }
    }
}
