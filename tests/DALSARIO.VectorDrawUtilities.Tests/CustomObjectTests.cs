using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Serialize;
using Xunit;

namespace DALSARIO.VectorDrawUtilities.Tests
{
    /// <summary>The custom figures of the part, in a document, and the builders that make them.</summary>
    public class CustomObjectTests
    {
        /// <summary>Writes the figure and reads every field back into a new one in the same document.</summary>
        private static T RoundTrip<T>(T figure) where T : VectorDraw.Professional.vdObjects.vdPrimary, new()
        {
            // Every field written must be accepted on reading, or the assert fails with that
            // field's key.
            var written = new Serializer();
            figure.Serialize(written);
            var copy = new T();
            // The copy is given the document before any field is read.
            copy.SetUnRegisterDocument(figure.Document);
            Assert.All(written.Fields, f => Assert.True(copy.DeSerialize(new DeSerializer(), f.Key, f.Value), f.Key));
            return copy;
        }

        private static vdMesh TwoTriangleMesh(vdDocument doc)
        {
            var builder = new MeshBuilder();
            // The two triangles share (10,0,0) and (10,10,0), so the mesh holds 4 distinct points;
            // the second one rises to z = 5.
            builder.AddElement(new List<Point3D> { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 10, 0) });
            builder.AddElement(new List<Point3D> { new Point3D(10, 0, 0), new Point3D(20, 0, 5), new Point3D(10, 10, 0) });
            return builder.Build(doc);
        }

        [Fact]
        public void MeshKeepsItsGeometryAndReadsBackItsData()
        {
            var doc = new vdDocument();
            var mesh = TwoTriangleMesh(doc);
            mesh.IsSolid = true;
            doc.Model.Entities.AddItem(mesh);

            var box = doc.Model.Entities.GetBoundingBox(true, true);
            // X spans both triangles, 0 to 20; y runs 0 to 10; ZMax is 5, from the second
            // triangle.
            Assert.Equal((0.0, 0.0, 20.0, 10.0, 5.0), (box.Left, box.Bottom, box.Right, box.Top, box.ZMax));

            var copy = RoundTrip(mesh);
            Assert.True(copy.IsSolid);
            var explodedCopy = copy.Explode().Cast<vdPolyline>().ToList();
            Assert.Equal(2, explodedCopy.Count);
            // The vertex order of the second element survives the round trip.
            Assert.Equal(new[] { 10.0, 20.0, 10.0 }, explodedCopy[1].VertexList.Select(v => v.x));
        }

        [Fact]
        public void MeshBuilderSharesEqualPointsAndDropsElementsFromNaN()
        {
            var doc = new vdDocument();
            var mesh = TwoTriangleMesh(doc);
            var written = new Serializer();
            mesh.Serialize(written);
            Assert.Equal(4, ((gPoints)written.Fields.Single(f => f.Key == "_points").Value).Count);

            var builder = new MeshBuilder();
            // One NaN coordinate drops the whole element, so nothing is left to explode.
            builder.AddElement(new List<Point3D> { new Point3D(0, 0, 0), new Point3D(double.NaN, 0, 0), new Point3D(1, 1, 0) });
            Assert.Empty(builder.Build(doc).Explode());
        }

        [Fact]
        public void SolidMeshExplodesIntoFilledClosedPolylines()
        {
            var doc = new vdDocument();
            var mesh = TwoTriangleMesh(doc);
            mesh.IsSolid = true;
            var first = (vdPolyline)mesh.Explode()[0];
            // A solid mesh explodes into closed, solid-filled polylines with an invisible outline;
            // a non-solid one gives polylines with no hatch properties.
            Assert.Equal(VdConstPlineFlag.PlFlagCLOSE, first.Flag);
            Assert.Equal(VdConstFill.VdFillModeSolid, first.HatchProperties.FillMode);
            Assert.Equal("INVISIBLE", first.LineType.Name);

            mesh.IsSolid = false;
            Assert.Null(((vdPolyline)mesh.Explode()[0]).HatchProperties);
        }

        [Fact]
        public void MeshMovesWithItsTransform()
        {
            var mesh = TwoTriangleMesh(new vdDocument());
            var move = new Matrix();
            move.TranslateMatrix(100, 0, 0);
            mesh.Transformby(move);
            // Translating by 100 moves the left edge from 0 to 100.
            Assert.Equal(100, mesh.BoundingBox.Left);
        }

