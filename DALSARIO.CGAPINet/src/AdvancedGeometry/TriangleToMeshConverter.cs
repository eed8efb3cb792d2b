/*
 * Builds an indexed triangle mesh from 3D triangles. Every constructor turns its input into a list
 * of Plane3D. Convert walks that list once: AddToDict gives each distinct corner point a node
 * index in first-seen order, and each triangle becomes one three-node Element. The map is then
 * flattened into the coordinate list. ElementCoord is null until Convert runs, and each call
 * replaces it.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;
using System.Linq;

namespace DALSARIO.CGAPINet.AdvancedGeometry
{
    public class TriangleToMeshConverter : IPlaneToMeshConvertor
    {
        /// <summary>
        /// Only the first three vertices of each Polygon3D are used; any further vertices are
        /// dropped.
        /// </summary>
        public TriangleToMeshConverter(List<Polygon3D> triangles) : this(
            triangles.Select(tri => new Plane3D(tri[0], tri[1], tri[2])).ToList())
        {

        }

        public TriangleToMeshConverter(params Plane3D[] triangles) : this(triangles.ToList())
        {

        }

        public TriangleToMeshConverter(List<Plane3D> triangles)
        {
            Triangles = triangles;
        }

        public ElementCoordinate3D ElementCoord { get; private set; }

        public List<Plane3D> Triangles { get; }

        /// <summary>
        /// Returns the stored node index for pt, or assigns the next one, which equals the current
        /// count, so indices stay dense from zero. For triangles (A,B,C) then (B,C,D), A to D get 0
        /// to 3 and the elements become (0,1,2) and (1,2,3).
        /// </summary>
        private int AddToDict(BiDictionary<Point3D, int> biDict, Point3D pt)
        {
            int index = 0;
            if (!biDict.TryGetByFirst(pt, ref index))
            {
                index = biDict.Count;
                biDict.Add(pt, biDict.Count);

            }
            return index;
        }

        public void Convert()
        {
            var biDict = new BiDictionary<Point3D, int>();
            var elements = new List<Element>();

            foreach (Plane3D polyTriangle in Triangles)
            {
                int node1 = AddToDict(biDict, polyTriangle.Pt1);
                int node2 = AddToDict(biDict, polyTriangle.Pt2);
                int node3 = AddToDict(biDict, polyTriangle.Pt3);

                elements.Add(new Element(node1, node2, node3));
            }

            // Each stored value is a unique dense index, so writing by value puts every point at
            // its node position with no gaps.
            Point3D[] pts = new Point3D[biDict.Count];
            foreach (var pair in biDict)
            {
                pts[pair.Value] = pair.Key;
            }


            ElementCoord = new ElementCoordinate3D
            {
                Coordinates = pts.ToList(),
                Elements = elements
            };
        }
    }
}
