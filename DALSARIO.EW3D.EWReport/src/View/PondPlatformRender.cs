/*
 * Builds semi-transparent water meshes for pond platforms as a background work unit and puts them
 * into an Eyeshot viewport on a given layer. DoWork builds the pond neighbourhood checker and a
 * per-pond lowest level once, then for each pond finds a reference height and outline and
 * triangulates a water surface. Ponds that touch each other, directly or through other ponds,
 * share the lowest edge height of the whole group. WorkCompleted must run after DoWork, since it
 * only moves the meshes DoWork collected in RenderedPlatforms into the viewport.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWData.AdvancedGeometry;
using DALSARIO.Geometry;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using DALSARIO.EW3D.EWEngine.Calc;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using DALSARIO.Parameters;
using Point3D = DALSARIO.Geometry.Point3D;

namespace DALSARIO.EW3D.EWReport.View
{
    public class PondPlatformRender<TPlatform, TSubPlatform>: WorkUnit
        where TPlatform : Platform
        where TSubPlatform : SubPlatform2
    {
        /// <summary>
        /// Created on the first DoWork call and reused afterwards; GetLowestReferencePoint returns
        /// NaN until it exists.
        /// </summary>
        private PondPlatforms _pondPlatformChecker;
        private readonly ElementCoordZValueFinder _terrain;
        private readonly Parameters.DetailSolid3DLayer _layer;
        private readonly Dictionary<TPlatform, List<TSubPlatform>> _platformWithSubPlatforms;
        /// <summary>
        /// Filled by Identify together with the checker, and keyed only by pond platforms.
        /// </summary>
        private Dictionary<Platform, PondInfo> _pondInfos;

        public PondPlatformRender(ElementCoordinate3D terrain, Dictionary<TPlatform, List<TSubPlatform>> platformWithSubPlatforms, Parameters.DetailSolid3DLayer layer)
        {
            _terrain = new ElementCoordZValueFinder(terrain);
            _platformWithSubPlatforms = platformWithSubPlatforms;
            _layer = layer;
            RenderedPlatforms = new List<Entity>();
        }

        public List<Entity> RenderedPlatforms { get; }

        protected override void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            // Cleared first so that running the work again does not add duplicate meshes.
            RenderedPlatforms.Clear();
            var pondTypes = _platformWithSubPlatforms.Where(p => p.Key.PlatformType == PlatformType.Pond).ToList();
            int progress = 0;
            if (!pondTypes.Any())
            {
                progress += 100;
                UpdateProgress(progress, progress, "No platform pond found", worker);
                return;
            }

            // The checker and pond levels are built only once because the platform dictionary they
            // read is readonly.
            if (_pondPlatformChecker == null)
            {
                _pondPlatformChecker = new PondPlatforms(_terrain.ElementMesh, _platformWithSubPlatforms.ToDictionary(p => (Platform)p.Key, p => p.Value.Cast<SubPlatform2>().ToList()));
                _pondInfos = Identify(_platformWithSubPlatforms.Keys);

                progress += 10;
                UpdateProgress(progress, 10, "Doing stuffs", worker);
            }

            // Integer share of the remaining 90 or 100 percent, divided by the count of all
            // platforms, not of ponds alone.
            int eachProgress = (100 - progress) / _platformWithSubPlatforms.Count;
            foreach (var pair in pondTypes)
            {
                var platform = pair.Key;
                // Fills slopeBound with the outline the water must cover; RenderWater needs this
                // outline as well as the height.
                var lowestReferencePoint = GetLowestReferencePoint(platform, out PolygonD slopeBound);
                var mesh = RenderWater(platform, slopeBound, lowestReferencePoint);
                RenderedPlatforms.Add(mesh);

                progress += eachProgress;
                UpdateProgress(progress, eachProgress, "Generating ponds", worker);
                if (Canceled(worker, doWorkEventArgs))
                    return;
            }
        }

        protected override void WorkCompleted(ViewportLayout viewportLayout)
        {
            if (RenderedPlatforms.Count == 0)
                return;

            // Creates the layer only if no layer with that name exists, so that AddRange can
            // target it by name.
            if(viewportLayout.Layers.FirstOrDefault(p => p.Name == _layer.Name) == null)
                viewportLayout.Layers.Add(_layer.Name);

            viewportLayout.Entities.AddRange(RenderedPlatforms, _layer.Name);
            viewportLayout.ZoomFit();
        }

        /// <summary>
        /// Neighbours holds the InputIndexReference of every adjacent platform of any type; LowestZ
        /// starts as this pond's own lowest edge height and is then lowered to that of its pond
        /// group.
        /// </summary>
        private class PondInfo
        {
            public PondInfo()
            {
                Neighbours = new List<int>();
            }

            public double LowestZ { get; set; }
            public List<int> Neighbours { get; private set; }
        }

        private Dictionary<Platform, PondInfo> Identify(IEnumerable<Platform> platforms)
        {
            // ToDictionary throws if two ponds share an InputIndexReference.
            var platformIndices = platforms.Where(p => p.PlatformType == PlatformType.Pond).ToDictionary(k => k.InputIndexReference, v => v);

            var iPond = new Dictionary<Platform, PondInfo>();

            foreach (var pair in platformIndices)
            {
                double lowestZ = double.MaxValue;
                var n = new HashSet<int>();
                // Goes through the edges of every surrounding collection returned by the checker
                // for this pond.
                foreach (var edgeInfo in _pondPlatformChecker.GetSurroundings(pair.Value).SelectMany(surrounding => surrounding.Value))
                {
                    if (edgeInfo.PlatformType.HasValue)
                        n.Add(edgeInfo.PlatformIndex);
                    // Edges shared with another pond are not counted in this pond's own level; a
                    // pond bordered only by ponds keeps double.MaxValue until the propagation
                    // below lowers it.
                    if (edgeInfo.PlatformType.HasValue && edgeInfo.PlatformType.Value == PlatformType.Pond)
                        continue;

                    lowestZ = Math.Min(Math.Min(edgeInfo.Edge.StartPoint.Z, edgeInfo.Edge.EndPoint.Z), lowestZ);
                }

                var c = new PondInfo
                {
                    LowestZ = lowestZ,
                };
                c.Neighbours.AddRange(n);
                iPond.Add(pair.Value, c);
            }

            // Depth-first walk through ponds reachable by adjacency. Non-pond indices are skipped,
            // so the walk never passes through other platform types, and the rendered set stops
            // cycles. Example: A (12) touches B (10), B touches C (8); A, B and C all end at 8.
            foreach (var pond in iPond)
            {
                var stack = new Stack<int>();
                var rendered = new HashSet<int>();
                pond.Value.Neighbours.ForEach(stack.Push);

                while (stack.Count != 0)
                {
                    var current = stack.Pop();
                    if (!platformIndices.ContainsKey(current) || rendered.Contains(current) || current == pond.Key.InputIndexReference)
                        continue;

                    var neighbour = iPond[platformIndices[current]];
                    // A neighbour may already hold a lowered value from an earlier pass; its group
                    // minimum is the same, so the result does not depend on order.
                    if (pond.Value.LowestZ > neighbour.LowestZ)
                        pond.Value.LowestZ = neighbour.LowestZ;

                    rendered.Add(current);
                    neighbour.Neighbours.ForEach(stack.Push);
                }
            }

            return iPond;
        }

        private double GetLowestReferencePoint(TPlatform platform, out PolygonD slopeBound)
        {
            slopeBound = null;
            if (_pondPlatformChecker == null)
                return double.NaN;

            // Flat case: no cut/fill side slopes automatically in any direction, so the water
            // covers the minimum-area box of the platform and uses the group level from Identify.
            if (platform.CutFillRatios.All(p => p.SlopeDirection == 0 || p.AutoSlope == AutoSlope.No))
            {
                slopeBound = PolygonBoundingBox.MinimumAreaBoundingBox(platform.PolyBound());
                return _pondInfos[platform].LowestZ;
            }
            // The original sub-platform index is kept so each union input can be matched back to
            // its SubPlatform2 and layer after the invalid polygons are removed.
            var subPlatformPolygonWithLayer = _platformWithSubPlatforms[platform].Select((p, i) => new
            {
                Index = i,
                Layer = p.WhichLayer,
                Polygon = p.PolyBound().ReturnCounterClockWise()
            }).Where(p => p.Polygon.IsValidPolygon()).ToList();
            var polygons = CGAPIInteropWrapper.PolygonUnion(subPlatformPolygonWithLayer.Select(p => p.Polygon).ToList());

            // Only the first union result is used; its vertex lying lowest on the terrain gives
            // the reference height.
            var exteriorPolygon = polygons[0].Exterior;
            var lowestPointPlatform = exteriorPolygon.PointList.Select((p, i) => new
            {
                Index = i,
                Z = _terrain.FindZ(p)
            }).OrderBy(p => p.Z).First();

            // All three points share the lowest Z, so the plane is the horizontal plane at that
            // height.
            Plane3D plane = new Plane3D(new Point3D(exteriorPolygon.PointList[0], lowestPointPlatform.Z),
                new Point3D(exteriorPolygon.PointList[1], lowestPointPlatform.Z),
                new Point3D(exteriorPolygon.PointList[2], lowestPointPlatform.Z));
            // Layer of the first sub-platform whose outline contains the lowest vertex; First
            // throws if none contains it.
            var layerNo = subPlatformPolygonWithLayer.First(p => p.Polygon.Contains(exteriorPolygon.PointList[lowestPointPlatform.Index])).Layer;
            // The 3D edges of every sub-platform on that layer are cut with the horizontal plane,
            // and the distinct XY hits mark where water at that height meets the slopes.
            var lowestLevelSubPlatforms = subPlatformPolygonWithLayer
                .Where(p => p.Layer == layerNo)
                .SelectMany(p =>
                {
                    var subplatform = _platformWithSubPlatforms[platform][p.Index];
                    var polygonSubPlatform = new Polygon3D(subplatform.PtList);
                    List<PointD> intersectionPoints = new List<PointD>();
                    Point3D intersectionPoint = default;
                    foreach (var line in polygonSubPlatform.GetPolyLines())
                    {
                        if (plane.Intersect(line, Plane3DSegmentIntersectionType.OnSegment, out intersectionPoint))
                            intersectionPoints.Add(new PointD(intersectionPoint.X, intersectionPoint.Y));
                    }

                    return intersectionPoints;
                })
                .Distinct().ToList();
            
            if (lowestLevelSubPlatforms.Count != 0)
            {
                var convexHull = new CutFillAlgo().ConvHull(lowestLevelSubPlatforms);
                // The first node of each hull face becomes an outline vertex.
                slopeBound = new PolygonD(convexHull.Key.Select(faceIndex => lowestLevelSubPlatforms[faceIndex.NodeIndex[0]]).ToList());
            }
            else
            {
                // With no plane hits, the whole union outline is used instead.
                slopeBound = exteriorPolygon;
            }
            
            return lowestPointPlatform.Z;
        }

        /// <summary>
        /// Converts the polygon's triangulation into index triangles over its own PtList; IndexOf
        /// returns the first equal point, or -1 for a point not in the list.
        /// </summary>
        private static IndexTriangle[] Triangulation(Polygon3D platform)
        {
            List<IndexTriangle> indexTriangles = new List<IndexTriangle>();
            var triangles = platform.Triangulate();
            for (int i = 0; i < triangles.Count; i++)
            {
                var v1 = platform.PtList.IndexOf(triangles[i].Pt1);
                var v2 = platform.PtList.IndexOf(triangles[i].Pt2);
                var v3 = platform.PtList.IndexOf(triangles[i].Pt3);
                var idT = new IndexTriangle(v1, v2, v3);
                indexTriangles.Add(idT);
            }
            return indexTriangles.ToArray();
        }

        private Mesh RenderWater(Platform platform, PolygonD exteriorPolygon, double lowestReferencePoint)
        {
            devDept.Geometry.Point3D[] point3Ds;
            var water = platform.PolyBound3D();
            // Same flat test as in GetLowestReferencePoint, so both methods take the same branch
            // for a given platform.
            if (platform.CutFillRatios.All(p => p.SlopeDirection == 0 || p.AutoSlope == AutoSlope.No))
            {
                // The vertices come from PtList while the triangles index into PolyBound3D, so the
                // two lists must list points in the same order.
                point3Ds = platform.PtList.Select(p => new devDept.Geometry.Point3D(p.X, p.Y, lowestReferencePoint - 100)).ToArray();
            }
            else
            {
                // For sloped ponds the water covers the union outline, so the vertices and the
                // triangles both come from that outline.
                water = new Polygon3D(CGAPIInteropWrapper.PolygonUnion(new[] { exteriorPolygon, platform.PolyBound() }).First().Exterior.PointList.Select(p => new Point3D(p, lowestReferencePoint - 100)).ToList());
                point3Ds = water.PtList.Select(p => new devDept.Geometry.Point3D(p.X, p.Y, p.Z)).ToArray();
            }
       
            var mesh = new Mesh((Mesh.natureType)5){ EdgeStyle = (Mesh.edgeStyleType)0 };
            mesh.Vertices = point3Ds;
            mesh.Triangles = Triangulation(water);
            mesh.ColorMethod = colorMethodType.byLayer;
            // Alpha 128 makes the water half transparent.
            mesh.Color = Color.FromArgb(128, Color.DeepSkyBlue);
            return mesh;
        }
    }
}
