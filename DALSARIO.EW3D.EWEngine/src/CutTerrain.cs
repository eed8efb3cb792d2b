/*
 * Cuts a terrain mesh with a 2D line and returns the crossed points with their elevations, ordered
 * by their parameter along the line. The constructor keeps the 3D mesh for elevations and hands
 * its 2D form to a ray intersector. Cut runs the intersector, adds the line ends that lie on the
 * mesh, and elevates each point through a face it shares with a neighbouring point.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine
{
    /// <summary>
    /// CutTerrain: Compute the intersection between 2D elevation polygon and line
    /// </summary>
    public partial class CutTerrain
    {
        CGAPINet.ElementCoordinate3D terrainMesh;
        ElementCoordZValueFinder elevationFinder;
        DigitalRuneMeshRayIntersection2 meshRayIntersection;

        public CutTerrain(CGAPINet.ElementCoordinate3D terrainMesh)
        {
            this.terrainMesh = terrainMesh;
            elevationFinder = new ElementCoordZValueFinder(terrainMesh);
            meshRayIntersection = new DigitalRuneMeshRayIntersection2((DALSARIO.CGAPINet.ElementCoordinate2D)terrainMesh);
        }

        public List<Tuple<double, Point3D>> Cut(LineD line)
        {
            meshRayIntersection.ComputeIntersection(line);
            var pointsWithFaceIndex = meshRayIntersection.PointsWithFaceIndex;
            // An end with no recorded hit is added with the face FindZ reports, unless the
            // elevation is NaN, which means that end lies off the mesh.
            if (!pointsWithFaceIndex[0].ContainsKey(0) && !double.IsNaN(elevationFinder.FindZ(line.Interpolate(0), out var index0)))
            {
                pointsWithFaceIndex[0].Add(0, new FaceIndexList() { index0 });
            }
            if (!pointsWithFaceIndex[0].ContainsKey(1) && !double.IsNaN(elevationFinder.FindZ(line.Interpolate(1), out var index1)))
            {
                pointsWithFaceIndex[0].Add(1, new FaceIndexList() { index1 });
            }
            return GenerateIntersectionPoints(
                line,
                pointsWithFaceIndex[0],
                ComputeMeshWithZFunctor(terrainMesh));
        }

        /// <summary>
        /// Each pair of consecutive parameters that shares a face emits its start. It also emits
        /// its end on the final pair, or when the next pair shares no face, so a point just before
        /// a gap keeps its elevation. Example: keys 0, 0.3, 0.6 and 1 with faces {1}, {1,2}, {4}
        /// and {4} give 0 and 0.3 on face 1, skip 0.3 to 0.6, then give 0.6 and 1 on face 4.
        /// </summary>
        List<Tuple<double, Point3D>> GenerateIntersectionPoints(
            LineD line, SortedDictionary<double, FaceIndexList> pointsWithFaceIndex,
                        Dictionary<int, Func<PointD, double>> faceIndexZFinder )
        {
            List<Tuple<double, Point3D>> toReturn = new List<Tuple<double, Point3D>>();
            List<double> locationsToFindElev = pointsWithFaceIndex.Keys.ToList();
            for (int i = 0; i < locationsToFindElev.Count - 1; i++)
            {
                var l1 = locationsToFindElev[i];
                var l2 = locationsToFindElev[i + 1];
                var fil1 = pointsWithFaceIndex[l1];
                var fil2 = pointsWithFaceIndex[l2];
                var commonIndexList = fil1.Intersect(fil2).ToList();
                if (commonIndexList.Count == 0)
                {
                    continue;
                }
                int commonIndex = commonIndexList[0];
                var point1 = line.Interpolate(l1);
                var elev1 = faceIndexZFinder[commonIndex].Invoke(point1);
                var point1With3D = new Point3D(point1, elev1);
                toReturn.Add(new Tuple<double, Point3D>(l1, point1With3D));
                // The first test short-circuits on the final pair, so index i + 2 is read only
                // when it exists.
                if (i == locationsToFindElev.Count - 2
                    || !fil2.Intersect(pointsWithFaceIndex[locationsToFindElev[i + 2]]).Any())
                {
                    var point2 = line.Interpolate(l2); 
                    var elev2 = faceIndexZFinder[commonIndex].Invoke(point2);
                    var point2With3D = new Point3D(point2, elev2);
                    toReturn.Add(new Tuple<double, Point3D>(l2, point2With3D));
                }
            }
            return toReturn;
        }
    }
}
