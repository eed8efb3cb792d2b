using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;
using DALSARIO.Networks.Renderers;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    // The renderers' own document hooks use WPF's weak-event managers, which Mono does not have;
    // the pipe's figures are drawn here through the helper that the pipe renderer draws with.
    public class RendererTests
    {
        /// <summary>
        /// Bindings use plain events because Mono lacks the weak-event managers.
        /// </summary>
        public RendererTests() => Binding.WeakEventsAllowed = false;

        private class Display : ObservableObject, IDisplaySettings, IEdgeRendererVM
        {
            public EdgeDisplay EdgeDisplay { get; set; }
            public NodeDisplay NodeDisplay => NodeDisplay.BothProfiles;
            public NodeShapeDisplay NodeShapeDisplay => NodeShapeDisplay.Circle;
            public DrawingScale Scale => DrawingScale.Identity;
            public ILayer Layer => null;
            public IEnumerable<IDrawingProperty> Properties => Enumerable.Empty<IDrawingProperty>();
            public IDisplaySettings DisplaySettings => this;
            public bool AllowCustomColor { get; set; }
        }

        [Fact]
        public void A_pipe_is_drawn_into_the_document_as_its_centre_line_and_the_profiles_that_the_display_asks_for()
        {
            var doc = new vdDocument();
            var shape = new PipeShape
            {
                Shape = new[] { new Point3D(0, 0, 0), new Point3D(10, 0, 0), new Point3D(10, 10, 0) },
                InnerWidth = 2,
                OuterWidth = 4,
                Profile = new[] { new PointD(-1, 0), new PointD(1, 0) },
            };
            var display = new Display { EdgeDisplay = EdgeDisplay.BothProfiles };
            var helper = new Renderers.EdgeHelper(new EdgeGeometry(shape), display);
            // Each polyline is added to the model so that every line the helper asks for belongs
            // to the document.
            vdPolyline Draw()
            {
                var line = new vdPolyline(doc);
                doc.Model.Entities.AddItem(line);
                return line;
            }

            var lines = helper.CreateLines(Draw);
            // The vertices are placed by UpdateShape, after the lines have been created.
            helper.UpdateShape(lines);

            // The centre line, plus an inner and an outer line on each side.
            Assert.Equal(5, lines.Lines.Count());
            Assert.Equal(new[] { (0d, 0d), (10, 0), (10, 10) }, lines.Center.VertexList.Select(v => (v.x, v.y)));
            Assert.Same(doc.LineTypes.DPIDashDot, lines.Center.LineType);
            // The inner left line sits half the inner width, 1, from the centre and is trimmed
            // inside the bend at (9,1).
            Assert.Equal(new[] { (0d, 1d), (9, 1), (9, 10) }, lines.InnerLeft.VertexList.Select(v => (v.x, v.y)));
            // The outer right line sits 2 from the centre, and its corner is cut from (10,-2) to
            // (12,0).
            Assert.Equal(new[] { (0d, -2d), (10, -2), (12, 0), (12, 10) }, lines.OuterRight.VertexList.Select(v => (v.x, v.y)));
            // Labels and arrows follow the longest run; here both are 10 long and the first wins.
            Assert.Equal(0, helper.ReferenceAngle, 9);

            display.EdgeDisplay = EdgeDisplay.CenterLine;
            lines = helper.CreateLines(Draw);
            // A centre-line display creates no profile lines.
            Assert.Same(lines.Center, lines.Lines.Single());
        }
    }
}
