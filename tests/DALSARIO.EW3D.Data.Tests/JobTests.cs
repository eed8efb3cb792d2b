using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Import.SurveyPoint;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.XML;
using DALSARIO.Utilities.Measurements;
using DALSARIO.VectorDrawUtilities.WinForm;
using VectorDraw.Professional.vdFigures;
using Xunit;

namespace DALSARIO.EW3D.Data.Tests
{
    /// <summary>
    /// One test a job. Under Mono the Project class itself does not load (its parameters hold WPF
    /// colours) and the terrain mesh needs WPF weak events, so the jobs run on the parts of the
    /// project that the program hands to them.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void SurveyPointsFromACsvFileGoIntoTheProjectInMillimetres()
        {
            var file = Site.TempFile("E,N,Level\n1.5,2,10\n3,4,11.25\n");
            var importer = new TextSourceImporter(d => new Site.SplitParser(d), Unit.Millimeter);
            var rows = importer.Read(',', file).ToList();
            var fields = new[]
            {
                new Field("Field 1") { Type = FieldType.Easting, Unit = Unit.Meter },
                new Field("Field 2") { Type = FieldType.Northing, Unit = Unit.Meter },
                new Field("Field 3") { Type = FieldType.Elevation, Unit = Unit.Meter },
            };
            var surveyPoints = new SurveyPointDatabase { { "Ground", new SurveyPointCollection(importer.Import(rows.Skip(importer.SkipLine), fields)) } };
            File.Delete(file);

            Assert.Equal(new[] { (1500.0, 2000.0, 10000.0), (3000.0, 4000.0, 11250.0) }, surveyPoints["Ground"].Select(p => (p.X, p.Y, p.Z)));
        }

        [Fact]
        public void PlatformsAndBoundariesAreSavedAndLoadedBack()
        {
            // The program's serializer: XML, with the earthworks type mappings for older files.
            var serializer = new Serializer<XContainer, XContainer>(new XMLSerializationConfig(), null, new LegacyMapping(new LegacyTypeMappings().Definitions));
            var platforms = new PlatformCollection { new Entities.Platform(new Polygon3D(new List<Point3D> { new Point3D(0, 0, 5), new Point3D(10, 0, 5), new Point3D(10, 10, 6), new Point3D(0, 10, 6) })) { Mark = "P1", PavementThickness = 0.2, Type = Entities.PlatformType.Pond } };
            var boundaries = new BoundaryCollection { new Entities.Boundary(new[] { new PointD(0, 0), new PointD(20, 0), new PointD(20, 20) }) { Mark = "B1", TopSoilDepth = 0.15 } };
            var file = Path.GetTempFileName();

            serializer.Write(platforms, file);
            var platform = serializer.Read<PlatformCollection>(file).Single();
            serializer.Write(boundaries, file);
            var boundary = serializer.Read<BoundaryCollection>(file).Single();
            File.Delete(file);

            Assert.Equal(("P1", 0.2, Entities.PlatformType.Pond), (platform.Mark, platform.PavementThickness, platform.Type));
            Assert.Equal(platforms[0].Points, platform.Points);
            Assert.Equal(4, platform.EdgeCount);
            Assert.Equal(("B1", 0.15, 3), (boundary.Mark, boundary.TopSoilDepth, boundary.Shape.PCount));
        }

        [Fact]
        public void ZonesOfAnOlderProjectKeepTheirDesiredCutFillWhenSavedAndLoaded()
        {
            // The older project writes and reads its zones through Boundaries.
            var zones = new Boundaries(null);
            zones.Add(new List<PointD> { new PointD(0, 0), new PointD(20, 0), new PointD(20, 20) }, 1.5, 0.2);
            var stream = new MemoryStream();
            zones.Serialize(new BinaryWriter(stream));
            stream.Position = 0;

            var loaded = new Boundaries(null);
            loaded.Deserialize(new BinaryReader(stream));

            Assert.Equal(("Zone 1", 1.5, 0.2), (loaded[0].Mark, loaded[0].DesiredCutFill, loaded[0].TopsoilDepth));
        }

        [Fact]
        public void VolumeReportOfAPadShowsItsCutAndFill()
        {
            // The pad at z 5 m meets the ground along x = 50 m: cut = 60 * integral 50..80 of
            // (0.1x - 5) dx = 2700 m^3, and the fill is the same by symmetry.
            var summary = Site.VolumeReport(new DALSARIO.Parameters.Parameter(), new Dictionary<PolygonD, Boundary>()).Summary;

            Assert.Equal(2700, summary["BankCut_Tag"], 3);
            Assert.Equal(2700, summary["BankFill_Tag"], 3);
            Assert.Equal(0, summary["ExportImport_Tag"], 3);
        }

        [Fact]
        public void CutSectionOfTheGroundAgainstALevelSurfaceIsDrawnWithItsCutAndFill()
        {
            var vdraw = new VDraw();
            var view = new CutSectionView(vdraw, new CutSectionParams { DetailingLayers = new DALSARIO.Parameters.EW3D.Detail(), ZInterval = 1000 });
            var presenter = new CutSectionPresenter(Site.SlopingTerrain(), Site.Surface(x => 5000), null, view);
            var line = new LineD(new PointD(10000, 50000), new PointD(90000, 50000));

            presenter.Generate(new List<LineD> { line });
            presenter.ViewCutLine(new[] { Tuple.Create(line, "A") }, new PointD(1, 1));

            var figures = vdraw.Doc.Model.Entities.ToList();
            Assert.Equal("A", figures.OfType<vdText>().Single(t => t.Layer.Name == "Text_SectionTitle").TextString);
            // The level surface crosses the ground half way, so cut and fill areas match.
            var cut = figures.OfType<vdText>().Single(t => t.TextString.StartsWith("Cut Area=")).TextString.Substring(9);
            var fill = figures.OfType<vdText>().Single(t => t.TextString.StartsWith("Fill Area=")).TextString.Substring(10);
            Assert.Equal(cut, fill);
            // Half of the 80 m line is cut, rising to 4 m: 80 m2, laid out on the plan length.
            Assert.Equal("80.00m\u00b2", cut);
            Assert.Single(figures.OfType<vdPolyhatch>(), h => h.Layer.Name == "Solid_LocalHatchFill1");
            Assert.Single(figures.OfType<vdPolyhatch>(), h => h.Layer.Name == "Solid_LocalHatchFill2");
            // The table's values stand on their own rows: the ground levels on the EXISTING LEVEL row.
            var row = figures.OfType<vdText>().Single(t => t.TextString == "EXISTING LEVEL").InsertionPoint.y;
            Assert.Equal(new[] { "1.00", "9.00" }, figures.OfType<vdText>().Where(t => t.Layer.Name == "Text_Text" && Math.Abs(t.InsertionPoint.y - row) < 1).Select(t => t.TextString));
        }
    }
}
