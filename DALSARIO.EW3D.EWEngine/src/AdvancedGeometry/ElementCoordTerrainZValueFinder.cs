/*
 * Exposes ElementCoordZValueFinder through ITerrainZValueFinder. The constructor copies the mesh
 * with its coordinates rounded through float and builds the quadtree finder on that copy. It also
 * converts the finder's mesh with GeometryHelper.ConvertTerrain into TriangleMeshGeoObject, so
 * both views use the same rounded vertices. Every FindZ overload delegates to the finder, which
 * gives NaN and index -1 for points outside the mesh.
 */
using DALSARIO.CGAPINet;
using DALSARIO.CGAPINet.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.Geometry;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    class ElementCoordTerrainZValueFinder : ITerrainZValueFinder
    {
        static ElementCoordTerrainZValueFinder()
        {
            DigitalRune.Licensing.AddSerialNumber(
                "YOUR-DIGITALRUNE-SERIAL-NUMBER");
        }
        public ElementCoordTerrainZValueFinder(ElementCoordinate3D elementCoordinate3D)
        {
            // Unlocks the Eyeshot library before the constructor's geometry calls.
            devDept.Geometry.UtilityEx.Unlock("YOUR-EYESHOT-LICENSE-KEY");
            _internal = new ElementCoordZValueFinder(FloatMesh(elementCoordinate3D));
            TriangleMeshGeoObject = GeometryHelper.ConvertTerrain(_internal.ElementMesh);
        }
        private static ElementCoordinate3D FloatMesh(ElementCoordinate3D elementCoordinate3D)
        {
            // Elements is shared with the input rather than copied; only the coordinate list is
            // new.
            var f_mesh = new ElementCoordinate3D()
            {
                Elements = elementCoordinate3D.Elements,
                Coordinates = new System.Collections.Generic.List<Point3D>()
            };
            for (int i = 0; i < elementCoordinate3D.Coordinates.Count; i++)
            {
                var vertex = elementCoordinate3D.Coordinates[i];
                f_mesh.Coordinates.Add(new Point3D((float)vertex.X, (float)vertex.Y, (float)vertex.Z));
            }
            return f_mesh;
        }
        public GeometricObjectWithIndex TriangleMeshGeoObject { get; private set; }
        ElementCoordZValueFinder _internal;

        /// <summary>
        /// Returns the point unchanged, so query points keep double precision while the mesh
        /// vertices are float-rounded.
        /// </summary>
        private PointD FloatPoint(PointD pt)
        {
            return pt;
        }
        public double FindZ(PointD pt, out int triangleIndex)
        {
            return _internal.FindZ(FloatPoint(pt), out triangleIndex);
        }

        public double FindZ(PointD pt)
        {
            return _internal.FindZ(FloatPoint(pt));
        }
        public System.Collections.Generic.List<double> FindZ(System.Collections.Generic.List<PointD> pointList)
        {
            return pointList.Select(pt => FindZ(pt)).ToList();
        }
        public System.Collections.Generic.List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }
    }
}
