using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using Xunit;

namespace DALSARIO.BrivoVik.Tests
{
    public class ProjectFileTests
    {
        private static Project Reopen(Project saved)
        {
            // A fresh project reads the file, so nothing can come from the saved instance's
            // memory.
            var opened = Project.Create();
            opened.OpenProject(saved.FilePath);
            return opened;
        }

        [Fact]
        public void AProjectIsSavedAndOpenedAgainWithItsRoadsJunctionsAndSiteData()
        {
            var project = Roads.WithJunction();
            var major = project.RoadStrings[0];
            project.CurrentRoadString = major;
            new HorzCurveFacade(project, major.HorzCurves[0]).DesignRadius = 150;
            // The third vertical point puts a curve at the second.
            project.AddVtPoint("V0", 0, 10);
            project.AddVtPoint("V1", 200, 14);
            project.AddVtPoint("V2", major.GetLength(), 12);
            project.AddCrossSection(major, 50, 20, 25);
            project.Boundaries.Add(new List<PointD> { new PointD(-10, -10), new PointD(410, -10), new PointD(410, 210), new PointD(-10, 210) }, 0.5, 0.2);
            project.SurveyorPoints.ImportSurveyorPoints(new[] { new Point3D(0, 0, 9000), new Point3D(400000, 0, 9500), new Point3D(0, 200000, 9800) }, true);
            project.AddIPTableDefinition("R1", new PointD(5, 6));
            project.Minor = 1000;
            project.SaveProject();
            // Saving also writes a sharing file beside the project, named with
            // RoadPlatformSharingExt.
            Assert.True(File.Exists(Path.ChangeExtension(project.FilePath, Project.RoadPlatformSharingExt)));

            var opened = Reopen(project);
            Assert.Equal(project.FilePath, opened.FilePath);
            Assert.Equal(1000, opened.Minor);
            Assert.Equal(new PointD(5, 6), opened.HorzDetIPTableLocation["R1"].Location);
            // These are the major and the minor road built by Roads.WithJunction.
            Assert.Equal(2, opened.RoadStrings.Count);
            var road = opened.RoadStrings[0];
            Assert.Equal(major.HorzIPPoints.Select(p => (p.Mark, p.E, p.N)), road.HorzIPPoints.Select(p => (p.Mark, p.E, p.N)));
            Assert.Equal(2, road.HorzLines.Count);
            var curve = Assert.Single(road.HorzCurves);
            // Same, not Equal: the curve's LineIn must be the reopened road's own line object.
            Assert.Same(road.HorzLines[0], curve.LineIn);
            Assert.Equal(150, curve.DesignRadius);
            Assert.Equal(major.HorzLines[0].TerrainType.ID, road.HorzLines[0].TerrainType.ID);
            // The length is computed again on opening, so it is compared to 6 decimals.
            Assert.Equal(major.GetLength(), road.GetLength(), 6);
            Assert.Equal(major.RoadOffsets2.GetLeftOffsets().Select(o => (o.ID, o.Type, o.OffsetStart)),
                road.RoadOffsets2.GetLeftOffsets().Select(o => (o.ID, o.Type, o.OffsetStart)));
            // The elevations come back in the order the points were added.
            Assert.Equal(new[] { 10.0, 14, 12 }, road.VertPoints.Select(p => p.Elevation));
            Assert.Equal(major.VertCurves[0].K, Assert.Single(road.VertCurves).K, 6);
            Assert.Equal(50, Assert.Single(road.GetCustomCrossSection()).Chainage, 6);

            var junction = Assert.IsType<JunctionT>(Assert.Single(opened.Junctions));
            Assert.Equal("J1", junction.Mark);
            // The junction must point at the reopened road objects, not at the saved ones.
            Assert.Same(road, junction.MajorRoad);
            Assert.Same(opened.RoadStrings[1], junction.MinorRoad);
            Assert.Equal(100, junction.IntersectionChainage, 6);

            var boundary = Assert.Single(opened.Boundaries.List);
            // The boundary was added without a mark, so it is expected back as "Zone 1".
            Assert.Equal("Zone 1", boundary.Mark);
            Assert.Equal(4, boundary.Points.Count);
            Assert.Equal(new[] { 9000.0, 9500, 9800 }, opened.SurveyorPoints.List.Select(p => p.Z));
        }
    
        /// <summary>A file of the earlier format: one crossfall rate per line and the old road widths.</summary>
        private static string OldFile(string offsetClass)
        {
            // The type attribute holds an assembly-qualified type name that selects the width
            // class.
            string Offset(string id, double offset) =>
                $"<RoadOffset id='{id}' offset='{offset}' laneType='carriageway' type='{offsetClass}'><reference />"
                + $"<offset>{offset}</offset><offset2>{offset}</offset2></RoadOffset>";
            var path = Roads.NewPath();
            File.WriteAllText(path, "<RoadProject State='None'><FileVersion>1.0</FileVersion><Roads><Road><String id='4' mark='old'>"
                + "<IPPoint Mark='A'><E>0</E><N>0</N></IPPoint><IPPoint Mark='B'><E>300</E><N>0</N></IPPoint>"
                + "<IPLine First='0' Second='1'><DesignStandardID>U2</DesignStandardID><LocationType>Urban</LocationType>"
                + "<Category>LocalStreet</Category><TerrainType>0</TerrainType><UserDesignSpeed>40</UserDesignSpeed>"
                + "<SuperelevationRate>0.03</SuperelevationRate></IPLine>"
                + "<RoadWidths>" + Offset("L1", -3.5) + Offset("R1", 3.5) + "</RoadWidths></String></Road></Roads></RoadProject>");
            return path;
        }

        [Fact]
        public void FilesOfTheEarlierFormatAreReadAndUnknownWidthClassesRefused()
        {
            // CarriageWay is given as the width class, which the reader accepts.
            var path = OldFile(typeof(CarriageWay).AssemblyQualifiedName);
            var project = Project.Create();
            project.OpenProject(path);
            Assert.Equal(path, project.FilePath);
            var road = Assert.Single(project.RoadStrings);
            Assert.Equal(("old", 4), (road.Mark, road.ID));
            var line = Assert.Single(road.HorzLines);
            // The single superelevation rate of 0.03 is read as a crossfall of -0.03 on both
            // sides.
            Assert.Equal((-0.03, -0.03), (line.CrossfallRateLeft, line.CrossfallRateRight));
            Assert.Equal(40, line.UserDesignSpeed);
            // Each old offset becomes a carriageway on its side, 3.5 m wide along the whole road.
            var left = Assert.Single(road.RoadOffsets2.GetLeftOffsets());
            // EndChainage 300 is the length from A (0,0) to B (300,0).
            Assert.Equal(("L1", RoadOffsetBaseEx.CarriageWayID, 3.5, 300.0), (left.ID, left.Type, left.OffsetStart, left.EndChainage));
            Assert.Equal("R1", Assert.Single(road.RoadOffsets2.GetRightOffsets()).ID);

            // A type that is not a width class, here string, makes the file fail with an
            // XmlException.
            Assert.Throws<XmlException>(() => Project.Create().OpenProject(OldFile(typeof(string).AssemblyQualifiedName)));
        }
    }
}
