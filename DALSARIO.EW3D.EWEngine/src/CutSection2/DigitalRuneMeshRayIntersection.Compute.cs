using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    /// <summary>
    /// The collision run of DigitalRuneMeshRayIntersection: each cut line's vertical face is
    /// collided with the terrain, and the terrain faces it touches give the crossings along the
    /// line.
    /// </summary>
    partial class DigitalRuneMeshRayIntersection
    {
        private readonly Dictionary<Shape, LineD> _cutLineOfShape = new Dictionary<Shape, LineD>();

        public void ComputeIntersection()
        {
            PointsWithFaceIndex = new List<SortedDictionary<double, FaceIndexList>>();
            var objects = CreateCollisionObjects();
            for (int k = 0; k < Lines.Count; k++)
            {
                // Object k + 1 is the face of Lines[k].
                _cutLineOfShape[objects[k + 1].GeometricObject.Shape] = Lines[k];
                var domain = new CollisionDomain(new CollisionDetection());
                domain.CollisionObjects.Add(objects[0]);
                domain.CollisionObjects.Add(objects[k + 1]);
                domain.BroadPhase.Filter = new DelegatePairFilter<CollisionObject>(FilteringCondition);
                domain.Update(0);
                CollectAllIntersectionPoint(domain.ContactSets);

                var crossings = new SortedDictionary<double, FaceIndexList>();
                foreach (var point in IntersectedPoints)
                {
                    if (!crossings.ContainsKey(point.Key))
                        crossings[point.Key] = new FaceIndexList();
                    if (!crossings[point.Key].Contains(point.Value))
                        crossings[point.Key].Add(point.Value);
                }
                PointsWithFaceIndex.Add(crossings);
            }
        }

        /// <summary>
        /// Where the cut line of the given face crosses the edges of terrain face faceIndex, as
        /// (position along the line rounded to 10 decimals, face index).
        /// </summary>
        private IEnumerable<KeyValuePair<double, int>> FindIncidentInfo(TriangleMeshShape cutPlane, int faceIndex)
        {
            return new FindIncidentInfo(MeshNetwork.FindTriangle(faceIndex), _cutLineOfShape[cutPlane]).IntersectingPoints()
                .Select(res => new KeyValuePair<double, int>(Math.Round(res.Key, 10), faceIndex));
        }
    }
}
