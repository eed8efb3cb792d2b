/*
 * Computes, for each zone, the volume of a layer of given thickness lying under an overlaid
 * terrain mesh. The public constructor has CGAPIInteropWrapper.OverlayCompute build the mesh from
 * the surveyor points, the zone boundary point lists and a grid size derived from the survey
 * extent; the result is one list of 3D polygons per zone. The internal constructor accepts such a
 * network directly. ComputeVol copies each polygon downward by its zone's depth, forms a closed
 * prism from the pair and sums the absolute prism volumes per zone.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    /// <summary>
    /// New algorithm to compute volume offset
    /// 1. Computes Overlay
    /// 2. Uses transform plane on the overlay mesh to calculate cut and fill
    /// </summary>
    public class PolyFaceTranslateVolComputation
    {
        public List<Point3D> SurveyorPoints { get; private set; }
        public List<PolygonD> ZoneBoundaries { get; private set; }
        public List<List<Polygon3D>> OverlaidMeshNetwork { get; private set; }

        public static int MaxSurveyorPoints => 200;

        double GridSize()
        {
            return GridSize(SurveyorPoints);
        }

        /// <summary>
        /// Takes the square root of the bounding-box area divided by MaxSurveyorPoints. For an
        /// extent of 100 by 50: 5000 / 200 = 25, giving a spacing of 5. An empty list throws from
        /// Min, and points that all share one X or one Y give 0.
        /// </summary>
        static double GridSize(List<Point3D> surveyorPoints)
        {
            var dx = surveyorPoints.Min(sp => sp.X);
            var dy = surveyorPoints.Min(sp => sp.Y);
            var x2 = surveyorPoints.Max(sp => sp.X);
            var y2 = surveyorPoints.Max(sp => sp.Y);
            return System.Math.Sqrt((x2 - dx) * (y2 - dy) / MaxSurveyorPoints);
        }

        /// <summary>
        /// The chained arguments use the static GridSize because instance properties are not yet
        /// set when they are evaluated. The body then assigns all three properties again, running
        /// OverlayCompute a second time with the same inputs.
        /// </summary>
        public PolyFaceTranslateVolComputation(List<Point3D> surveyorPoints, List<PolygonD> zonBoundaries):this(surveyorPoints, zonBoundaries,CGAPIInteropWrapper.OverlayCompute(surveyorPoints,
            zonBoundaries.Select(zon => zon.PointList).ToList(), GridSize(surveyorPoints)))
        {
            SurveyorPoints = surveyorPoints;
            ZoneBoundaries = zonBoundaries;
            OverlaidMeshNetwork = CGAPIInteropWrapper.OverlayCompute(surveyorPoints,
                zonBoundaries.Select(zon => zon.PointList).ToList(), this.GridSize());
        }

        internal PolyFaceTranslateVolComputation(List<Point3D> surveyorPoints, List<PolygonD> zonBoundaries, List<List<Polygon3D>> meshNetwork)
        {
            SurveyorPoints = surveyorPoints;
            ZoneBoundaries = zonBoundaries;
            OverlaidMeshNetwork = meshNetwork;
        }

        /// <summary>
        /// offsetDepth is indexed by zone, so it needs at least as many entries as
        /// OverlaidMeshNetwork. The result holds one volume per zone in the same order, and a zone
        /// with no polygons yields 0.
        /// </summary>
        public List<double> ComputeVol(List<double> offsetDepth)
        {
            List<double> result = new List<double>();
            for (int i = 0; i < OverlaidMeshNetwork.Count; i++)
            {
                double volume = 0;
                for (int j = 0; j < OverlaidMeshNetwork[i].Count; j++)
                {
                    volume += ComputeVol(OverlaidMeshNetwork[i][j].PtList, offsetDepth[i]);
                }

                result.Add(volume);
            }

            return result;
        }

        /// <summary>
        /// The lower copy keeps XY and subtracts offsetDepth from Z, so a negative depth places it
        /// above; the absolute value hides that difference. The bottom cap is n followed by 2n-1
        /// down to n+1; for n = 4 that is 4,7,6,5, opposite to the top's winding. For a planar
        /// polygon the result equals its horizontal area times the absolute depth.
        /// </summary>
        static double ComputeVol(List<Point3D> meshPoints, double offsetDepth)
        {
            var node = new List<Point3D>(meshPoints);
            for (int i = 0; i < meshPoints.Count; i++)
            {
                var z = meshPoints[i].Z - offsetDepth;
                node.Add(new Point3D(meshPoints[i].X, meshPoints[i].Y, z));
            }
            var polygonFaces = new List<FaceIndex>();
            var polygonTopSurface = new FaceIndex(Enumerable.Range(0, meshPoints.Count).ToList());
            polygonFaces.Add(polygonTopSurface);
            var polygonBottomIndex = new List<int>();
            polygonBottomIndex.Add(meshPoints.Count);
            for (int i = 1; i < meshPoints.Count; i++)
            {
                polygonBottomIndex.Add(2 * meshPoints.Count - i);
            }

            var polygonBottomSurface = new FaceIndex(polygonBottomIndex);
            polygonFaces.Add(polygonBottomSurface);
            for (int i = 0; i < meshPoints.Count; i++)
            {
                var surfaceFace = new FaceIndex(meshPoints.Count + i,
                    meshPoints.Count + (i + 1) % meshPoints.Count, (i + 1) % meshPoints.Count,
                    i);
                polygonFaces.Add(surfaceFace);
            }
            var polyHedron = new PolyHedron(node, polygonFaces);
            var polyHedronVolume = polyHedron.Volume();
            return System.Math.Abs(polyHedronVolume);
        }
    }
}
