/*
 * A DigitalRune triangle-mesh shape tagged with a mesh type, its source index and the indexes of
 * connected sources. The collision domain uses these to skip hits on itself and its neighbours.
 */
using System.Collections.Generic;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class TriangleMeshShapeWithIndex : TriangleMeshShape
    {
        public TriangleMeshShapeWithIndex(TriangleMesh mesh, TriangleMeshType meshType, int originalIndex,
            List<int> connectingIndexes) : base(mesh)
        {
            this.MeshType = meshType;
            this.OriginalIndex = originalIndex;
            this.ConnectingIndexes = connectingIndexes;
        }

        public List<int> ConnectingIndexes { get; }

        public TriangleMeshType MeshType { get; }
        public int OriginalIndex { get; }

        /// <summary>
        /// By default the hit triangle is added to collisions.Constraints, and a null collection
        /// throws here. Subclasses override this to file it elsewhere.
        /// </summary>
        public virtual void HandleCollision(CollisionCollection? collisions, PlanePart slope, Triangle triangle)
        {
            collisions.Constraints.Add(triangle);
        }
    }
}
