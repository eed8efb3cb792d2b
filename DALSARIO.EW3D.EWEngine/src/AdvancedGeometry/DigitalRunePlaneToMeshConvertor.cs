/*
 * Turns a list of three-point Plane3D triangles into an indexed mesh. Convert copies each triangle
 * into a DigitalRune TriangleMesh and merges vertices closer than the tolerance with WeldVertices.
 * It then writes each index triple as an Element and each welded vertex as a Point3D coordinate of
 * ElementCoord. TriangleMesh and ElementCoord stay null until Convert runs, and they are rebuilt
 * on every call.
 */
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.CGAPINet;
using DALSARIO.CGAPINet.AdvancedGeometry;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    class DigitalRunePlaneToMeshConvertor : IPlaneToMeshConvertor
    {
        public ElementCoordinate3D ElementCoord { get; private set; }
        public List<Plane3D> Triangles { get; private set; }
        public TriangleMesh TriangleMesh { get; private set; }
        public DigitalRunePlaneToMeshConvertor(params Plane3D[] triangles) :
            this(triangles.ToList())
        {

        }
        public DigitalRunePlaneToMeshConvertor(List<Plane3D> triangles)
        {
            Triangles = triangles;
        }
        public void Convert(float tolerance)
        {
            TriangleMesh = new TriangleMesh();
            foreach (var plane3D in Triangles)
            {
                // Coordinates are narrowed from double to float here, so the output coordinates
                // carry float precision.
                var v1 = new Vector3F((float)plane3D.Pt1.X, (float)plane3D.Pt1.Y, (float)plane3D.Pt1.Z);
                var v2 = new Vector3F((float)plane3D.Pt2.X, (float)plane3D.Pt2.Y, (float)plane3D.Pt2.Z);
                var v3 = new Vector3F((float)plane3D.Pt3.X, (float)plane3D.Pt3.Y, (float)plane3D.Pt3.Z);
                var triangle3 = new Triangle(v1, v2, v3);
                TriangleMesh.Add(triangle3, false);
            }
            // Welding rewrites Indices so that triangles sharing a corner point to the same
            // vertex, which is what lets Elements express adjacency.
            TriangleMesh.WeldVertices(tolerance);
            ElementCoord = new ElementCoordinate3D();
            ElementCoord.Elements = new List<Element>();
            // Indices holds three entries per triangle, so i steps by 3 and each triple becomes
            // one Element.
            for (int i = 0; i < TriangleMesh.Indices.Count; i += 3)
            {
                var element = new Element(new int[] { TriangleMesh.Indices[i], TriangleMesh.Indices[i + 1], TriangleMesh.Indices[i + 2] });
                ElementCoord.Elements.Add(element);
            }
            ElementCoord.Coordinates = TriangleMesh.Vertices.Select(vert => new Point3D(vert.X, vert.Y, vert.Z)).ToList();
        }

        public void Convert()
        {
            // Uses a default weld tolerance of 0.01.
            Convert(0.01f);
        }
    }
}