        [Fact]
        public void PolygonsReadBackTheirPolygonsAndExplodeIntoClosedPolylines()
        {
            var doc = new vdDocument();
            var layer = doc.Layers.Add("zones");
            var square = new gPoints(new[] { new gPoint(0, 0), new gPoint(4, 0), new gPoint(4, 4), new gPoint(0, 4) });
            var tri = new gPoints(new[] { new gPoint(10, 0), new gPoint(12, 0), new gPoint(11, 3) });
            var polygons = new vdPolygons(doc, new List<gPoints> { square, tri }, layer);

            // The box covers both polygons: x from 0 to 12, top 4 from the square.
            Assert.Equal((0.0, 12.0, 4.0), (polygons.BoundingBox.Left, polygons.BoundingBox.Right, polygons.BoundingBox.Top));
            var copy = RoundTrip(polygons);
            Assert.Equal(2, copy.Polygons.Count);
            Assert.Equal(3, copy.Polygons[1].PtList.Count);

            var lines = polygons.Explode().Cast<vdPolyline>().ToList();
            Assert.All(lines, l => Assert.Equal(VdConstPlineFlag.PlFlagCLOSE, l.Flag));
            Assert.All(lines, l => Assert.Same(layer, l.Layer));
            // Closing comes from the flag; the square keeps its 4 vertices with no repeated point.
            Assert.Equal(4, lines[0].VertexList.Count);
        }

        [Fact]
        public void GridLinesFollowIntervalsAndEdgeLines()
        {
            // Left = 5 reaches x = -5.
            var grid = new vdGrid { Left = 5, Right = 5, Bottom = 0, Top = 2, XInterval = 2, YInterval = 2, HasLeftLine = true, HasRightLine = true };
            var xs = grid.Entities.Cast<vdLine>().Where(l => l.StartPoint.x == l.EndPoint.x).Select(l => l.StartPoint.x).ToList();
            // -5 and 5 are edge lines; the regular lines start at the truncated left edge, -4.
            Assert.Equal(new[] { -5.0, -4, -2, 0, 2, 4, 5 }, xs);
            Assert.Equal((-5.0, 5.0, 0.0, 2.0), (grid.BoundingBox.Left, grid.BoundingBox.Right, grid.BoundingBox.Bottom, grid.BoundingBox.Top));

            // With no edge lines, only -4, -2, 0, 2 and 4 remain: 5 vertical lines.
            var noEdges = new vdGrid { Left = 5, Right = 5, Top = 2, XInterval = 2, YInterval = 2 };
            Assert.Equal(5, noEdges.Entities.Cast<vdLine>().Count(l => l.StartPoint.x == l.EndPoint.x));
        }

        [Fact]
        public void GridCopyIntersectsItsSourceAtEveryNode()
        {
            var doc = new vdDocument();
            // Lines at x = 0, 1, 2 and y = 0, 1 cross in 3 × 2 = 6 nodes, all shared with the
            // copy.
            var grid = new vdGrid { Right = 2, Top = 1, XInterval = 1, YInterval = 1 };
            var copy = new vdGrid(grid, doc);
            var nodes = new gPoints();
            Assert.True(copy.IntersectWith(grid, default(VdConstInters), nodes));
            Assert.Equal(6, nodes.Count);
            // A default grid meets this grid nowhere.
            Assert.False(new vdGrid().IntersectWith(grid, default(VdConstInters), new gPoints()));
        }

        [Fact]
        public void ScaledTextsExplodeIntoScaledTexts()
        {
            var doc = new vdDocument();
            var texts = new vdTexts(new List<Tuple<string, Box, gPoint>>
            {
                Tuple.Create("A1", new Box(new gPoint(0, 0), new gPoint(4, 2)), new gPoint(2, 1)),
            }, 2.0, doc);
            // Scaling by 10 takes the box from (4, 2) to (40, 20), the height from 2 to 20 and the
            // insertion x from 2 to 20.
            texts.Scale(10);
            Assert.Equal((40.0, 20.0), (texts.BoundingBox.Right, texts.BoundingBox.Top));
            var text = (vdText)texts.Explode()[0];
            Assert.Equal(("A1", 20.0, 20.0), (text.TextString, text.Height, text.InsertionPoint.x));
        }

