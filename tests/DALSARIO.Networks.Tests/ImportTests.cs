using System;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Import;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// On "sewer", in metres with invert levels as Z: a polyline with a bend falling from 10 to 9,
        /// a line from its end rising to 9.5, and a label; on "roads", one more line.
        /// </summary>
        private static vdDocument Drawing()
        {
            var doc = new vdDocument();
            var sewer = doc.Layers.Add("sewer");
            var roads = doc.Layers.Add("roads");
            void Add(vdFigure figure, vdLayer layer) { figure.Layer = layer; doc.Model.Entities.AddItem(figure); }
            Add(new vdPolyline { VertexList = new Vertexes(new[] { new gPoint(0, 0, 10), new gPoint(10, 0, 10), new gPoint(10, 10, 9) }) }, sewer);
            Add(new vdLine(new gPoint(10, 10, 9), new gPoint(20, 10, 9.5)), sewer);
            Add(new vdText { TextString = "MH1" }, sewer);
            Add(new vdLine(new gPoint(0, 50), new gPoint(40, 50)), roads);
            return doc;
        }

        private static ImportOptions Options(double maxLength = 1000) => new ImportOptions(new[] { "sewer" }, new Limits { MaxLength = maxLength })
        {
            Tolerance = 1,
            TransformPoint = p => p * 1000,
            TransformValue = v => v * 1000,
        };

        [Fact]
        public void Pipes_are_imported_from_the_drawings_lines_joined_at_shared_ends_and_added_as_one_undoable_action()
        {
            var net = new Network();
            net.Node("MH7", 0, 0);
            var options = Options();
            var pipes = new NetworkImporterFactory<Pipe, Manhole>(net, () => new Manhole()).Create(options).Import(Drawing()).ToList();

            Assert.Equal(2, pipes.Count);
            Assert.Equal(new[] { new PointD(10000, 0) }, pipes[0].IntermediatePoints);
            Assert.Equal((10.0, 9.0), (pipes[0].StartInvertLevel, pipes[0].EndInvertLevel));
            // The rising line is turned round to run downhill, from 9.5 to 9, into the shared node.
            Assert.Same(pipes[0].To, pipes[1].To);
            Assert.Equal((new PointD(20000, 10000), 9.5, 9.0), (pipes[1].From.Position, pipes[1].StartInvertLevel, pipes[1].EndInvertLevel));

            var import = new ImportAction<Manhole, Pipe>(pipes, net, options);
            import.Execute();
            // The first pipe starts on the node that was there, and the new nodes and pipes are marked on.
            Assert.Equal(new[] { "P1:MH7>MH8", "P2:MH9>MH8" }, net.Describe());
            Assert.Equal(3, net.NetworkNodes.Count);

            import.Undo();
            Assert.Empty(net.NetworkEdges);
            Assert.Equal("MH7", Assert.Single(net.NetworkNodes).Mark);
        }

        [Fact]
        public void Pipes_are_cut_at_the_maximum_length_and_at_each_vertex_unless_a_polyline_is_one_entity()
        {
            var flat = Options(maxLength: 12);
            flat.ImportZLevel = false;
            var pipes = new NetworkImporterFactory<Pipe, Manhole>(new Network(), () => new Manhole()).Create(flat).Import(Drawing()).ToList();
            // The 20 m polyline is cut 12 m along, past its bend, and the 10 m line stays whole.
            Assert.Equal(new[] { (0d, 0d, 10000d, 2000d), (10000, 2000, 10000, 10000), (10000, 10000, 20000, 10000) },
                pipes.Select(p => (p.From.X, p.From.Y, p.To.X, p.To.Y)));
            Assert.Equal(new[] { new PointD(10000, 0) }, pipes[0].IntermediatePoints);
            // Without Z the polyline is taken as flat, at the level of its first point, and no pipe is turned round.
            Assert.Equal(new[] { (10d, 10d), (10, 10), (9, 9.5) }, pipes.Select(p => (p.StartInvertLevel, p.EndInvertLevel)));

            var bySegment = Options();
            bySegment.TreatPolylineAsSingleEntity = false;
            pipes = new NetworkImporterFactory<Pipe, Manhole>(new Network(), () => new Manhole()).Create(bySegment).Import(Drawing()).ToList();
            Assert.Equal(new[] { (10d, 10d), (10, 9), (9.5, 9) }, pipes.Select(p => (p.StartInvertLevel, p.EndInvertLevel)));
            Assert.All(pipes, p => Assert.Empty(p.IntermediatePoints));

            var none = new ImportOptions(new string[0], new Limits { MaxLength = 1000 });
            Assert.Empty(new NetworkImporterFactory<Pipe, Manhole>(new Network(), () => new Manhole()).Create(none).Import(Drawing()));
        }

        [Fact]
        public void A_sloped_pipe_is_cut_at_the_maximum_length_in_plan()
        {
            var pipes = new NetworkImporterFactory<Pipe, Manhole>(new Network(), () => new Manhole()).Create(Options(maxLength: 12)).Import(Drawing()).ToList();
            // 12 m along in plan is 2 m down the leg that falls from 10 to 9.
            Assert.Equal((10000d, 2000d, 9.8), (pipes[0].To.X, Math.Round(pipes[0].To.Y, 6), Math.Round(pipes[0].EndInvertLevel, 6)));
        }

        [Fact]
        public void An_imported_pipe_doubling_another_between_the_same_nodes_is_left_out()
        {
            var net = new Network();
            var a = new Manhole(null, 0, 0);
            var b = new Manhole(null, 5000, 0);
            var import = new ImportAction<Manhole, Pipe>(new[] { new Pipe(a, b), new Pipe(a, b, new PointD(2500, 100)) }, net, Options());

            import.Execute();

            Assert.Equal(new[] { "P1:MH1>MH2" }, net.Describe());
        }
    }
}
