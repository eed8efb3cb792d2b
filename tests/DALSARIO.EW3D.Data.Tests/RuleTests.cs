/*
 * Tests of earthworks rules, covering how survey points are imported, how the volume report's
 * figures respond to boundaries and parameters, and how platforms, walls, slopes and ponds are
 * built and drawn. Survey-point import goes through a temp file: rows are read and leading rows
 * are skipped, then the rest are mapped by a shared field list. The volume tests compare summary
 * and detail figures from one report helper against the pad's known cut of 2700 m^3. Each test
 * builds its own inputs, and only the field list is shared, read-only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DALSARIO.EW3D.Data.Import.SurveyPoint;
using DALSARIO.EW3D.Data.Import.SurveyPoint.CombinedText;
using DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors;
using DALSARIO.EW3D.EWReport.AutoslopeDraw;
using DALSARIO.EW3D.EWReport.RetainingWall;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities.Measurements;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace DALSARIO.EW3D.Data.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// The three columns are read as easting, ignored and elevation, all in metres, so an
        /// imported point never gets a northing from the file.
        /// </summary>
        private static readonly Field[] EastNorthLevel =
        {
            new Field("Field 1") { Type = FieldType.Easting, Unit = Unit.Meter },
            new Field("Field 2") { Type = FieldType.Ignore },
            new Field("Field 3") { Type = FieldType.Elevation, Unit = Unit.Meter },
        };

        /// <summary>
        /// Writes the text to a temp file, reads comma-split rows, notes how many leading rows the
        /// importer chose to skip and imports only the rest. The finally block deletes the file
        /// even when Import throws, as it does for the text value below.
        /// </summary>
        private static List<Entities.SurveyPoint> Import(string text, out int skipped)
        {
            var file = Site.TempFile(text);
            try
            {
                var importer = new TextSourceImporter(d => new Site.SplitParser(d), Unit.Meter);
                var rows = importer.Read(',', file).ToList();
                // SkipLine is read only after Read has seen the rows; the rows before that count
                // are never passed to Import.
                skipped = importer.SkipLine;
                return importer.Import(rows.Skip(skipped), EastNorthLevel).ToList();
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CsvImportSkipsLeadingTextRowsLeavesIgnoredColumnsAndRejectsTextInData()
        {
            // "E,N,Z" and "m,m,m" are both text, so two rows are skipped before the numeric row
            // 1,2,3.
            var points = Import("E,N,Z\nm,m,m\n1,2,3\n", out var skipped);
            Assert.Equal(2, skipped);
            // The northing column is ignored, so Y keeps its default.
            Assert.Equal((1.0, 0.0, 3.0), (points.Single().X, points.Single().Y, points.Single().Z));

            // Every row is text, so nothing is left after the skipped rows and the result is empty
            // rather than an error.
            Assert.Empty(Import("E,N,Z\nnone,yet,here\n", out _));
            // Once numeric rows begin, a text value in a later data row makes Import throw
            // FormatException.
            Assert.Throws<FormatException>(() => Import("1,2,3\n4,5,x\n", out _));
        }

        [Fact]
        public void DrawingImportKeepsPointsOnTheLevelInterval()
        {
            var doc = new vdDocument();
            var layer = doc.Layers.Add("SP");
            // Two points at the same plan position on layer SP, at levels 0.3 and 0.35.
            foreach (var z in new[] { 0.3, 0.35 })
                doc.Model.Entities.AddItem(new VectorDraw.Professional.vdFigures.vdPoint { InsertionPoint = new gPoint(1, 2, z), Layer = layer });
            var options = new SurveyPointImportOptions(new[] { "SP" }) { SpType = SurveyorPointType.PointOnly, MinZ = double.MinValue, MaxZ = double.MaxValue, ZLevelInterval = 0.1 };

            // With a 0.1 level interval, only the 0.3 point comes back; 0.35 is dropped.
            Assert.Equal(new[] { 0.3 }, new VdDrawingSourceSurveyPointImporter().Import(doc, options).Select(p => p.Z));
        }

        [Fact]
        public void TwoDotlessLabelsFarApartOnOneSlantedRowAreNotJoinedIntoOneLevel()
        {
            // Labels on a row at 30 degrees: "123" and "456" join only when within 1 m of each other.
            var angle = Math.PI / 6;
            // Places "123" at the origin and "456" the given distance further along the 30 degree
            // row, with a joining distance of 1; the levels are sorted so the order of results
            // does not matter.
            IEnumerable<double> Levels(double apart) => new CombineTextImporter(new[]
            {
                new CombineTextUnit(new PointD(0, 0), angle, "123"),
                new CombineTextUnit(new PointD(apart * Math.Cos(angle), apart * Math.Sin(angle)), angle, "456"),
            }, 1, new TextProcessor(new TextPreProcessor(new string[0]))).Import().Select(p => p.Z).OrderBy(z => z);

            // 50 m apart is beyond the 1 m limit, so each label stays its own level; at 0.5 m they
            // join as 123.456.
            Assert.Equal(new[] { 123.0, 456.0 }, Levels(50));
            Assert.Equal(new[] { 123.456 }, Levels(0.5));
        }

        [Fact]
        public void DotlessLabelsThatClashInAChainAreDiscardedAsAmbiguous()
        {
            // "123" "456" "123" "456" 0.5 m apart on one row: no pair can be told from the others.
            var units = new[] { "123", "456", "123", "456" }.Select((label, i) => new CombineTextUnit(new PointD(i * 0.5, 0), 0, label)).ToArray();

            // Each inner label has a neighbour 0.5 m away on both sides, so every possible pair
            // clashes and all four are dropped.
            Assert.Empty(new CombineTextImporter(units, 1, new TextProcessor(new TextPreProcessor(new string[0]))).Import());
        }

        [Fact]
        public void AreaElementIsNotAddedAgainInsideAnExistingOne()
        {
            // The grid spans the two survey points, 0..100 in x and y.
            var grid = new Volume.GridSystem(0, 10, 0, 0, new[] { new Entities.SurveyPoint(0, 0, 0), new Entities.SurveyPoint(100, 100, 0) });
            grid.AddAreaElement(new PointD(25, 25));

            // The first element was added around (25, 25); a point at (26, 26) falls inside it, so
            // null comes back and the element count stays one.
            Assert.Null(grid.AddAreaElement(new PointD(26, 26)));
            Assert.Single(grid.AreaElements);
        }

        [Fact]
        public void TopsoilIsStrippedUnderThePadOrOverTheWholeBoundary()
        {
            // A 150 mm topsoil over the boundary 10..90 m around the 60 m pad.
            var boundaries = new Dictionary<PolygonD, Boundary>();
            var boundary = Site.Boundary("B1", 10000, 90000, 150);
            boundaries.Add(boundary.Poly, boundary);
            var parameter = new DALSARIO.Parameters.Parameter();

            // By default topsoil is stripped under the 60 m pad only: 60 x 60 x 0.15 = 540 m^3.
            // With PlatformArea the whole 80 m boundary is taken: 80 x 80 x 0.15 = 960 m^3.
            Assert.Equal(60 * 60 * 0.15, Site.VolumeReport(parameter, boundaries).Summary["SoilVolume_Tag"], 3);
            parameter.EW3DAnalysis.OglArea = OglArea.PlatformArea;
            Assert.Equal(80 * 80 * 0.15, Site.VolumeReport(parameter, boundaries).Summary["SoilVolume_Tag"], 3);
        }

        [Fact]
        public void APadOutsideEveryBoundaryIsReportedOutsideAndStripsNoTopsoil()
        {
            var boundaries = new Dictionary<PolygonD, Boundary>();
            // This boundary covers 85..95 m, which does not contain the pad. The pad's row is
            // therefore marked "not in boundary", its topsoil total is zero, and the cut is still
            // 2700.
            var boundary = Site.Boundary("B1", 85000, 95000, 150);
            boundaries.Add(boundary.Poly, boundary);

            var (summary, detail) = Site.VolumeReport(new DALSARIO.Parameters.Parameter(), boundaries);

            Assert.Contains(detail.Rows.Cast<DataRow>(), r => r["Zone"].ToString() == "not in boundary");
            var total = detail.Rows.Cast<DataRow>().Single(r => r["Tag"].ToString() == "Total_Tag");
            Assert.Equal(0.0, total["Topsoil stripping\n vol (m^3)"]);
            Assert.Equal(2700, summary["BankCut_Tag"], 3);
        }

        [Fact]
        public void BankFactorsTurnCutAndFillIntoTheExportFigure()
        {
            var parameter = new DALSARIO.Parameters.Parameter();
            parameter.EW3DBankFactor.SoilSwellFactor = 1.25;
            parameter.EW3DBankFactor.SoilShrinkFactor = 0.9;

            var summary = Site.VolumeReport(parameter, new Dictionary<PolygonD, Boundary>()).Summary;

            // Cut 2700 swells to 3375; fill 2700 needs 3000 before compaction.
            Assert.Equal(3375, summary["ExpandedCut_Tag"], 3);
            Assert.Equal(3000, summary["CompactFill_Tag"], 3);
            // The export figure is the swollen cut less the fill before compaction: 3375 - 3000 =
            // 375.
            Assert.Equal(375, summary["ExportImport_Tag"], 3);
        }

        [Fact]
        public void AClockwisePlatformIsStoredCounterClockwiseWithEachHeightAtItsCorner()
        {
            // The corners are listed clockwise; they are compared after sorting by X then Y, since
            // the stored order changes when the direction is reversed.
            var clockwise = new List<Point3D> { new Point3D(0, 0, 1), new Point3D(0, 10, 3), new Point3D(10, 10, 4), new Point3D(10, 0, 2) };

            var platform = new Entities.Platform(new Polygon3D(clockwise));

            Assert.Equal(PolyDirection.CounterClockwise, platform.Shape.Direction);
            Assert.Equal(clockwise.OrderBy(p => p.X).ThenBy(p => p.Y), platform.Points.OrderBy(p => p.X).ThenBy(p => p.Y));
            // The corners lie on the plane z = 1 + 0.1 x + 0.2 y.
            Assert.Equal(2.5, platform.GetZ(new PointD(5, 5)), 9);
        }

        [Fact]
        public void EmptyPlatformAndBoundaryListsHaveAnEmptyBox()
        {
            Assert.True(new Entities.PlatformCollection().BoundingBox.IsEmpty);
            Assert.True(new Entities.EffectivePlatformCollection().BoundingBox.IsEmpty);
            Assert.True(new Entities.BoundaryCollection().BoundingBox.IsEmpty);
        }

        [Fact]
        public void EditingTheSlopeOfAnEdgeBuiltWithoutOneLeavesOtherEdgesAlone()
        {
            // Both edges are built from an index and a point function, with no slope passed in.
            var first = new Entities.PlatformEdge(0, i => new PointD(i, 0));
            var second = new Entities.PlatformEdge(1, i => new PointD(i, 0));

            first.Slope.CutRatio = 1.5;

            // Setting the first edge's cut ratio must not change the second edge, which keeps 0.
            Assert.Equal(0, second.Slope.CutRatio);
        }

        [Fact]
        public void AFallingWallsPanelStartsWhereItsHeightEntersTheWallTypesRange()
        {
            // The wall falls from 32 m to 25 m; the highest default type ends at 30.001 m, so its
            // panel starts where the wall has come down to that height.
            var wall = new WallDefinition();
            // The top line falls 1 mm for each mm along x, from 32000 to 25000, so it is at 30001
            // when x = 1999; the base line runs at z 0.
            wall.AddSegment(new Line3D(new Point3D(0, 0, 32000), new Point3D(7000, 0, 25000)), new Line3D(new Point3D(0, 0, 0), new Point3D(7000, 0, 0)));

            var panel = wall.Apply(new RetainingStructures()).Single();

            Assert.Equal("Reinforced Earth Wall", panel.Item2.Name);
            // The panel's highest point is the type's upper limit, 30001, not the wall's 32000.
            Assert.Equal(30001, panel.Item1.PtList.Max(p => p.Z), 3);
        }

        [Fact]
        public void SlopeArcsBulgeTowardsATopLineFarFromTheBase()
        {
            // The top of the slope runs 20 m from its 100 m base; the 10 m arcs bulge towards it.
            var slope = new EWData.SubPlatform
            {
                Radius = 10,
                Line1 = new List<Point3D> { new Point3D(1000, 1000, 0), new Point3D(1100, 1000, 0) },
                Line2 = new List<Point3D> { new Point3D(1000, 1020, 10), new Point3D(1100, 1020, 10) },
            };

            // The base runs at y 1000 and the top line at y 1020; every arc's midpoint lies midway
            // between them at y 1010.
            var arcs = new CircleLineGenerator2().Generate(EWData.PlatFormCondition.CutType, slope);

            Assert.Equal(6, arcs.Count);
            Assert.All(arcs, arc => Assert.Equal(1010, arc.MidPoint.Y, 6));
        }

        [Fact]
        public void TheWaterOfASlopedPondCoversTheLineWhereItsSlopesMeetTheGround()
        {
            // An L-shaped pond 2 m deep in ground at 4 m, its slopes rising 3 m over 3 m: they meet
            // the ground 2 m out, and the water takes the hull of that line.
            List<Point3D> Outline(double z, params int[] xy) => Enumerable.Range(0, xy.Length / 2).Select(i => new Point3D(xy[2 * i] * 1000, xy[2 * i + 1] * 1000, z)).ToList();
            var inner = Outline(2000, 20, 20, 80, 20, 80, 50, 50, 50, 50, 80, 20, 80);
            var outer = Outline(5000, 17, 17, 83, 17, 83, 53, 53, 53, 53, 83, 17, 83);
            var pond = new EWData.Platform(inner, inner.Select(p => new EWData.CutFillRatio(1, 1, 1, EWData.AutoSlope.Yes, EWData.Direction.Out)).ToList(),
                inner.Select(p => new EWData.AutoSlopeLimitingInfo(3000, 3000, 3000, 1000)).ToList(), inner.Select(p => new EWData.StartEndWallHeight()).ToList()) { PlatformType = EWData.PlatformType.Pond };
            // Each slope is a quadrilateral joining inner edge i to the matching outer edge; % 6
            // wraps the last corner back to the first.
            var slopes = inner.Select((p, i) => new EWData.SubPlatform2 { PtList = new List<Point3D> { p, inner[(i + 1) % 6], outer[(i + 1) % 6], outer[i] } }).ToList();
            var render = new PondPlatformRender<EWData.Platform, EWData.SubPlatform2>(Site.Surface(x => 4000), new Dictionary<EWData.Platform, List<EWData.SubPlatform2>> { { pond, slopes } }, new DALSARIO.Parameters.DetailSolid3DLayer());

            render.Run(new devDept.Eyeshot.ViewportLayout());

            var water = (devDept.Eyeshot.Entities.Mesh)render.RenderedPlatforms.Single();
            // Plan area of one mesh triangle: half the cross product of two edges, with the 1e6
            // turning mm^2 into m^2.
            double Area(devDept.Geometry.IndexTriangle t)
            {
                var (a, b, c) = (water.Vertices[t.V1], water.Vertices[t.V2], water.Vertices[t.V3]);
                return Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2e6;
            }
            // A 64 m square less the 30 m corner cut off beyond the L's inner corner.
            Assert.Equal(64 * 64 - 30 * 30 / 2, water.Triangles.Sum(Area), 3);
        }

        [Fact]
        public void RetainingWallsCanBeShownOrRemovedBeforeTheyAreDrawn()
        {
            var walls = new RetainingStructureFeatureDrawing(new VectorDraw.Professional.vdObjects.vdDocument());

            // The feature is shown and then removed before any drawing takes place.
            walls.ShowFeature(true);
            walls.RemoveFeature();

            // IsShown is still true after RemoveFeature.
            Assert.True(walls.IsShown);
        }
    }
}
