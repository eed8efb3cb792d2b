/*
 * Converts 3D triangles into an indexed triangle mesh while keeping each point's Z, so
 * ElementCoord ends up as a vertex list plus index triples. Any input form ends in the list
 * constructor. Polygons become planes through their first three points, and a params array is
 * copied into a list. Convert must run before ElementCoord is read, because it stays null until
 * then.
 */
using DALSARIO.CGAPINet;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;


namespace DALSARIO.CGAPINet.AdvancedGeometry
{
    public class EyeshotPlaneToMeshConvertor: IPlaneToMeshConvertor
    {
        /// <summary>
        /// Only points 0 to 2 of each polygon are used, so any further points are ignored, and a
        /// polygon with fewer than three points throws.
        /// </summary>
        public EyeshotPlaneToMeshConvertor(List<DALSARIO.Geometry.Polygon3D> triangles) :
            this(triangles.Select(tri => new DALSARIO.Geometry.Plane3D(tri[0], tri[1], tri[2])).ToList())
        {

        }
        public EyeshotPlaneToMeshConvertor(params DALSARIO.Geometry.Plane3D[] triangles):this(triangles.ToList())
        {
            
        }

        public EyeshotPlaneToMeshConvertor(List<DALSARIO.Geometry.Plane3D> triangles)
        {
            devDept.Geometry.UtilityEx.Unlock("YOUR-EYESHOT-LICENSE-KEY");
            Triangles = triangles;
        }

        public ElementCoordinate3D ElementCoord { get; private set; }

        public List<DALSARIO.Geometry.Plane3D> Triangles { get; private set; }


        public void Convert()
        {
            devDept.Eyeshot.Entities.Mesh tempMesh = new devDept.Eyeshot.Entities.Mesh();
            // Same flattening as the 2D converter, except that Z is carried through, so the mesh
            // keeps each triangle's height.
            tempMesh.FromTriangles(Triangles.SelectMany(tri => tri.PointList.Select(pt => new devDept.Geometry.Point3D(pt.X, pt.Y, pt.Z))).ToArray());
            ElementCoord = new ElementCoordinate3D
            {
                Coordinates = tempMesh.Vertices.Select(vert => new DALSARIO.Geometry.Point3D(vert.X, vert.Y, vert.Z)).ToList(),
                Elements = tempMesh.Triangles.Select(tri => new DALSARIO.CGAPINet.Element(new int[] { tri.V1, tri.V2, tri.V3 })).ToList()
            };
        }
    }
}
