/*
 * Finds terrain height at an XY point by casting a ray straight up through a DigitalRune triangle
 * mesh and reading the Z of the hit. The constructors wrap the mesh in a two-sided shape with an
 * AABB tree, then in a collision object that RayTriangleMeshAlgorithm tests against. Each query's
 * ray starts at MinZ and is MaxZ - MinZ long, so both bounds must enclose the terrain. The class
 * is marked Obsolete with error set to true, so any reference to it fails to compile.
 */
using DigitalRune.Geometry;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Collisions.Algorithms;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    /// <summary>
    /// 用來求指定座標的高度
    /// </summary>
    [Obsolete("no longer in used?", true)]
    class DigitalRuneTerrainZValueFinder : ITerrainZValueFinder
    {
        /// <summary>
        /// The static constructor registers the DigitalRune serial number once, before the type is
        /// first used.
        /// </summary>
        static DigitalRuneTerrainZValueFinder()
        {
            DigitalRune.Licensing.AddSerialNumber(
                "YOUR-DIGITALRUNE-SERIAL-NUMBER");
        }

        /// <summary>
        /// IsTwoSided lets the ray hit a triangle whichever way its winding faces, and the AabbTree
        /// partition narrows the candidate triangles for each ray.
        /// </summary>
        public DigitalRuneTerrainZValueFinder(TriangleMesh triangleMesh, double maxZ, double minZ) :
            this(new TriangleMeshShape(triangleMesh) { IsTwoSided = true, Partition = new AabbTree<int>() }, maxZ, minZ)
        {


        }
        public DigitalRuneTerrainZValueFinder(TriangleMeshShape triangleMeshShape, double maxZ, double minZ) :
            this(new GeometricObject(triangleMeshShape), maxZ, minZ)
        {
        }
        public DigitalRuneTerrainZValueFinder(IGeometricObject triangleMeshObject, double maxZ, double minZ)
        {
            MaxZ = maxZ;
            MinZ = minZ;
            TriangleMeshCollisionObject = new CollisionObject(triangleMeshObject);
            RayTriangleMeshAlgorithm = new RayTriangleMeshAlgorithm(new CollisionDetection());
        }
        public RayTriangleMeshAlgorithm RayTriangleMeshAlgorithm { get; private set; }
        public CollisionObject TriangleMeshCollisionObject { get; private set; }
        /// <summary>
        /// 該地形有向量的三角網格幾何資訊
        /// </summary>
        public GeometricObjectWithIndex TriangleMeshGeoObject => (GeometricObjectWithIndex)TriangleMeshCollisionObject.GeometricObject;

        /// <summary>
        /// 該地形三角面當中z座標最大的值
        /// </summary>
        public double MaxZ { get; private set; }
        /// <summary>
        /// 該地形三角面當中z座標最小的值
        /// </summary>
        public double MinZ { get; private set; }
        public List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }
        public List<double> FindZ(List<PointD> pointList)
        {
            var zvals = new List<double>();
            // Heights come back in the same order as the input points.
            foreach (var pt in pointList)
            {
                zvals.Add(FindZ(pt));
            }
            return zvals;
        }
        /// <summary>
        /// 求指該座標在該地形網格上的z座標
        /// </summary>
        public double FindZ(PointD pt)
        {
            int triangleIndex;
            return FindZ(pt, out triangleIndex);
        }
        /// <summary>
        /// 求指該座標在該地形網格上的z座標
        /// </summary>
        public double FindZ(PointD pt, out int triangleIndex)
        {
            var testRayObj = ConstructRayGeomObject(pt);
            var contactSet = RayTriangleMeshAlgorithm.GetContacts(TriangleMeshCollisionObject,
                new CollisionObject(testRayObj));
            // Only the first contact is read; FeatureA is the triangle index on object A, the
            // terrain mesh.
            triangleIndex = contactSet[0].FeatureA;
            return contactSet[0].PositionAWorld.Z;
        }
        /// <summary>
        /// 根據指定點去建立一條過該點往真Z向無限長的射線，起點位置則為該網格最低位置。
        /// </summary>
        GeometricObject ConstructRayGeomObject(PointD pt)
        {
            // Example: MinZ 10 and MaxZ 25 give a ray from (x, y, 10) along +Z with length 15,
            // reaching z = 25; all values are narrowed to float.
            var rayShape = new RayShape(new Vector3F((float)pt.X, (float)pt.Y, (float)MinZ), new Vector3F(0, 0, 1), (float)(MaxZ - MinZ));
            return new GeometricObject(rayShape);
        }

    }
}
