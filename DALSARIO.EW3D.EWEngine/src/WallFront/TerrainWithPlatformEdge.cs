/*
 * Finds where the terrain's outer boundary edges cross platform surfaces and builds a wall polygon
 * at each crossing, using DigitalRune collision detection. GenerateWallFront wraps each boundary
 * edge in a box and records which edge each box came from. It merges all platform polygons into
 * one two-sided triangle mesh and places the boxes and the mesh in separate collision groups. A
 * pair filter lets only box-versus-mesh pairs be tested. For each contact set, the touched
 * platform triangles are examined. The edge is mapped onto the first triangle it lies on, and the
 * quad between the edge and that mapped line becomes a wall if its area exceeds 0.01. The
 * properties are filled by GenerateWallFront, so they are null until it runs.
 */
using DALSARIO.CGAPINet;
using System;
using System.Collections.Generic;
using System.Text;
using DigitalRune.Geometry;
using System.Linq;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWData.AdvancedGeometry;
using DigitalRune.Geometry.Shapes;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Collisions;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.WallFront
{
    class TerrainWithPlatformEdge
    {
        public List<DALSARIO.Geometry.Polygon3D> Platforms { get; private set; }
        public List<DALSARIO.Geometry.Line3D> EdgeLines { get; private set; }
        public CollisionDomain collisionDomain { get; private set; }
        public TriangleMeshShape PlatformMeshShape { get; private set; }
        public Dictionary<IGeometricObject, DALSARIO.Geometry.Line3D> EdgeGeometricInfo { get; private set; }
        enum CollisionGroup
        {
            Platform,
            WallFront
        }
        public TerrainWithPlatformEdge(ElementCoordinate3D xorTerrain, List<DALSARIO.Geometry.Polygon3D> platforms) :
                                       this(FindEdges(xorTerrain), platforms) { }

        /// <summary>
        /// Each outer edge from MeshAuxilaryMethod is a pair of vertex indices, e1 and e2, into the
        /// terrain coordinates. These are turned into 3D segments in the order returned.
        /// </summary>
        public static List<DALSARIO.Geometry.Line3D> FindEdges(ElementCoordinate3D xorTerrain)
        {
            var advancedXorTerrain = new MeshAuxilaryMethod(xorTerrain);
            return advancedXorTerrain.FindOuterEdgeIndex().Select(edgeLine =>
            {
                return new DALSARIO.Geometry.Line3D(xorTerrain.Coordinates[edgeLine.e1], xorTerrain.Coordinates[edgeLine.e2]);
            }).ToList();
        }

        public TerrainWithPlatformEdge(List<DALSARIO.Geometry.Line3D> edgeLines, List<DALSARIO.Geometry.Polygon3D> platforms)
        {
            Platforms = platforms;
            EdgeLines = edgeLines;
        }
        /// <summary>
        /// Produces one box per line in the same order as the input, centred on the line.
        /// SetEdgeGeometricInfo relies on this order to pair box i with EdgeLines[i].
        /// </summary>
        static List<GeometricObject> GeneratePolyShape(List<DALSARIO.Geometry.Line3D> line3Ds, BoxShapeStruct boxShapeStruct)
        {
            List<GeometricObject> geometricObjects = new List<GeometricObject>();
            foreach (var line in line3Ds)
            {
                var method = new LineToBox(boxShapeStruct);
                var box = method.GenerateBoxGeometryShape((LineD)line, LineToBox.EnumCondition.Middle);
                geometricObjects.Add(box);
            }
            return geometricObjects;
        }


        /// <summary>
        /// Triangulates every platform polygon into a single mesh. It is two-sided so contacts
        /// register from either face, and it has an AABB partition over its triangles.
        /// </summary>
        static GeometricObject CreateMeshShape(List<DALSARIO.Geometry.Polygon3D> poly3D)
        {
            DigitalRunePlaneToMeshConvertor geometricObjectConvertor = new DigitalRunePlaneToMeshConvertor(poly3D.SelectMany(pol => pol.Triangulate()).ToList());
            geometricObjectConvertor.Convert();
            return new GeometricObject(new TriangleMeshShape(geometricObjectConvertor.TriangleMesh)
            {
                IsTwoSided = true,
                Partition = new AabbTree<int>()
            });
        }

        /// <summary>
        /// The platform mesh is the only TriangleMeshShape added, so it alone gets the Platform
        /// group and every box gets WallFront.
        /// </summary>
        static void SetCollisionGroup(CollisionObjectCollection collisionObjectCollection)
        {
            foreach (var obj in collisionObjectCollection)
            {
                if (obj.GeometricObject.Shape is TriangleMeshShape)
                {
                    obj.CollisionGroup = (int)CollisionGroup.Platform;
                    continue;
                }
                obj.CollisionGroup = (int)CollisionGroup.WallFront;
            }
        }
        /// <summary>
        /// With the filter in place, each contact set pairs the platform mesh with one box, and the
        /// mesh may be either ObjectA or ObjectB. The box's object is the key that recovers the
        /// original edge. Only the first triangle that IsLineOnTriangle accepts is used. Sets with
        /// no such triangle are skipped, as are quads of area 0.01 or less.
        /// </summary>
        private List<DALSARIO.Geometry.Polygon3D>  SetCollisionDetectionINformation(ContactSetCollection contactSetCollection)
        {
            List<DALSARIO.Geometry.Polygon3D> result = new List<DALSARIO.Geometry.Polygon3D>();
              
            foreach (var contactSet in contactSetCollection)
            {
                List<int> TriangleMeshIndex = new List<int>();  // Contact 包含两个CO对象
                DALSARIO.Geometry.Line3D edgeLine = DALSARIO.Geometry.Line3D.Empty;
                if (contactSet.ObjectA.GeometricObject.Shape is TriangleMeshShape)
                {
                    TriangleMeshIndex.AddRange(contactSet.Select(contact => contact.FeatureA));    // FeatureA是三角形索引
                    edgeLine = EdgeGeometricInfo[contactSet.ObjectB.GeometricObject];
                }
                if (contactSet.ObjectB.GeometricObject.Shape is TriangleMeshShape)
                {
                    TriangleMeshIndex.AddRange(contactSet.Select(contact => contact.FeatureB));
                    edgeLine = EdgeGeometricInfo[contactSet.ObjectA.GeometricObject];
                }

                var triangleMesh = TriangleMeshIndex.Select(tri => { return this.PlatformMeshShape.Mesh.GetTriangle(tri); }).ToList();
                var intersectPlaneTriangle = triangleMesh.Select(tri1 => new TriangleAuxilaryMethod(tri1, (LineD)edgeLine)).Where(tr => tr.IsLineOnTriangle()).ToList();
                if (intersectPlaneTriangle.Count() < 1) continue;
                var line3DOnPlatform = intersectPlaneTriangle.First().Map3DLine();
                // The vertex order (edge start, edge end, mapped end, mapped start) keeps the
                // quad's outline from crossing itself.
                var platform3DWall = new DALSARIO.Geometry.Polygon3D(edgeLine.StartPoint, edgeLine.EndPoint, line3DOnPlatform.EndPoint, line3DOnPlatform.StartPoint);
                if (Math.Abs(platform3DWall.Area()) > 0.01)
                {
                    result.Add(platform3DWall);
                }
            }
            return result;
        }
        /// <summary>
        /// The call order matters. Boxes are created and keyed to their edges first, then the
        /// domain is built and objects added, then groups and the filter are set before Update(0)
        /// computes contacts. The contact sets are then turned into walls.
        /// </summary>
        public List<DALSARIO.Geometry.Polygon3D> GenerateWallFront(BoxShapeStruct boxShapeStruct)
        {
            List<GeometricObject> wallFrontGeometricObject = GeneratePolyShape(EdgeLines, boxShapeStruct);
            SetEdgeGeometricInfo(wallFrontGeometricObject);
            collisionDomain = new CollisionDomain(new CollisionDetection());
            SetCollisionObjectInfo(wallFrontGeometricObject);
            SetCollisionGroup(collisionDomain.CollisionObjects);
            collisionDomain.BroadPhase.Filter = new DelegatePairFilter<CollisionObject>(FilteringCondition);
            collisionDomain.Update(0);
            return SetCollisionDetectionINformation(collisionDomain.ContactSets);
        }
        void SetCollisionObjectInfo(List<GeometricObject> wallFrontGeometricObject)
        {
            // 构建平台
            var pla3Ds = CreateMeshShape(this.Platforms);
            this.PlatformMeshShape = (TriangleMeshShape)(pla3Ds.Shape);
            var platformCollObject = new CollisionObject(pla3Ds);
            var wallCollObject = wallFrontGeometricObject.Select(wall => new CollisionObject(wall));
            collisionDomain.CollisionObjects.Add(platformCollObject);
            collisionDomain.CollisionObjects.AddRange(wallCollObject);
        }
        void SetEdgeGeometricInfo(List<GeometricObject> wallFrontGeometricObject)
        {
            this.EdgeGeometricInfo = new Dictionary<IGeometricObject, DALSARIO.Geometry.Line3D>();
            for (int i = 0; i < this.EdgeLines.Count; i++)
            {
                // Keys are the box instances themselves, so the same objects must be the ones
                // wrapped in collision objects. Otherwise the lookups during contact handling
                // would fail.
                this.EdgeGeometricInfo.Add(wallFrontGeometricObject[i], EdgeLines[i]);
            }
        }
        /// <summary>
        /// Box-to-box pairs share the WallFront group and are rejected, leaving only
        /// box-to-platform pairs for narrow-phase testing.
        /// </summary>
        static bool FilteringCondition(DigitalRune.Collections.Pair<CollisionObject> arg)
        {
            return arg.First.CollisionGroup != arg.Second.CollisionGroup;
        }


    }
}
