using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.BrivoVik.UIEditor;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using Xunit;

namespace DALSARIO.BrivoVik.Tests
{
    /// <summary>The earthworks side of a road project: boundaries, survey points, platforms.</summary>
    public class SiteTests
    {
        /// <summary>
        /// Corners run anticlockwise from the origin.
        /// </summary>
        private static List<PointD> Square(double size) =>
            new List<PointD> { new PointD(0, 0), new PointD(size, 0), new PointD(size, size), new PointD(0, size) };

        [Fact]
        public void ABoundarysPointsAreEditedInThePointListDialog()
        {
            var project = Roads.NewProject();
            Assert.True(project.Boundaries.Add(Square(100), 0.5, 0.2));
            var facade = new BoundaryFacade(project, project.Boundaries[0]);

            object edited = null;
            Roads.Answer(() => edited = new PointListUIEditor().EditValue(new Roads.Context(facade), null, facade.Points),
                "Points", dialog =>
                {
                    var grid = Roads.Find<DataGridView>(dialog).Single();
                    // Boundary points are plain X, Y pairs, so the Z column is hidden.
                    Assert.False(grid.Columns["Z"].Visible);
                    // Row 2 is the corner (100, 100), and the cells hold text.
                    Assert.Equal("100", grid.Rows[2].Cells["Y"].Value);
                    grid.Rows[2].Cells["Y"].Value = "150";
                    Roads.Find<Button>(dialog).First(b => b.Text == "OK").PerformClick();
                });
            // The boundary's corner changes only once the returned list is assigned through the
            // facade.
            facade.Points = (List<PointD>)edited;
            Assert.Equal(new PointD(100, 150), project.Boundaries[0].Points[2]);
            // Editing a cell adds no row.
            Assert.Equal(4, project.Boundaries[0].Points.Count);
        }

        [Fact]
        public void ASelfIntersectingBoundaryIsRefusedAndRemovalsTakeOnlyTheBoundariesPresent()
        {
            var project = Roads.NewProject();
            // The edges (0, 0)-(100, 100) and (100, 0)-(0, 100) cross at (50, 50).
            var bowTie = new List<PointD> { new PointD(0, 0), new PointD(100, 100), new PointD(100, 0), new PointD(0, 100) };
            bool added = true;
            var shown = Roads.Messages(() => added = project.Boundaries.Add(bowTie, 0, 0));
            Assert.False(added);
            Assert.Equal("Boundary cannot self intersect!", Assert.Single(shown));

            project.Boundaries.Add(Square(10), 0, 0);
            project.Boundaries.Add(Square(20), 0, 0);
            // Marks are numbered from 1 in the order added. The refused bow tie takes no number.
            Assert.Equal(new[] { "Zone 1", "Zone 2" }, project.Boundaries.List.Select(b => b.Mark));
            var first = project.Boundaries[0];
            // A boundary listed twice is removed once, and the boundary not listed stays.
            project.Boundaries.Remove(new List<EW3D.Data.Boundary> { first, first });
            Assert.Equal("Zone 2", Assert.Single(project.Boundaries.List).Mark);
        }

        [Fact]
        public void SurveyPointsGiveTheGroundUnderTheRoadsWhosePlatformsAreCutAndFilledOnlyWithALicence()
        {
            var project = Roads.WithJunction();
            project.CurrentRoadString = project.RoadStrings[0];
            new HorzCurveFacade(project, project.RoadStrings[0].HorzCurves[0]).DesignRadius = 150;
            foreach (var road in project.RoadStrings)
            {
                project.CurrentRoadString = road;
                project.AddVtPoint("V0", 0, 10);
                project.AddVtPoint("V1", road.GetLength(), 10);
            }
            // Ground rising 5 mm per metre eastwards from 9 m; survey points are in millimetres.
            var survey = new List<Point3D>();
            // The grid runs from −100 m to 500 m east and from −100 m to 300 m north, in 50 m
            // steps, so it covers both roads.
            for (int x = -100; x <= 500; x += 50)
                for (int y = -100; y <= 300; y += 50)
                    survey.Add(new Point3D(x * 1000, y * 1000, 9000 + x * 5));
            project.SurveyorPoints.ImportSurveyorPoints(survey, true);
            Assert.NotNull(project.ZValueLocator);
            // At x = 100 m the ground is 9000 + 100·5 = 9500 mm.
            Assert.Equal(9500, project.GetGroundValue(new PointD(100000, 0)), 6);

            Assert.True(Roads.Verification(project, vertical: true).Verify());
            // Once vertical verification has run, the road carries ground levels from the survey.
            Assert.True(project.RoadStrings[0].HasGroundLevelValues);

            project.GenPlatforms(true);
            var platforms = project.GetRawPlatformsPoly();
            // Platforms come roads first, then the junction.
            Assert.Equal(new[] { "road1", "road2", "J1" }, platforms.Keys);
            Assert.All(platforms.Values, list => Assert.NotEmpty(list));
            // The export keeps every raw platform point.
            Assert.Equal(platforms.Values.Sum(l => l.Count), project.Export3DPlatform(true).Sum(p => p.Definition.Count));

            // No dongle: the cut and fill is not generated and the analysis fails.
            Assert.NotEqual(VerificationEnum.OK, project.Analyze(out string status));
            Assert.Equal(ProjectStateEnum.Fail, project.State);
            Assert.False(project.IsAnalyzed);
        }
    }
}
