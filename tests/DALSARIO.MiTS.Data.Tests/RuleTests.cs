using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;
using DALSARIO.MiTS.Data.Engine.RoadDrainage;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using Xunit;

namespace DALSARIO.MiTS.Data.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Where two drains cross, the one expected above (upper) is compared with the one below:
        /// a gap under the 300 mm clearance is a clash, a lower drain found above is a slope
        /// warning, and overlapping boxes intersect. Drains are 700 mm tall, inverts less 50 mm.
        /// </summary>
        [Theory]
        [InlineData(12, 10, VerticalClashStatus.NoClash, 1300, GeneralClashStatus.NoClash)]
        [InlineData(10.9, 10, VerticalClashStatus.Clash, 200, GeneralClashStatus.Tolerance)]
        [InlineData(10, 12, VerticalClashStatus.SlopeWarning, 1300, GeneralClashStatus.Tolerance)]
        [InlineData(10, 10.9, VerticalClashStatus.SlopeWarning | VerticalClashStatus.Clash, 200, GeneralClashStatus.Tolerance)]
        [InlineData(10, 10.2, VerticalClashStatus.Intersect, -500, GeneralClashStatus.Clash)]
        public void CrossingIsJudgedByTheGapBetweenUpperAndLower(double upper, double lower, VerticalClashStatus state, double clearance, GeneralClashStatus status)
        {
            var check = new PipeVerticalClash(Net.AlongX("U", 0, upper), Net.AlongY("L", 0, lower), 300);
            check.Analyse();
            var clash = check.Clashes.Single();
            Assert.Equal((state, status), (clash.State, clash.ClashStatus));
            Assert.Equal(clearance, clash.VerticalClearance, 6);
        }

        [Fact]
        public void DrainsMeetingAtANodeAreAJunctionNotAClash()
        {
            var a = Net.Node("A", -10000, 0);
            var b = Net.Node("B", 0, 0);
            var c = Net.Node("C", 0, 10000);
            var drains = new IPipeClash[] { Net.Clash(Net.Drain("D1", a, b, 10, 10)), Net.Clash(Net.Drain("D2", b, c, 10, 10)) };
            Assert.Empty(Net.Analyse(drains).GetAllClashInfo());
            // A drain with nodes of its own crossing D2 is checked against it.
            var clash = (PipeClash)Net.Analyse(drains.Append(Net.AlongX("D3", 5000, 10)).ToList()).GetAllClashInfo().Single();
            Assert.Equal(new[] { "D2", "D3" }, new[] { clash.ClashEntity1.EnMark, clash.ClashEntity2.EnMark }.OrderBy(m => m));
        }

        /// <summary>
        /// A manhole 1.2 m across (1.0 m inside) at a distance from a 600 mm drain (700 mm
        /// outside): inner walls crossing, outer walls crossing, a gap within the 600 mm clearance,
        /// and out of reach.
        /// </summary>
        [Theory]
        [InlineData(700, HorzClashStatus.Node_Pipe_Clash_Physical)]
        [InlineData(850, HorzClashStatus.Node_Pipe_Clash_OuterCollar)]
        [InlineData(1000, HorzClashStatus.Node_Pipe_OK)]
        [InlineData(1600, null)]
        public void ManholeNearADrainIsGradedByWhichWallsMeet(double distance, HorzClashStatus? status)
        {
            var result = Net.Analyse(new IPipeClash[] { Net.AlongX("D1", 0, 10) }, new IManhole[] { new TestManhole("M1", 0, distance, 1200, 8) });
            Assert.Equal(status, result.ManholePipe.SingleOrDefault()?.ClashInfo.Status);
        }

        [Fact]
        public void ManholeIsCheckedAgainstPipesAboveItsBottomOfOtherNetworksOnly()
        {
            var drain = new IPipeClash[] { Net.AlongX("D1", 0, 10) };
            int Run(IEnumerable<IPipeClash> pipes, IEnumerable<IPipeClash> drains, IEnumerable<IPipeClash> sewers, double bottom) =>
                new EntityCollisionAlgorithm(pipes, drains, sewers, new IManhole[] { new TestManhole("M1", 0, 0, 1200, bottom) }, null, 600, new NumericalIDGenerator()).Compute().Item2.Count();

            // Standing on a water pipe or a drain, it clashes; on a sewer, the pipe is its own.
            Assert.Equal(1, Run(drain, null, null, 8));
            Assert.Equal(1, Run(null, drain, null, 8));
            Assert.Equal(0, Run(null, null, drain, 8));
            // The drain's top (10.65 m) lies below a manhole bottom of 11 m: it passes under.
            Assert.Equal(0, Run(null, drain, null, 11));
        }

        [Fact]
        public void DrainLevelFollowsItsInverseGradientOrElseItsFall()
        {
            // 20 m falling 1 m: a gradient of 1 in 20, so 0.5 m down at 10 m, less the 50 mm wall.
            var drain = Net.Drain("D1", Net.Node("A", 0, 0), Net.Node("B", 20000, 0), 10, 9);
            Assert.Equal(9450, Net.Clash(drain).InvertLevelAt(10000), 6);
            drain.InverseGradient = 100;
            Assert.Equal(9850, Net.Clash(drain).InvertLevelAt(10000), 6);
        }

        [Fact]
        public void FlatRoadEdgeIsOneDrainOrTwoWhenClosed()
        {
            var square = new List<Point3D> { new Point3D(0, 0, 5), new Point3D(10, 0, 5), new Point3D(10, 10, 5), new Point3D(0, 10, 5) };
            // Open: one run from the first point to the last, 30 m.
            var open = new DrainLine3D { Points = square }.GetDrains(1, 50).Single();
            Assert.Equal(new Point3D(0, 10, 5), open.Points.Last());
            // Closed: split at the first point and halfway round, 20 m each way.
            var closed = new DrainLine3D { Points = square, IsClosed = true }.GetDrains(1, 50).ToList();
            Assert.Equal(2, closed.Count);
            Assert.All(closed, d => Assert.Equal(new Point3D(10, 10, 5), d.Points.Last()));
            // Fewer than two points give nothing.
            Assert.Empty(new DrainLine3D { Points = square.Take(1).ToList() }.GetDrains(1, 50));
        }

        [Fact]
        public void ClosedRoadEdgeTurningAcrossTheJoinIsSplitThere()
        {
            // A 20 m square, level at 10 m from (0, 10) round to (10, 0), down to 8 m at (20, 10)
            // and back up: the high turn lies at (0, 10), across the join of its end and start.
            var xyz = new[] { (0, 0, 10), (10, 0, 10), (20, 0, 9), (20, 10, 8), (20, 20, 9), (10, 20, 10), (0, 20, 10), (0, 10, 10) };
            var line = new DrainLine3D { Points = xyz.Select(p => new Point3D(p.Item1, p.Item2, p.Item3)).ToList(), IsClosed = true };
            var drains = line.GetDrains(1, 50).ToList();
            Assert.Equal(2, drains.Count);
            Assert.All(drains, d => Assert.Equal(new Point3D(20, 10, 8), d.Points.Last()));
        }

        private static JunctionPoint Corner(double x, double y) =>
            new JunctionPoint(new JunctionGeometryElement { Inner = new IntersectionPoint { IntersectionPoint = new Point3D(x, y, 5) } }, false);

        private static RoadDrainPart Part(EndPoint from, EndPoint to, IDrainDimension type, params double[] xy) =>
            new RoadDrainPart(from, to, new RoadGeometry(Enumerable.Range(0, xy.Length / 2).Select(i => new GeometryItem(i, new Point3D(xy[2 * i], xy[2 * i + 1], 5))))) { DrainType = type };

        [Fact]
        public void ClosedDrainChainGivesEachRunOnce()
        {
            List<DrainLine3D> Loop(IDrainDimension second)
            {
                var (a, b) = (Corner(0, 0), Corner(10, 10));
                return new RoadDrainParts(new List<RoadDrainPart> { Part(a, b, new BoxDrain(), 0, 0, 10, 0, 10, 10), Part(b, a, second, 10, 10, 0, 10, 0, 0) }).GetDrainLines().ToList();
            }

            // Unbroken: one closed line round the square, each corner once and the start again at
            // the end.
            var closed = Loop(new BoxDrain()).Single();
            Assert.Equal((true, 5), (closed.IsClosed, closed.Points.Count));
            // Broken where the drain type changes: the first run is joined onto the last, not
            // given again on its own.
            Assert.Equal(5, Loop(new VShapeDrain()).Single().Points.Count);
        }

        [Fact]
        public void DrainWalkedFromARoadEndStopsShortOfThatEnd()
        {
            var part = Part(Corner(0, 0), new RoadEndPoint(20), new BoxDrain(), 0, 0, 20, 0);
            part.Reverse = true;
            var line = new RoadDrainParts(new List<RoadDrainPart> { part }).GetDrainLines().Single();
            Assert.Equal(new[] { new Point3D(19.5, 0, 5), new Point3D(0, 0, 5) }, line.Points);
        }

        /// <summary>Runs deferred work at once, as when no action is going on.</summary>
        private class NoAction : IActionMonitor
        {
            public bool IsInAction => false;
            public void ExecuteAfterAction(System.Action action) => action();
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }

        [Fact]
        public void UserSetGroundLevelWithoutAProviderIsValid()
        {
            var node = new DrainNode { GroundLevel = 12, UserDefinedGroundLevel = true };
            Assert.True(new Verification.GroundLevelVerification(node, null, new NoAction()).IsValidGroundLevel);
        }
            /// <summary>
        /// Ground that rises 1 m for every 10 m of x, only where levels are loaded.
        /// </summary>
        private class Slope : IGroundLevelProvider
        {
            public bool IsAvailable { get; set; }
            public double LevelAt(PointD point, EW3D.Engine.Inquiry.ZValueProviders.HeightPreference preference) => point.X / 10000;
            public List<double> LevelAt(List<PointD> pts, EW3D.Engine.Inquiry.ZValueProviders.HeightPreference preference) => pts.Select(p => p.X / 10000).ToList();
            public event System.EventHandler LevelChanged;
            public void Change() => LevelChanged?.Invoke(this, System.EventArgs.Empty);
        }

        [Fact]
        public void OverlandSlopeIsThePercentRiseFromStartToEnd()
        {
            var ground = new Slope();
            var slope = new Engine.OverlandSlopeCompute(ground);
            var changes = 0;
            slope.DataChanged += (s, e) => changes++;

            // 50 m along x: 5 m up is 10 %, back down -10 %; no length, no slope.
            Assert.Equal(10, slope.GetSlope(new LineD(new PointD(0, 0), new PointD(50000, 0))), 9);
            Assert.Equal(-10, slope.GetSlope(new LineD(new PointD(50000, 0), new PointD(0, 0))), 9);
            Assert.Equal(0, slope.GetSlope(new LineD(new PointD(1, 1), new PointD(1, 1))));
            // Listeners hear of a level change only once levels are available.
            ground.Change();
            ground.IsAvailable = true;
            ground.Change();
            Assert.Equal(1, changes);
        }
    }
}
