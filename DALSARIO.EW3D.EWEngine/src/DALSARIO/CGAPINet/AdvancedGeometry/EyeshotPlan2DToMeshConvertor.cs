/*
 * Converts 2D polygons into an indexed triangle mesh by placing each point at z = 0 and building a
 * mesh from the points. Construct the object first, then call Convert to fill ElementCoord. The
 * result is a shared vertex list plus index triples into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace DALSARIO.CGAPINet.AdvancedGeometry
{
    internal class EyeshotPlan2DToMeshConvertor
    {
        public EyeshotPlan2DToMeshConvertor(List<DALSARIO.Geometry.PolygonD> triangles)
        {
            devDept.Geometry.UtilityEx.Unlock("YOUR-EYESHOT-LICENSE-KEY");
            foreach (DALSARIO.Geometry.PolygonD tri in triangles)
            {
 
            }
            Triangles = triangles;
        }

        public ElementCoordinate2D ElementCoord { get; private set; }

        public List<DALSARIO.Geometry.PolygonD> Triangles { get; private set; }


        public void Convert()
        {
            devDept.Eyeshot.Entities.Mesh tempMesh = new devDept.Eyeshot.Entities.Mesh();
            // Points from all polygons are appended in order into one flat array, so each polygon
            // is expected to give exactly three points for the grouping into triangles to stay
            // aligned.
            tempMesh.FromTriangles(Triangles.SelectMany(tri => tri.PointList.Select(pt => new devDept.Geometry.Point3D(pt.X, pt.Y, 0d))).ToArray());
            // Z is dropped again, and each element's three indices point into Coordinates, so the
            // vertex order must not change after this step.
            ElementCoord=new ElementCoordinate2D { Coordinates = tempMesh.Vertices.Select(vert => new DALSARIO.Geometry.PointD(vert.X, vert.Y)).ToList(),
                Elements=tempMesh.Triangles.Select(tri=> new  DALSARIO.CGAPINet.Element(new int[] { tri.V1, tri.V2, tri.V3 })).ToList()
            };
            
        }
    }
}
