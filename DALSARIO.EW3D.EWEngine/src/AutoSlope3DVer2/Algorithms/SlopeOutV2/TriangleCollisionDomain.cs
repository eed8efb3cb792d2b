/*
 * Builds slope surfaces layer by layer and works out where they hit terrain, walls and other
 * slopes, using a DigitalRune dynamic AABB tree as the broad phase over triangle-mesh shapes. The
 * constructor clones every constraint mesh, shifts it by a shared offset and indexes its
 * triangles. GeneratePlanes then advances each composite plane with MoveNext and tests each new
 * layer against shapes already in the tree. It sorts the hit triangles by shape type into a
 * CollisionCollection and adds the layer to the tree, so later layers collide with it. Cut slopes
 * run before the others, and a second pass adds bounding walls per plane. GetReflectionPoints is
 * separate: it casts rays along lines against terrain meshes only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using Triangle = DigitalRune.Geometry.Shapes.Triangle;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class TriangleCollisionDomain : ICollisionDomain, IReflectionPointProvider
    {
        public IList<CompositePlane> CompositePlanes { get; set; }

        /// <summary>
        /// Caps layer depth: a plane is queued again only while its Depth is below this value,
        /// which the constructor sets to 100.
        /// </summary>
        public int MaxLayer { get; set; }
        /// <summary>
        /// Shift subtracted from every stored mesh and passed to line conversion, plane generation
        /// and constraint handling. It is zero when shouldOffset is false.
        /// </summary>
        private readonly PointD _offset;

        /// <summary>
        /// Holds all constraints, each generated layer and each bounding wall. An item's box is
        /// read from item.Partition, so every shape needs its Partition set before Add.
        /// </summary>
        private readonly DynamicAabbTree<TriangleMeshShapeWithIndex> _broadPhase;

        /// <summary>
        /// Turns general geometric objects into indexed mesh shapes first. The sequence is lazy, so
        /// conversion runs each time the main constructor enumerates it.
        /// </summary>
        public TriangleCollisionDomain(IEnumerable<IGeometricObject> constraints,
            List<CompositePlane> compositePlane,
            bool shouldOffset)
            : this(ConvertConstraints(constraints), compositePlane, shouldOffset)
        {
        }

        private static IEnumerable<TriangleMeshShapeWithIndex> ConvertConstraints(IEnumerable<IGeometricObject> constraints)
        {
            foreach (var constriant in constraints)
            {
                var shape = constriant.Shape;
                // A composite is replaced by the converted shapes of its children, recursively.
                if (shape is CompositeShape compositeShape)
                {
                    foreach (var triangleMeshShape in ConvertConstraints(compositeShape.Children))
                    {
                        yield return triangleMeshShape;
                    }

                    continue;
                }

                // Only boxes and triangle-mesh shapes yield a mesh. A box mesh gets the object's
                // pose applied, a TriangleMeshShape's mesh is used as stored, and any other shape
                // leaves mesh null.
                TriangleMesh? mesh = null;
                if (shape is BoxShape boxShape)
                {
                    mesh = boxShape.GetMesh(0, 1);
                    mesh.Transform(constriant.Pose.ToMatrix44F());
                }

                if (shape is TriangleMeshShape triangleMeshShapeD)
                {
                    mesh = triangleMeshShapeD.Mesh as TriangleMesh;
                }

                // Wall objects are tested first and keep their line and connecting polygon.
                // Objects without index data get type Unknown, index -1 and an empty connecting
                // list.
                if (constriant is WallGeometricObject wallG)
                {
                    yield return new WallConstraintShape(
                        mesh,
                        wallG.MeshType,
                        wallG.OriginalIndex,
                        wallG.ConnectingIndexes,
                        wallG.Line,
                        wallG.ConnectingPolygon
                    );
                    continue;
                }

                if (constriant is GeometricObjectWithIndex objectWithIndex)
                {
                    yield return new TriangleMeshShapeWithIndex(
                        mesh,
                        objectWithIndex.MeshType,
                        objectWithIndex.OriginalIndex,
                        objectWithIndex.ConnectingIndexes
                    );
                }
                else
                {
                    yield return new TriangleMeshShapeWithIndex(
                        mesh,
                        TriangleMeshType.Unknown,
                        -1,
                        new List<int>());
                }
            }
        }

        public TriangleCollisionDomain(
            IEnumerable<TriangleMeshShapeWithIndex> constraints,
            List<CompositePlane> compositePlanes,
            bool shouldOffset
        )
        {


            _broadPhase = new DynamicAabbTree<TriangleMeshShapeWithIndex>();
            _broadPhase.GetAabbForItem = meshShape => meshShape.Partition.Aabb;
            CompositePlanes = compositePlanes;
            if (shouldOffset)
            {
                // First() throws on an empty sequence, so offsetting needs at least one
                // constraint. Because constraints is enumerated again below, a lazy sequence is
                // converted twice.
                var firstShapeInnerPoint = constraints.First().InnerPoint;
                _offset = (PointD)StupidConvertor.Convert(firstShapeInnerPoint);
            }
            else
            {
                _offset = new PointD();
            }

            foreach (var shape in constraints)
            {
                // The mesh is cloned before translating so the incoming mesh stays unshifted. The
                // cast requires each shape's Mesh to be a TriangleMesh.
                var triangleMesh = (TriangleMesh)shape.Mesh;
                shape.Mesh = (ITriangleMesh)triangleMesh.Clone();
                ((TriangleMesh)shape.Mesh).Transform(Matrix44F.CreateTranslation(StupidConvertor.Convert(-_offset)));
                // A new AabbTree<int> holds triangle indices. Update(true) forces it to build now,
                // before Add reads its Aabb.
                shape.Partition = new AabbTree<int>();
                shape.Partition.Update(true);
                _broadPhase.Add(shape);
            }


            MaxLayer = 100;
        }


        public IDictionary<Line3D, IEnumerable<double>> GetReflectionPoints(IEnumerable<Line3D> lines)
        {
            // Only terrain meshes are hit-tested here.
            var walls = _broadPhase.Where(m => m.MeshType == TriangleMeshType.Terrain).ToList();

            Dictionary<Line3D, IEnumerable<double>> result = new();
            foreach (var line in lines)
            {
                // The ray runs from the line's start toward its end and is limited to the line's
                // length, so contact positions are distances from the start.
                var length = line.Length;
                Vector3F start = StupidConvertor.Convert(line.StartPoint, _offset);
                Vector3F end = StupidConvertor.Convert(line.EndPoint, _offset);
                Vector3F direction = end - start;
                direction.Normalize();
                Ray ray = new Ray(start, direction, (float)length);

                var hits = new List<double>();

                foreach (var meshShape in walls)
                {
                    foreach (var i in meshShape.Partition.GetOverlaps(ray))
                    {
                        Triangle triangle = meshShape.Mesh.GetTriangle(i);
                        float contactPosition = 0;
                        if (DigitalRune.Geometry.GeometryHelper.GetContact(ray, triangle, true, ref contactPosition))
                        {
                            // Dividing by length turns a distance into a fraction of the line: a
                            // hit 5 units along a 20-unit line gives 0.25.
                            hits.Add(contactPosition / length);
                        }
                    }
                }

                // Hits at exactly 0 or 1 or outside that range are dropped, and the rest are
                // sorted ascending as a lazy query. A line passed twice makes Add throw.
                result.Add(line, hits.Where(p => p > 0 && p < 1).OrderBy(p => p));
            }

            return result;
        }

        /// <summary>
        /// 返回結果中，Key=CompositePlane，代表上面與上方規範面
        /// Value=List<List<Polygon3D>>，代表多塊面，最外層List<List<Polygon3D>>：一層一層，List<Polygon3D>: 不同線產生的多塊面
        /// </summary>
        public Dictionary<CompositePlane, List<List<Polygon3D>>> GeneratePlanes()
        {
            // Results are keyed by each plane's Definition, so two planes sharing a Definition
            // make ToDictionary throw.
            var generatedComposites =
                CompositePlanes.Select(p => new GeneratedCompositePlane(p)).ToList();
            var orderedPlanes =
                generatedComposites.Where(p => p.Definition.IsCutSlope);
            var foldedPlanes =
                generatedComposites.Where(p => !p.Definition.IsCutSlope);
            // Cut slopes go first, lowest start Z first, with wall direction +1. The rest follow
            // highest first with direction -1, so they collide with cut-slope layers already in
            // the tree.
            SortedSet<GeneratedCompositePlane> planes =
                new SortedSet<GeneratedCompositePlane>(orderedPlanes, new PlaneOrderComparer(true));
            HandlePlanes(planes, 1);

            planes = new SortedSet<GeneratedCompositePlane>(foldedPlanes, new PlaneOrderComparer(false));
            HandlePlanes(planes, -1);

            return generatedComposites.ToDictionary(pl => pl.Definition, pl => pl.GetResultPolies());
        }

        private void HandlePlanes(SortedSet<GeneratedCompositePlane> orderedPlanes, int wallDirection)
        {
            // The basic pass empties the set it gets, so a copy with the same comparer keeps the
            // order for the vertical pass.
            var orderedPlanesBackup = new SortedSet<GeneratedCompositePlane>(orderedPlanes, orderedPlanes.Comparer);
            HandlePlanesBasicConstraints(orderedPlanes);
            HandlePlanesVerticalConstraints(orderedPlanesBackup, wallDirection);
        }

        private void HandlePlanesVerticalConstraints(SortedSet<GeneratedCompositePlane> orderedPlanes,
            int wallDirection)
        {
            foreach (var generatedCompositePlane in orderedPlanes)
            {
                // Walls are requested with a reach of 10000000000 whose sign follows
                // wallDirection.
                var slopeWallShape =
                    generatedCompositePlane.GetBoundingWalls(_offset, wallDirection * 10000000000);

                foreach (var item in slopeWallShape)
                {
                    item.Partition = new AabbTree<int>();
                    item.Partition.Update(true);
                    // The tree is refreshed before querying so that items added earlier are
                    // included.
                    _broadPhase.Update(false);
                    foreach (TriangleMeshShapeWithIndex meshShape in _broadPhase.GetOverlaps(item.Partition.Aabb))
                    {
                        // Shapes from the same source index or a connected one are skipped, and
                        // only slope layers count. On the first triangle pair in contact, the wall
                        // handles it once and moves on to the next mesh.
                        if (item.OriginalIndex == meshShape.OriginalIndex ||
                            item.ConnectingIndexes.Contains(meshShape.OriginalIndex))
                        {
                            continue;
                        }

                        if (meshShape is not SlopeMeshShape slopeMeshShape)
                        {
                            continue;
                        }

                        foreach (var pair in item.Partition.GetOverlaps(meshShape.Partition))
                        {
                            Triangle triangle1 = item.Mesh.GetTriangle(pair.First);
                            Triangle triangle2 = meshShape.Mesh.GetTriangle(pair.Second);
                            if (!DigitalRune.Geometry.GeometryHelper.HaveContact(triangle1, triangle2))
                            {
                                continue;
                            }

                            // No collection is passed here, so the outcome rests on the wall's own
                            // HandleCollision.
                            item.HandleCollision(null, slopeMeshShape.Definition, triangle2);
                            break;
                        }
                    }

                    // The wall is added after its tests, so later walls see it but it never tests
                    // against itself.
                    _broadPhase.Add(item);
                }
            }
        }

        /// <summary>
        /// Reports contact when any of the three vertices lies within 1e-6 of the unbounded plane
        /// through testTr, whether or not the vertex is inside the triangle.
        /// </summary>
        private static bool IsPtTouchTriangle(Triangle testTr, Vector3F v1, Vector3F v2, Vector3F v3)
        {
            double tol = 0.000001;
            Plane3D pl = StupidConvertor.Convert(testTr);
            if (pl.IsPointOnPlane(StupidConvertor.Convert(v1), tol))
            {
                return true;
            }

            if (pl.IsPointOnPlane(StupidConvertor.Convert(v2), tol))
            {
                return true;
            }

            if (pl.IsPointOnPlane(StupidConvertor.Convert(v3), tol))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Contact means the library's triangle test succeeds or, failing that, a vertex of either
        /// triangle lies on the other's plane.
        /// </summary>
        private static bool IsTriangleContact(Triangle tr1, Triangle tr2)
        {
            if (DigitalRune.Geometry.GeometryHelper.HaveContact(tr1, tr2))
            {
                return true;
            }

            if (IsPtTouchTriangle(tr1, tr2.Vertex0, tr2.Vertex1, tr2.Vertex2))
            {
                return true;
            }

            if (IsPtTouchTriangle(tr2, tr1.Vertex0, tr1.Vertex1, tr1.Vertex2))
            {
                return true;
            }

            return false;
        }

        private void HandlePlanesBasicConstraints(
            SortedSet<GeneratedCompositePlane> orderedPlanes
        )
        {
            // Works as a priority queue: the first plane by the comparer is taken out, advanced
            // one layer and put back only while it should continue below MaxLayer. Removing it
            // before MoveNext means any change to its sort key happens while it is outside the
            // set. A plane whose MoveNext gives no SlopeMeshShape is dropped for good.
            while (orderedPlanes.Any())
            {
                var plane = orderedPlanes.First();
                orderedPlanes.Remove(plane);
                if (plane.MoveNext(_offset) is not SlopeMeshShape shape)
                {
                    continue;
                }

                shape.Partition = new AabbTree<int>();
                shape.Partition.Update(true);
                _broadPhase.Update(false);

                CollisionCollection collisions = new();
                // Every contacting triangle of each overlapping shape, except the layer's own
                // source and connected sources, is passed to that shape's HandleCollision. The
                // shape's type decides which bucket receives it.
                foreach (TriangleMeshShapeWithIndex meshShape in _broadPhase.GetOverlaps(shape.Partition.Aabb))
                {
                    if (shape.OriginalIndex == meshShape.OriginalIndex ||
                        shape.ConnectingIndexes.Contains(meshShape.OriginalIndex))
                    {
                        continue;
                    }

                    foreach (var pair in shape.Partition.GetOverlaps(meshShape.Partition))
                    {
                        Triangle triangle1 = shape.Mesh.GetTriangle(pair.First);
                        Triangle triangle2 = meshShape.Mesh.GetTriangle(pair.Second);
                        if (!IsTriangleContact(triangle1, triangle2))
                        {
                            continue;
                        }

                        meshShape.HandleCollision(collisions, shape.Definition, triangle2);
                    }
                }

                // The three handlers run under a 0.01 epsilon in a fixed order: walls, then
                // constraints, then slopes.
                Epsilon.WithValue(
                    0.01,
                    () =>
                    {
                        new SlopeConstraintCollision(shape.Definition, collisions.Walls, plane.GetTopmostPt())
                            .Process();
                        new ConstraintCollisionHandler().Handle(shape.Definition, collisions.Constraints, _offset);
                        new SlopeCollisionHandler(shape.Definition, collisions.Slopes).Process();
                    }
                );
                // Adding the layer after its own tests makes it a constraint for the next layers
                // and for other planes.
                _broadPhase.Add(shape);
                if (plane.ShouldContinue && plane.Depth < MaxLayer)
                { 
                    orderedPlanes.Add(plane);
                }
            }
        }

        private class PlaneOrderComparer : IComparer<GeneratedCompositePlane>
        {
            private readonly bool _lowestFirst;

            public PlaneOrderComparer(bool lowestFirst)
            {
                _lowestFirst = lowestFirst;
            }

            /// <summary>
            /// Keys are compared in order: the start Z of the first ray group, then LineIndex, then
            /// hash codes as tie-breakers. The first key that differs decides, and the result is
            /// negated for highest-first. For example, Z 3 against 5 gives -1, so x sorts first
            /// when lowest-first and last when highest-first.
            /// </summary>
            public int Compare(GeneratedCompositePlane? x, GeneratedCompositePlane? y)
            {
                if (x == y)
                {
                    return 0;
                }

                IEnumerable<Func<GeneratedCompositePlane, IComparable>> funcList =
                    new List<Func<GeneratedCompositePlane, IComparable>>()
                    {
                        c => c.Definition.AlLRayGeometryGroups.StartPosition(0).Z,
                        c => c.Definition.LineIndex,
                        c => c.GetHashCode(),
                        c => c.Definition.GetHashCode(),
                    };
                foreach (var f in funcList)
                {
                    var i = f(x).CompareTo(f(y));
                    if (i == 0)
                    {
                        continue;
                    }

                    return _lowestFirst ? i : -i;
                }

                // Distinct objects with all keys equal return -1, so the SortedSet keeps both
                // rather than dropping one as a duplicate.
                return -1;
            }
        }
    }
}
