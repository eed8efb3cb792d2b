using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;
using DALSARIO.MiTS.Data.Engine.RoadDrainage;
using Xunit;

namespace DALSARIO.MiTS.Data.Tests
{
    /// <summary>
    /// One test per job of the MiTS project that loads under Mono. The Project itself, its
    /// Analysis, the older-file import and ClashAnalysisParams (its layers) hold WPF colours
    /// (PresentationCore), which Mono can't load; the clash jobs run through the two passes that
    /// ClashAnalysis.Run joins.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void CrossingDrainsAtTheSameLevelAreReportedAndTheSameDrainsApartAreNot()
        {
            ClashResult Run(double offsetOfSecond) =>
                Net.Analyse(new IPipeClash[] { Net.AlongX("D1", 0, 10), Net.AlongY("D2", offsetOfSecond, 10) });

            // Both at invert 10 m: the boxes overlap where they cross, at (0, 0), the middle of the two
            // inverts less the 50 mm wall.
            var crossing = Run(0);
            var clash = (PipeClash)crossing.GetAllClashInfo().Single();
            Assert.Equal((VerticalClashStatus.Intersect, GeneralClashStatus.Clash, "1"), (clash.State, clash.ClashStatus, clash.Identifier));
            Assert.Equal(new Point3D(0, 0, 9950), clash.Location);
            Assert.Equal(new[] { "Drain D1", "Drain D2" }, new[] { clash.ClashEntity1.ToString(), clash.ClashEntity2.ToString() }.OrderBy(m => m));

            // Moved 50 m aside, the same drains don't cross.
            Assert.Empty(Run(50000).GetAllClashInfo());
        }

        [Fact]
        public void ManholeStandingOnADrainIsAHorizontalClash()
        {
            ClashResult Run(double x) =>
                Net.Analyse(new IPipeClash[] { Net.AlongX("D1", 0, 10) }, new IManhole[] { new TestManhole("M1", x, 0, 1200, 8) });

            // The manhole (1.2 m across, bottom at 8 m) stands on the drain's line, above its bottom.
            var clash = Run(0).ManholePipe.Single();
            Assert.Equal((HorzClashStatus.Node_Pipe_Clash_Physical, GeneralClashStatus.Clash, "1"), (clash.ClashInfo.Status, clash.ClashStatus, clash.Identifier));
            Assert.Equal("Manhole M1", clash.ClashEntity1.ToString());
            // 20 m away it is out of the drain's reach.
            Assert.Empty(Run(20000).GetAllClashInfo());
        }

        [Fact]
        public void RoadEdgeDrainIsSplitFromItsHighPointDownToBothEnds()
        {
            // A road edge 60 m long rising to a crest at 30 m.
            var line = new DrainLine3D
            {
                Points = new List<Point3D> { new Point3D(0, 0, 10), new Point3D(30, 0, 11), new Point3D(60, 0, 10) },
                LeftOfRoad = true,
            };

            // Drains of at most 20 m, nodes at least 1 m apart: each 30 m side is two drains running
            // down from the crest; the side walked downhill starts 1.01 m past the crest.
            var drains = line.GetDrains(1, 20).ToList();
            Assert.Equal(4, drains.Count);
            Assert.All(drains, d => Assert.True(d.Points.First().Z > d.Points.Last().Z));
            Assert.Equal(new[] { 15, 15, 14.495, 14.495 }, drains.Select(d => System.Math.Round(d.Points.First().ToPointD().Distance(d.Points.Last().ToPointD()), 3)));
            Assert.Equal(new[] { true, true, false, false }, drains.Select(d => d.OffsetLeft));
        }

