using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using Xunit;

namespace DALSARIO.BrivoVik.Tests
{
    public class RoadProjectTests
    {
        [Fact]
        public void ARoadWithACurveAndAJunctionIsBuiltThroughItsFacadesAndValidated()
        {
            var project = Roads.WithJunction();
            var major = project.RoadStrings[0];
            var minor = project.RoadStrings[1];

            // Three clicks give two lines and a curve at the middle IP, with the project's defaults.
            Assert.Equal(2, major.HorzLines.Count);
            var curve = Assert.Single(major.HorzCurves);
            // The curve sits at the middle IP, the second of the three clicks.
            Assert.Same(major.HorzIPPoints[1], curve.SecondPoint);
            Assert.Equal("U1", curve.DesignStandardID);

            project.CurrentRoadString = major;
            var curveFacade = new HorzCurveFacade(project, curve);
            // A radius set through the facade is written to the curve and must break no
            // validation.
            curveFacade.DesignRadius = 150;
            Assert.Equal(150, curve.DesignRadius);
            Assert.Empty(curveFacade.GetBrokenValidation());

            var junction = Assert.IsType<JunctionT>(Assert.Single(project.Junctions));
            Assert.Equal("J1", junction.Mark);
            Assert.Same(major, junction.MajorRoad);
            Assert.Same(minor, junction.MinorRoad);
            // The junction is at the end of the minor road, not at its start.
            Assert.False(junction.AtStartOfMinor);
            // The minor road, which stopped 2 m short, now ends on the major road's centreline.
            Assert.Equal(new PointD(100, 0), minor.HorzIPPoints.Last().ToPointD());
            var junctionFacade = new JunctionTFacade(project, junction);
            junctionFacade.LHS.Radius = 12;
            // The facade's left-hand side maps to LeftRadius.MainRadius.
            Assert.Equal(12, junction.LeftRadius.MainRadius);

            var verification = Roads.Verification(project);
            // The errors form the failure message, so a failing run shows what broke.
            Assert.True(verification.Verify(), string.Join("\n", verification.GetErrors()));
            Assert.True(verification.HorizontalAlignmentPass);
            Assert.True(verification.RoadWidthVerificationPass);
            // Verify also marks both roads as analysed.
            Assert.True(major.IsAnalysedHorizontalAlignment && minor.IsAnalysedRoadWidth);
        }
    }
}
