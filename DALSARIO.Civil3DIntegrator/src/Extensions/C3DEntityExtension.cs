/*
 * Small helpers over Civil 3D objects. One sums a surface's plan area from its TIN triangles, one
 * maps the drawing unit type to an AutoCAD UnitsValue, and others turn objects into EntityC3DInfo
 * records that are later matched back to objects by handle.
 */
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using Autodesk.AutoCAD.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Geometry;
using System;
using DBObject = Autodesk.Civil.DatabaseServices.DBObject;
using Entity = Autodesk.Civil.DatabaseServices.Entity;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class C3DEntityExtension
    {
        public static double Area2d(this TinSurface surface, CivilDocument civilDocument)
        {
            double totalArea = 0;
            foreach (TinSurfaceTriangle triangle in surface.Triangles)
            {
                // Each vertex is converted through ToMM, so the summed area is in the units that
                // conversion yields, not in drawing units.
                Point3D pt1 = triangle.Vertex1.Location.ToMM(civilDocument);
                Point3D pt2 = triangle.Vertex2.Location.ToMM(civilDocument);
                Point3D pt3 = triangle.Vertex3.Location.ToMM(civilDocument);

                // Each triangle becomes a three-point PolygonD whose Area is added, so the total
                // is the sum over all triangles. A surface with no triangles gives 0.
                PolygonD polygonDriangle = new PolygonD(new PointD[] { (PointD)pt1, (PointD)pt2, (PointD)pt3 });
                totalArea += polygonDriangle.Area;
            }

            return totalArea;
        }
        public static UnitsValue Convert(this DrawingUnitType drawingUnitType)
        {
            if (drawingUnitType == DrawingUnitType.Meters)
            {
                return UnitsValue.Meters;
            }
            else if (drawingUnitType == DrawingUnitType.Feet)
            {
                return UnitsValue.Feet;
            }
            else
            {
                // Any drawing unit other than meters or feet throws NotImplementedException.
                throw new NotImplementedException();
            }
        }

        public static EntityC3DInfo ToEntityInfo(this DBObject dbObject)
        {
            return new EntityC3DInfo(dbObject.Handle, dbObject.Name);
        }

        public static EntityC3DInfo ToEntityInfo(this Entity entity)
        {
            return new EntityC3DInfo(entity.Handle, entity.Name);
        }

        public static bool IsEqual(this DBObject dbObject, EntityC3DInfo entityC3DInfo)
        {
            // Only the Handle is compared, so a matching handle counts as equal even if the names
            // differ.
            return dbObject.Handle == entityC3DInfo.Handle;
        }
    }
}