        [Fact]
        public void GroundAlongALineIsCutFromTheTerrainMesh()
        {
            // 100 m x 100 m of ground rising 0.1 in x, as two triangles split on the diagonal.
            var terrain = CGAPINet.ElementCoordinate3D.ConvertToElemCoord(
                new Plane3D(new Point3D(0, 0, 0), new Point3D(100000, 0, 10000), new Point3D(100000, 100000, 10000)),
                new Plane3D(new Point3D(0, 0, 0), new Point3D(100000, 100000, 10000), new Point3D(0, 100000, 0)));

            // A line from x 10 m to 90 m at y 50 m crosses the diagonal at x 50 m: one piece on each
            // triangle, cut to the line, with the ground's heights.
            var pieces = new Engine.MeshCut(terrain).GetIntersections(new LineD(new PointD(10000, 50000), new PointD(90000, 50000)))
                .Select(l => l.StartPoint.X < l.EndPoint.X ? l : new Line3D(l.EndPoint, l.StartPoint)).OrderBy(l => l.StartPoint.X).ToList();
            Assert.Equal(new[] { (10000d, 1000d, 50000d, 5000d), (50000d, 5000d, 90000d, 9000d) },
                pieces.Select(l => (Round(l.StartPoint.X), Round(l.StartPoint.Z), Round(l.EndPoint.X), Round(l.EndPoint.Z))));
        }

        [Fact]
        public void RoadPlatformsEditedInTheEarthworksAreFlaggedUntilTheRoadMakesThemAgain()
        {
            EW3D.Data.Entities.Platform Square(double x) => new EW3D.Data.Entities.Platform(new Polygon3D(new List<Point3D>
                { new Point3D(x, 0, 5), new Point3D(x + 10000, 0, 5), new Point3D(x + 10000, 10000, 5), new Point3D(x, 10000, 5) }));
            var earthworks = new EW3D.Data.Entities.PlatformCollection();
            var road = new Road.Data.RoadPlatforms();
            var tracker = new Platforms(earthworks, road);
            var made = new[] { Square(0), Square(20000) };
            road.AddRange(made);
            earthworks.AddRange(made);
            Assert.False(tracker.IsRoadPlatformChanged);

            // Removing one of them from the earthworks is a change; so is editing one.
            earthworks.Remove(made[0]);
            Assert.True(tracker.IsRoadPlatformChanged);
            road.Clear();
            Assert.False(tracker.IsRoadPlatformChanged);
            Assert.Empty(earthworks);

            var again = Square(40000);
            road.Add(again);
            again.PavementThickness = 0.3;
            Assert.True(tracker.IsRoadPlatformChanged);
        }

        [Fact]
        public void RoadDrainsEditedOrRemovedFromTheNetworkAreFlagged()
        {
            var drains = new Library.Mvvm.DataStructures.ObservableCollectionEx<DraNet.Data.Drain>();
            var nodes = new Library.Mvvm.DataStructures.ObservableCollectionEx<DraNet.Data.INode>();
            var a = Net.Node("A", 0, 0);
            var b = Net.Node("B", 50000, 0);
            var drain = Net.Drain("D1", a, b, 10, 9);
            nodes.AddRange(new[] { a, b });
            drains.Add(drain);
            var tracker = new RoadDrains(drains, nodes) { Drains = new[] { drain }, Nodes = new DraNet.Data.INode[] { a, b } };

            // Drains of the user's own come and go unnoticed; removing the road's drain is a change.
            drains.Add(Net.Drain("D2", b, Net.Node("C", 50000, 50000), 9, 8));
            Assert.False(tracker.IsChanged);
            drains.Remove(drain);
            Assert.True(tracker.IsChanged);

            // Setting the road's drains again starts afresh; editing one is a change.
            tracker.Drains = new[] { drain };
            Assert.False(tracker.IsChanged);
            drain.InverseGradient = 100;
            Assert.True(tracker.IsChanged);
        }

        /// <summary>
        /// The project's change monitor, as MiTSProjectFactory makes it for an opened or new project,
        /// with the program's monitor data and action monitor.
        /// </summary>
        [WindowsFact]
        public void EditingAModuleEntityMarksTheProjectChangedUntilItIsSaved()
        {
            var project = new Project();
            var node = Net.Node("N1", 0, 0);
            project.Drainage.Nodes.Add(node);
            var data = new Common.VM.Various.ProjectMonitorData();
            new ChangeMonitor(project, data, new Common.VM.Actions.ActionMonitor(new Library.ActionsManager.ActionManager()));
            Assert.False(data.IsDirty);

            node.GroundLevel = 21;
            Assert.True(data.IsDirty);
            // What Save and Save As do once the file is written.
            data.OnSaved();
            Assert.False(data.IsDirty);
        }

        private static double Round(double value) => System.Math.Round(value, 6);
    }
}
