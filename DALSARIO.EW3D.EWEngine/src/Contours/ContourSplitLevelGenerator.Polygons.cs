using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    public partial class ContourSplitLevelGenerator
    {
        /// <summary>
        /// Splits the faces of both meshes, each point's Z taken as its value, at one level: the
        /// faces are broken into triangles and contoured together.
        /// </summary>
        public IEnumerable<Tuple<PolyHoles, double>> GetSplitLevelPolygons(double zLevel, IEnumerable<Polygon3D> platformMesh, IEnumerable<Polygon3D> terrainMesh)
        {
            var nodes = new List<Point3D>();
            var elements = new List<Element>();
            foreach (var triangle in platformMesh.Concat(terrainMesh).SelectMany(face => face.BreakIntoTriangles()))
            {
                elements.Add(new Element(nodes.Count, nodes.Count + 1, nodes.Count + 2));
                nodes.AddRange(new[] { triangle.Pt1, triangle.Pt2, triangle.Pt3 });
            }
            return GetContourSplitLevel(elements, nodes, nodes.Select(pt => pt.Z).ToList(), zLevel);
        }
    }
}
