
/*
 * Triangulates a Polygon3D and finds the edges on its outer boundary. Triangulation must be called
 * first, because until then ElementCoord and OuterEdgeIndex are null and OuterEdges fails. It
 * triangulates the polygon and converts the result into nodes and elements. It then gets each
 * distinct edge once and keeps the edges that have no mate triangle. OuterEdges pairs each kept
 * edge with the plane of the triangle it came from.
 */
using DALSARIO.CGAPINet;
using DALSARIO.CGAPINet.AdvancedGeometry;
using DALSARIO.EW3D.EWData.AdvancedGeometry;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using devDept.Geometry;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    public class Polygon3DMesher
    {
        /// <summary>
        /// Polygon3D to convert to a meshed surface
        /// </summary>
        public Polygon3D Poly { get; private set; }

        public Polygon3DMesher(Polygon3D polygon3D)
        {
            Poly = polygon3D;
        }

        /// <summary>
        /// Copies the first three node indices of each element into an N by 3 array, the shape that
        /// GetEdgesWithoutDuplicates is given here.
        /// </summary>
        static int[,] GetPolyIndex(ElementCoordinate3D elementCoordinate3D)
        {
            var polyIndex = new int[elementCoordinate3D.Elements.Count, 3];
            for (int i = 0; i < elementCoordinate3D.Elements.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    polyIndex[i, j] = elementCoordinate3D.Elements[i][j];
                }
            }
            return polyIndex;
        }

        /// <summary>
        /// Element Coordinate resulted from the triangulation operation 
        /// </summary>
        public ElementCoordinate3D ElementCoord { get; private set; }

        /// <summary>
        /// Outside Edges Index in the form of KeyValue (Triangle Index, Line3D)
        /// </summary>
        public List<KeyValuePair<int, Line3D>> OuterEdgeIndex { get; private set; }

        /// <summary>
        /// Builds the plane through the element's first three nodes, read from ElementCoord.
        /// </summary>
        Plane3D ConvertToPlane(Element element)
        {
            return new Plane3D(ElementCoord.Coordinates[element.NodeList[0]], ElementCoord.Coordinates[element.NodeList[1]], ElementCoord.Coordinates[element.NodeList[2]]);
        }

        public List<KeyValuePair<Plane3D, Line3D>> OuterEdges
        {
            get
            {
                // Rebuilds the list and its planes on every read.
                return OuterEdgeIndex.Select(keyValue => new KeyValuePair<Plane3D, Line3D>(ConvertToPlane(ElementCoord.Elements[keyValue.Key]), keyValue.Value)).ToList();
            }
        }

        public void Triangulation()
        {
            var plane = Poly.Triangulate();

            var converter = new EyeshotPlaneToMeshConvertor(plane);
            converter.Convert();
            ElementCoord = converter.ElementCoord;
            var edges = devDept.Geometry.Utility.GetEdgesWithoutDuplicates(GetPolyIndex(ElementCoord), ElementCoord.Coordinates.Count);
            //get the edge which only has one triangle --> Boundary
            OuterEdgeIndex = new List<KeyValuePair<int, Line3D>>();
            for (int i = 0; i < edges.GetLength(0); i++)
            {
                if (edges[i, 3] == -1)
                {
                    //there is no mate for this edge
                    var pt1 = ElementCoord.Coordinates[edges[i, 0]];
                    var pt2 = ElementCoord.Coordinates[edges[i, 1]];
                    var line3D = new Line3D(pt1, pt2);
                    // Column 2 of the edge row is stored as the triangle index that OuterEdges
                    // later uses to index ElementCoord.Elements. Columns 0 and 1 are the edge's
                    // node indices.
                    KeyValuePair<int, Line3D> outerEdgeIndex = new KeyValuePair<int, Line3D>(edges[i, 2], line3D);
                    OuterEdgeIndex.Add(outerEdgeIndex);
                }
            }
        }
    }
}
