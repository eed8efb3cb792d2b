using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Import;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace DALSARIO.MiTS.Common.Data.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// On "plots": a square of four lines (one reversed, one end 0.02 off), an open chain of two
        /// lines, a closed triangular polyline, a small and a large circle, and a label; on "roads",
        /// one more polyline.
        /// </summary>
        private static vdDocument Drawing()
        {
            var doc = new vdDocument();
            var plots = doc.Layers.Add("plots");
            var roads = doc.Layers.Add("roads");
            void Add(vdFigure figure, vdLayer layer) { figure.Layer = layer; doc.Model.Entities.AddItem(figure); }
            // One end at 10.02 is 0.02 off the corner, inside the 0.05 tolerance; the last two
            // lines form an open chain that never closes.
            foreach (var (x1, y1, x2, y2) in new[] { (0, 0, 10, 0), (10, 0, 10, 10), (0, 10, 10.02, 10), (0, 10, 0, 0), (20, 0, 30, 0), (30, 0, 30, 5) })
                Add(new vdLine(new gPoint(x1, y1), new gPoint(x2, y2)), plots);
            // The vertices' z values don't reach the 2D outline.
            Add(new vdPolyline { VertexList = new Vertexes(new[] { new gPoint(40, 0, 1), new gPoint(44, 0, 2), new gPoint(40, 3, 3) }), Flag = VdConstPlineFlag.PlFlagCLOSE }, plots);
            Add(new vdCircle { Center = new gPoint(60, 0), Radius = 1 }, plots);
            // Only the radius 1 circle comes out, with CircleRadiusTolerance at 2.
            Add(new vdCircle { Center = new gPoint(80, 0), Radius = 5 }, plots);
            Add(new vdText { TextString = "P1" }, plots);
            // This polyline is on "roads", which the options don't select.
            Add(new vdPolyline { VertexList = new Vertexes(new[] { new gPoint(0, 50), new gPoint(9, 50), new gPoint(9, 59) }) }, roads);
            return doc;
        }

        private static Polygon2DImportOptions Options(PolylineImportEnum import) => new Polygon2DImportOptions(new[] { "plots" })
        {
            PolylineImportEnum = import,
            Tolerance = 0.05,
            CircleRadiusTolerance = 2,
            TransformPoint = p => new PointD(p.X * 1000, p.Y * 1000),
            Origin = new PointD(5000, 0),
        };

        [Fact]
        public void Lines_on_the_chosen_layers_are_joined_into_closed_outlines_in_the_projects_coordinates()
        {
            var polygons = new VdDrawing2DPolygonSourceImporter().Import(Drawing(), Options(PolylineImportEnum.AsLine)).ToList();

            // The square, the triangle and the small circle come out; the open chain, the label
            // and the large circle don't.
            Assert.Equal(3, polygons.Count);
            // The corner drawn at 10.02 comes out as 5000, the same as 10 * 1000 - 5000.
            Assert.Equal(new[] { (-5000d, 0d), (5000, 0), (5000, 10000), (-5000, 10000) }, polygons[0].PointList.Select(p => (p.X, p.Y)));
            Assert.Equal(new[] { (35000d, 0d), (39000, 0), (35000, 3000) }, polygons[1].PointList.Select(p => (p.X, p.Y)));
            Assert.All(polygons[2].PointList, p => Assert.Equal(1000, new PointD(55000, 0).Distance(p), 6));
        }

        [Fact]
        public void As_polylines_each_polyline_is_one_outline_and_lines_are_left_out()
        {
            var polygons = new VdDrawing2DPolygonSourceImporter().Import(Drawing(), Options(PolylineImportEnum.AsPolyline)).ToList();

            // Read as polylines, the square's separate lines are no longer joined.
            Assert.Equal(2, polygons.Count);
            Assert.Equal(new[] { (35000d, 0d), (39000, 0), (35000, 3000) }, polygons[0].PointList.Select(p => (p.X, p.Y)));
        }
    }
}
