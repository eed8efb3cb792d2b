// Stand-in for DigitalRune.Geometry.Shapes.TriangleMeshShape: a surface made of a triangle mesh,
// with an optional spatial partition over its triangle indices. Own code.
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Shapes
{
    public class TriangleMeshShape : Shape
    {
        private ITriangleMesh _mesh;
        private ISpatialPartition<int> _partition;

        public TriangleMeshShape(ITriangleMesh mesh)
        {
            _mesh = mesh;
        }

        /// <summary>
        /// Setting a new mesh refills the partition with the new mesh's triangles.
        /// </summary>
        public ITriangleMesh Mesh
        {
            get => _mesh;
            set
            {
                _mesh = value;
                Fill(_partition);
            }
        }

        /// <summary>
        /// Stored for the callers; contacts here are found with both sides of each triangle.
        /// </summary>
        public bool IsTwoSided { get; set; }

        /// <summary>
        /// A partition set here is filled with the indices of the mesh's triangles, and their boxes
        /// are read from the mesh.
        /// </summary>
        public ISpatialPartition<int> Partition
        {
            get => _partition;
            set
            {
                _partition = value;
                Fill(_partition);
            }
        }

        private void Fill(ISpatialPartition<int> partition)
        {
            if (partition == null)
            {
                return;
            }
            partition.Clear();
            partition.GetAabbForItem = i => _mesh.GetTriangle(i).Aabb;
            for (int i = 0; i < (_mesh?.NumberOfTriangles ?? 0); i++)
            {
                partition.Add(i);
            }
        }

        public override Vector3F InnerPoint
        {
            get
            {
                if (_mesh == null || _mesh.NumberOfTriangles == 0)
                {
                    return Vector3F.Zero;
                }
                var triangle = _mesh.GetTriangle(0);
                return (triangle.Vertex0 + triangle.Vertex1 + triangle.Vertex2) / 3;
            }
        }

        /// <summary>
        /// The clone gets its own copy of the mesh (so that moving it leaves this one in place) and,
        /// where this shape has one, a new AABB tree.
        /// </summary>
        public override Shape Clone()
        {
            var mesh = _mesh is TriangleMesh triangleMesh ? triangleMesh.Clone() : Copy(_mesh);
            return new TriangleMeshShape(mesh)
            {
                IsTwoSided = IsTwoSided,
                Partition = _partition == null ? null : new AabbTree<int>()
            };
        }

        public override TriangleMesh GetMesh(float relativeError, int iterationLimit) => Copy(_mesh);

        private static TriangleMesh Copy(ITriangleMesh source)
        {
            var mesh = new TriangleMesh();
            for (int i = 0; i < (source?.NumberOfTriangles ?? 0); i++)
            {
                mesh.Add(source.GetTriangle(i), false);
            }
            return mesh;
        }

        internal override IEnumerable<(int Feature, IList<Triangle> Triangles)> GetFeatures()
        {
            return Enumerable.Range(0, _mesh?.NumberOfTriangles ?? 0)
                .Select(i => (i, (IList<Triangle>)new[] { _mesh.GetTriangle(i) }));
        }
    }
}
