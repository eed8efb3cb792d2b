/*
 * Does the same point-sharing triangle-to-mesh conversion as the 3D converter, but for 2D PolygonD
 * triangles, reading vertices 0 to 2 of each. Convert must run before ElementCoord is read. It
 * maps each distinct point to a dense node index, builds one Element per triangle, and flattens
 * the map into Coordinates ordered by index.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;
using System.Linq;

namespace DALSARIO.CGAPINet.AdvancedGeometry
{
    public class TriangleToMeshConverter2D
    {

        public TriangleToMeshConverter2D(List<PolygonD> triangles)
        {
            Triangles = triangles;
        }

        public ElementCoordinate2D ElementCoord { get; private set; }

        public List<PolygonD> Triangles { get; }

        private int AddToDict(BiDictionary<PointD, int> biDict, PointD pt)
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
            var biDict = new BiDictionary<PointD, int>();
            var elements = new List<Element>();

            foreach (PolygonD polyTriangle in Triangles)
            {
                // Vertices past index 2 are ignored, so a polygon with more corners contributes
                // only its first three vertices.
                int node1 = AddToDict(biDict, polyTriangle[0]);
                int node2 = AddToDict(biDict, polyTriangle[1]);
                int node3 = AddToDict(biDict, polyTriangle[2]);

                elements.Add(new Element(node1, node2, node3));
            }

            PointD[] pts = new PointD[biDict.Count];
            foreach (var pair in biDict)
            {
                pts[pair.Value] = pair.Key;
            }


            ElementCoord = new ElementCoordinate2D
            {
                Coordinates = pts.ToList(),
                Elements = elements
            };
        }
    }
}
