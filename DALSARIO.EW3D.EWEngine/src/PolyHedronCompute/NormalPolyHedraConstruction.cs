/*
 * Builds a closed prism between a mesh polygon and its vertical projection onto a base plane, and
 * returns it with its unsigned volume and a cut or fill label. Construct appends the projected
 * points after the mesh points and builds two cap faces and one side quad per edge. It takes the
 * volume from PolyHedron and calls CheckPlatformCondition to choose the label by comparing the
 * mesh plane's height with the base plane's.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    public class NormalPolyHedraConstruction : IPolyHedraConstruction
    {
        public List<Point3D> MeshPoints { get; private set; }
        public Plane3D BasePlane { get; private set; }
        public NormalPolyHedraConstruction(Polygon3D meshPoints, Plane3D basePlane) : this(meshPoints.PtList, basePlane)
        {
        }

        public NormalPolyHedraConstruction(List<Point3D> meshPoints, Plane3D basePlane)
        {
            MeshPoints = meshPoints;
            BasePlane = basePlane;
        }

        /// <summary>
        /// Tries consecutive vertex triples, wrapping around; for four points these are (0,1,2),
        /// (1,2,3), (2,3,0) and (3,0,1). It stops at the first triple whose plane has nonzero
        /// projected area. If every triple is degenerate, it returns CutType.
        /// </summary>
        internal PlatFormCondition CheckPlatformCondition()
        {
            var i = -1;
            var j = MeshPoints.Count;
            Plane3D plane;
            do
            {
                ++i;
                if (i == MeshPoints.Count)
                {
                    return PlatFormCondition.CutType;
                }
                plane = new Plane3D(MeshPoints[i], MeshPoints[(i + 1) % j],
                    MeshPoints[(i + 2) % j]);
            } while (((PolygonD)plane.ConvertToPoly()).Area.IsValueZero());
            // The same three XY positions are interpolated on the base plane, so both centroids
            // sit over one footprint. A mesh centroid strictly above gives CutType, and an equal
            // or lower one gives FillType.
            var basePlanePoints = BasePlane.Interpolate(plane.PointList.Select(pt => (PointD) pt).ToList());
            // Check if the Top and Bottom are determined by 3 points
            var polyPlane = new Plane3D(basePlanePoints[0], basePlanePoints[1], basePlanePoints[2]);
            if (!(plane.Centroid.Z >
                polyPlane.Centroid.Z))
            {
                return PlatFormCondition.FillType;
            }
            return PlatFormCondition.CutType;
        }

        /// <summary>
        /// Node indices 0..n-1 are the mesh points and n..2n-1 their base-plane projections at the
        /// same XY. The bottom cap lists n..2n-1 reversed, for example 5,4,3 when n is 3, so it
        /// winds opposite to the top. Side face i is (n+i, n+(i+1)%n, (i+1)%n, i); with n = 3 and i
        /// = 2 that gives (5,3,0,2).
        /// </summary>
        public KeyValuePair<CutPolyhedra, double> Construct()
        {
            var node = new List<Point3D>(MeshPoints);
            for (int i = 0; i < MeshPoints.Count; i++)
            {
                var z = BasePlane.GetZ((PointD)MeshPoints[i]);
                node.Add(new Point3D(MeshPoints[i].X, MeshPoints[i].Y, z));
            }
            var polygonFaces = new List<FaceIndex>();
            var polygonTopSurface = new FaceIndex(Enumerable.Range(0, MeshPoints.Count).ToList());
            polygonFaces.Add(polygonTopSurface);
            var polygonBottomSurface = new FaceIndex(
                Enumerable.Reverse(Enumerable.Range(MeshPoints.Count, MeshPoints.Count))
                    .ToList());
            polygonFaces.Add(polygonBottomSurface);
            for (int i = 0; i < MeshPoints.Count; i++)
            {
                var surfaceFace = new FaceIndex(MeshPoints.Count + i,
                    MeshPoints.Count + (i + 1) % MeshPoints.Count, (i + 1) % MeshPoints.Count,
                    i);
                polygonFaces.Add(surfaceFace);
            }

            var polyHedron = new PolyHedron(node, polygonFaces);
            var polyHedronVolume = polyHedron.Volume();
            var platFormCondtion = CheckPlatformCondition();
            var result = new CutPolyhedra();
            result.CutOrFill = platFormCondtion;
            result.PointList = node;
            result.PolyFace = polygonFaces;
            // The magnitude is returned because the sign of Volume depends on winding. Whether the
            // prism is cut or fill is carried only by CutOrFill.
            var signedAbsVal = System.Math.Abs(polyHedronVolume);
            return new KeyValuePair<CutPolyhedra, double>(result, signedAbsVal);
        }

        /// <summary>
        /// Compares the highest mesh Z with the base plane's Z under the first mesh point only; a
        /// strictly higher maximum means CutType.
        /// </summary>
        private PlatFormCondition CheckPlatformCondition2()
        {
            if (!(MeshPoints.Max(pt => pt.Z) > BasePlane.GetZ((PointD)MeshPoints[0])))
            {
                return PlatFormCondition.FillType;
            }
            return PlatFormCondition.CutType;
        }
    }
}
