/*
 * Converts VectorDraw drawing figures into network edges and nodes. The factory pairs its edge and
 * node factories with one set of ImportOptions to make a NetworkImporter. Import picks lines,
 * polylines, circles and texts on the chosen layers and sends each figure to a GetEdges overload
 * chosen at run time by its type. Each figure's points are transformed and moved by the origin,
 * split by the maximum edge length, and turned into edges. Endpoints are matched to nodes within
 * the snapping tolerance. One node list is shared across all figures of a call, so edges from
 * different figures that meet within tolerance share a node.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.Networks.Import
{
    public class NetworkImporterFactory<E,N>
        where E:class,IEdge<N>
        where N:class,INode
    {
        private readonly IEdgeFactory<E, N> _edgeFactory;
        private readonly Func<N> _nodeFactory;

        public NetworkImporterFactory(IEdgeFactory<E, N> edgeFactory, Func<N> nodeFactory)
        {
            _edgeFactory = edgeFactory;
            _nodeFactory = nodeFactory;
        }

        /// <summary>
        /// Each call returns a new importer bound to the given options; the factories are shared
        /// between importers.
        /// </summary>
        public NetworkImporter<E, N> Create(ImportOptions options)
        {
            return new NetworkImporter<E, N>(_edgeFactory, _nodeFactory, options);
        }
    }

    public class NetworkImporter<E, N> 
        where E:class,IEdge<N> 
        where N:class,INode
    {
        private readonly IEdgeFactory<E, N> _edgeFactory;
        private readonly Func<N> _nodeFactory;
        private readonly ImportOptions _options;

        public NetworkImporter(IEdgeFactory<E,N> edgeFactory, Func<N> nodeFactory, ImportOptions options)
        {
            _edgeFactory = edgeFactory;
            _nodeFactory = nodeFactory;
            _options = options;
        }

        /// <summary>
        /// Opens the file into a detached VectorDraw document and throws NotSupportedException if
        /// it cannot be opened.
        /// </summary>
        public IEnumerable<E> Import(string filePath)
        {
            var dwgDoc = new vdDocumentComponent().detach();
            if (dwgDoc.Open(filePath))
            {
                return Import(dwgDoc);
            }
            throw new NotSupportedException("File cannot be opened");
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is selected until the caller enumerates it. Anything
        /// other than a vdDocument yields no edges, and so does an empty layer list.
        /// </summary>
        public IEnumerable<E> Import(object drawingDocument)
        {
            if (drawingDocument is vdDocument doc)
            {
                if (_options.LayerNames.Any() == false)
                {
                    yield break;
                }

                var layerNames = SelectionHelper.ObtainVdLayerNames(doc, _options.LayerNames).ToList();

                //Create Filter
                var filter = new vdFilterObject();
                filter.Types.AddItem(typeof(vdPolyline).Name);
                filter.Types.AddItem(typeof(vdLine).Name);
                filter.Types.AddItem(typeof(vdText).Name);
                filter.Types.AddItem(typeof(vdMText).Name);
                filter.Types.AddItem(typeof(vdCircle).Name);

                foreach (var layerName in layerNames)
                {
                    filter.Layers.AddItem(layerName);
                }

                //Select
                var figs = doc.Select(filter);

                foreach (var edge in GetEdges(figs))
                {
                    yield return edge;
                }
            }
        }

        private IEnumerable<E> GetEdges(IEnumerable<vdFigure> figures)
        {
            var nodes = new List<N>();

            // Because fig is dynamic, the GetEdges overload is chosen by the figure's run-time
            // type. Texts, and any type without its own overload, fall to the vdFigure overload,
            // which yields nothing.
            foreach (dynamic fig in figures)
            {
                var edges = GetEdges(fig,nodes);
                foreach (var edge in edges)
                {
                    if (edge is E connection)
                    {
                        // Reversal happens only when Z levels are imported and reorienting is on.
                        // For example, an edge with start level 10.2 and end level 10.5 is
                        // reversed, while one going from 10.5 to 10.2 is kept as is.
                        if (_options.ImportZLevel && _options.ReorientEdge==true && connection.EndInvertLevel > connection.StartInvertLevel)
                        {
                            connection.Reverse();
                        }
                        yield return connection;
                    }
                }
            }
        }

        /// <summary>
        /// Only x and y are used: the point is transformed to drawing units, then the already
        /// converted origin is subtracted.
        /// </summary>
        private Geometry.PointD GetPoint(gPoint pt)
        {
            return _options.TransformPoint(new Geometry.PointD(pt.x, pt.y)) - _options.Origin;
        }

        private N GetNode(gPoint pos, List<N> nodes)
        {
            var position = GetPoint(pos);

            // Lookup is a linear scan, and the first node in insertion order that lies closer than
            // Tolerance is reused. A tolerance of 0 matches nothing, so every endpoint gets a new
            // node.
            var node = nodes.FirstOrDefault(n => n.Position.Distance(position) < _options.Tolerance);

            if (node == null)
            {
                node = _nodeFactory();
                node.Position = position;
                nodes.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Evaluated on every access: the input limit's maximum length is converted to drawing
        /// units each time.
        /// </summary>
        private double MaxLengthLimit => _options.TransformMaxLength(_options.InputLimit.MaxLength);

        private IEnumerable<E> GetEdges(vdPolyline polyline,List<N> nodes)
        {
            // Distinct removes points that compare equal before edges are built from each run of
            // points the polyline returns.
            return polyline.GetLines(_options.ImportZLevel, pts => CreateEdges(pts.Distinct().ToArray(),nodes));
        }

        private IEnumerable<E> GetEdges(vdLine line, List<N> nodes)
        {
            return CreateEdges(new[] { line.StartPoint, line.EndPoint }, nodes);
        }

        private IEnumerable<E> GetEdges(vdCircle circle, List<N> nodes)
        {
            var pts = circle.AsPolyLines().ToArray();
            if (pts.Length > 1)
            {
                return SinglePolyLineEdges(pts, nodes);
            }
            return null;
        }

        private IEnumerable<E> GetEdges(BSpline spline, List<N> nodes)
        {
            var pts = spline.GetSamplePoints().ToArray();
            if (pts.Length > 1)
            {
                return SinglePolyLineEdges(pts, nodes);
            }
            return null;
        }

        private IEnumerable<E> GetEdges(vdArc arc, List<N> nodes)
        {
            var pts = arc.AsPolyLines().ToArray();
            if (pts.Length > 1)
            {
                return SinglePolyLineEdges(pts, nodes);
            }
            return null;
        }

        private IEnumerable<E> SinglePolyLineEdges(gPoint[] points, List<N> nodes)
        {
            // With two points, mid is empty. With more, every point between the first and the last
            // is passed to CreatePointSeries, which splits the run by MaxLengthLimit; each series
            // it returns becomes one edge.
            var start = points[0];
            var end = points.Last();
            var mid = points.Skip(1).Take(points.Length - 2).ToList();

            var pointSerieses = AddEdgeBreakLimitHelper.CreatePointSeries(start.ToPoint3D(),
                mid.Select(pt => pt.ToPoint3D()).ToList(),
                end.ToPoint3D(),
                MaxLengthLimit);

            foreach (var pointSeries in pointSerieses)
            {
                var edge = CreateEdge(pointSeries.GetPointArrays().Select(pt=>pt.ToGPoint()).ToArray(), nodes);

                if (edge != null)
                {
                    yield return edge;
                }
            }
        }

        private IEnumerable<E> CreateEdges(gPoint[] points,List<N> nodes)
        {
            // As a single entity, the whole point list is one run. Otherwise each consecutive pair
            // is its own run with no middle points; for example, 4 points give 3 runs, each of
            // which may be split further by the length limit.
            if (_options.TreatPolylineAsSingleEntity)
            {
                foreach (var edge in SinglePolyLineEdges(points, nodes))
                {
                    yield return edge;
                }
            }
            else
            {
                for (int i = 0; i < points.Length - 1; i++)
                {
                    var start = points[i];
                    var end = points[i + 1];

                    var pointSerieses = AddEdgeBreakLimitHelper.CreatePointSeries(start.ToPoint3D(), new List<Point3D>(), end.ToPoint3D(), MaxLengthLimit);

                    foreach (var pointSeries in pointSerieses)
                    {
                        var edge = CreateEdge(pointSeries.GetPointArrays().Select(pt=>pt.ToGPoint()).ToArray(), nodes);

                        if (edge != null)
                        {
                            yield return edge;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both ends are snapped to nodes first. If they resolve to the same node, for example a
        /// segment shorter than the tolerance, no edge is made and callers skip the null.
        /// </summary>
        private E CreateEdge(gPoint[] points, List<N> nodes)
        {
            var start = GetNode(points.First(), nodes);
            var end = GetNode(points.Last(), nodes);

            if (start == end)
            {
                return null;
            }

            // Middle points keep their order and are transformed like the endpoints, but are not
            // snapped to nodes.
            var middle = points.Skip(1).Take(points.Length - 2).Select(GetPoint).ToArray();

            var edge = _edgeFactory.Create(start, end, middle, null);

            // Invert levels come from each end's z, transformed and then divided by 1000. For
            // example, a transformed z of 2500 gives a level of 2.5.
            edge.StartInvertLevel = _options.TransformValue(points.First().z)/1000;
            edge.EndInvertLevel = _options.TransformValue(points.Last().z)/1000;

            // Both ends get the same IL iteration flag taken from the options.
            edge.IterateStartIL = _options.ILIterate;
            edge.IterateEndIL = _options.ILIterate;

            return edge;
        }

        /// <summary>
        /// Fallback for figure types with no specific overload; it produces no edges.
        /// </summary>
        private IEnumerable<E> GetEdges(vdFigure figure, List<N> nodes)
        {
            yield break;
        }
    }
}