        [Fact]
        public void PolyhatchesShareThePointsOfTheirMeshAndExplodeIntoHatches()
        {
            var doc = new vdDocument();
            var meshBuilder = new MeshBuilder();
            meshBuilder.AddElement(new List<Point3D> { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 10, 0) });
            var builder = new PolyhatchesBuilder(meshBuilder);
            // The hatch points are added to the mesh builder: 3 from the triangle, plus (0,10,0)
            // and the 3 hole points, give 7.
            builder.AddElement(new List<List<Point3D>>
            {
                new List<Point3D> { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 10, 0), new Point3D(0, 10, 0) },
                new List<Point3D> { new Point3D(2, 2, 0), new Point3D(4, 2, 0), new Point3D(4, 4, 0) },
            });
            var hatches = builder.Build(doc);
            var meshPoints = new Serializer();
            meshBuilder.Build(doc).Serialize(meshPoints);
            Assert.Equal(7, ((gPoints)meshPoints.Fields.Single(f => f.Key == "_points").Value).Count);

            Assert.Equal(10, hatches.BoundingBox.Top);
            hatches.Scale(2);
            var parts = hatches.Explode();
            var hatch = parts.OfType<vdPolyhatch>().Single();
            // Outer ring and hole make two curves of one pattern-filled polyhatch.
            Assert.Equal(2, hatch.PolyCurves.Count);
            Assert.Equal(VdConstFill.VdFillModePattern, hatch.HatchProperties.FillMode);
            // Scaling by 2 takes the outline's right edge from 10 to 20.
            Assert.Equal(20, parts.OfType<vdPolyline>().First().BoundingBox.Right);
        }

        [Fact]
        public void TextCloudGivesATextForEachPoint()
        {
            var doc = new vdDocument();
            var cloud = CustomTextCloud.Create(new List<Tuple<string, gPoint>>
            {
                Tuple.Create("P1", new gPoint(1, 2)),
                Tuple.Create("P2", new gPoint(3, 4)),
            }, 2.5, doc);
            // The cloud's rotation and height apply to every text it explodes into.
            cloud.Rotation = 0.5;

            var texts = cloud.Explode().Cast<vdText>().ToList();
            Assert.Equal(new[] { "P1", "P2" }, texts.Select(t => t.TextString));
            Assert.Equal((3.0, 4.0, 2.5, 0.5), (texts[1].InsertionPoint.x, texts[1].InsertionPoint.y, texts[1].Height, texts[1].Rotation));

            cloud.ShowPoints = true;
            // ShowPoints adds one point figure for each entry.
            Assert.Equal(2, cloud.Explode().OfType<vdPoint>().Count());
        }

        [Fact]
        public void TextCloudWidthFactorFallsBackToStyleThenToOne()
        {
            var doc = new vdDocument();
            // A zero factor reads 1 while there is no style and the style's 0.8 once there is one;
            // -3 reads 1 even with that style; NaN leaves the earlier 2.
            var cloud = new CustomTextCloud(doc) { WidthFactor = 0 };
            Assert.Equal(1.0, cloud.WidthFactor);
            cloud.Style = doc.TextStyles.Add("narrow");
            cloud.Style.WidthFactor = 0.8;
            Assert.Equal(0.8, cloud.WidthFactor);
            cloud.WidthFactor = -3;
            Assert.Equal(1.0, cloud.WidthFactor);
            cloud.WidthFactor = 2;
            cloud.WidthFactor = double.NaN;
            Assert.Equal(2.0, cloud.WidthFactor);
        }

        [Fact]
        public void TextCloudReadsBackItsSettings()
        {
            var doc = new vdDocument();
            var cloud = CustomTextCloud.Create(new List<Tuple<string, gPoint>> { Tuple.Create("A", new gPoint()), Tuple.Create("B", new gPoint(1, 1)) }, 7, doc);
            cloud.Rotation = 1.25;
            cloud.HorJustify = VdConstHorJust.VdTextHorRight;
            cloud.BackGroundMask = true;
            var written = new Serializer();
            cloud.Serialize(written);
            var copy = new CustomTextCloud();
            foreach (var f in written.Fields) copy.DeSerialize(new DeSerializer(), f.Key, f.Value);
            // Count 2 comes from the two entries; ShowPoints reads back as never set.
            Assert.Equal((7.0, 1.25, VdConstHorJust.VdTextHorRight, true, false, 2), (copy.Height, copy.Rotation, copy.HorJustify, copy.BackGroundMask, copy.ShowPoints, copy.Count));
        }

        [Fact]
        public void TextCloudFollowsScaling()
        {
            var cloud = new CustomTextCloud(new vdDocument()) { Height = 2 };
            var m = new Matrix();
            // Height follows the y scale, 2 × 1.5 = 3; the width factor takes the ratio of x to y,
            // 3 / 1.5 = 2.
            m.ScaleMatrix(3, 1.5, 1);
            cloud.Transformby(m);
            Assert.Equal(3.0, cloud.Height, 9);
            Assert.Equal(2.0, cloud.WidthFactor, 9);
        }

        [Fact]
        public void PointGroupCountsDuplicatesAndRemovesThemFirst()
        {
            var doc = new vdDocument();
            // The duplicate (5,5) is kept, so one removal leaves the top at 5 and a second one
            // drops it to 1.
            var group = new vdPointGroup(new[] { new gPoint(0, 0), new gPoint(5, 5), new gPoint(5, 5) });
            group.SetUnRegisterDocument(doc);
            group.Insert(new gPoint(-3, 1));
            Assert.Equal((-3.0, 5.0), (group.BoundingBox.Left, group.BoundingBox.Top));
            // Exploding gives one figure per distinct point: (0,0), (5,5) and (-3,1).
            Assert.Equal(3, group.Explode().Count);

            group.Remove(new gPoint(5, 5));
            Assert.Equal(5, group.BoundingBox.Top);
            group.Remove(new gPoint(5, 5));
            Assert.Equal(1, group.BoundingBox.Top);
        }

        [Fact]
        public void PointGroupMadeEmptyTakesPoints()
        {
            // A group made empty still takes its first point.
            var group = new vdPointGroup();
            group.Insert(new gPoint(1, 2));
            Assert.Equal(2, group.BoundingBox.Top);
        }
    }
}
