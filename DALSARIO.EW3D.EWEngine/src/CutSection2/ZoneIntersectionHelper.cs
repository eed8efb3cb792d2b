/*
 * Shared routines that turn line and mesh intersections into height profiles. Each line is first
 * intersected with a mesh, which gives a sorted map from line parameter to the faces hit there.
 * The line's own end points are then added wherever a z finder places them on some face. Each pair
 * of neighbouring parameters that share a face becomes one segment, with heights from that face's
 * z function and the face's platform mark. ComputeForTerrain runs this chain for a terrain mesh,
 * with no platform mark.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    static partial class ZoneIntersectionHelper
    {
        static void ComputeEndPoints(LineD cut, double t, SortedDictionary<double,FaceIndexList> faceIndexList,IMultiZValueFinder zValueFinder)
        {
            // An existing hit at this parameter is kept, and an end point that lies on no face is
            // not added, so a line that starts outside the mesh begins at its first crossing.
            if (faceIndexList.ContainsKey(t)) return;
            List<int> FaceIndex;
            if(zValueFinder.FindZMultiple(cut.Interpolate(t),out FaceIndex).Any())
            {
                faceIndexList.Add(t, new FaceIndexList() { FaceIndex = FaceIndex });
            }
        }

        public static void AddInStartEndPoint(List<LineD> cutLine, List<SortedDictionary<double, FaceIndexList>> ptsWithFaceIndex,IMultiZValueFinder zValueFinder)
        {
            for (var i = 0; i < cutLine.Count; i++)
            {
                var edge = ptsWithFaceIndex[i];
                ComputeEndPoints(cutLine[i], 0, edge, zValueFinder);
                ComputeEndPoints(cutLine[i], 1, edge, zValueFinder);
            }
        }

        /// <summary>
        /// Every terrain element maps to null, so terrain segments carry no platform.
        /// </summary>
        static Dictionary<int,IPlatform> ComputeMeshWithMarkFunctor(ElementCoordinate3D elementCoordinate3D)
        {
            var functorList = new Dictionary<int, IPlatform> ();
            for (var i = 0; i < elementCoordinate3D.Elements.Count; i++)
                functorList.Add(i, null);
            
            return functorList;
        }

        public static List<CutSectionResult.LineWithPositionZ> ComputeInAreaLineSegment(LineD cutLine, SortedDictionary<double, FaceIndexList> ptsWithFaceIndex,
            Dictionary<int, Func<PointD,double>> faceIndexWithFindZHandler,Dictionary<int,IPlatform> faceIndexWithMarkHandler)
        {
            var result = new List<CutSectionResult.LineWithPositionZ>();
            // Example: keys 0, 0.3, 0.7 and 1 with faces {2}, {2, 5}, {5} and {4} give a segment
            // on face 2 and one on face 5, and none from 0.7 to 1. Fewer than two keys give an
            // empty list.
            var tList = ptsWithFaceIndex.Keys.ToList();
            //generate line segment (with z value)
            for (var j = 0; j < tList.Count - 1; j++)
            {
                var t1 = tList[j];
                var t2 = tList[j + 1];
                var faceIndexList1 = ptsWithFaceIndex[t1];
                var faceIndexList2 = ptsWithFaceIndex[t2];

                //find matching index of polygon
                var commonFaceIndices = faceIndexList1.Intersect(faceIndexList2).ToList();
                // Neighbouring points with no shared face bound a stretch off the mesh, so that
                // stretch is left out and the result can have gaps.
                if (commonFaceIndices.Count() == 0) continue;

                // pick the first face
                var faceIndex = commonFaceIndices[0];
                var pt1 = cutLine.Interpolate(t1);
                var pt2 = cutLine.Interpolate(t2);

                var z1 = faceIndexWithFindZHandler[faceIndex](pt1);
                var z2 = faceIndexWithFindZHandler[faceIndex](pt2);

                var pos1 = new CutSectionResult.PositionAndZ(t1, z1);
                var pos2 = new CutSectionResult.PositionAndZ(t2, z2);

                var platform = faceIndexWithMarkHandler[faceIndex];

                var line1 = new CutSectionResult.LineWithPositionZ(pos1, pos2, platform);
                result.Add(line1);
            }

            return result;
        }

        public static IMeshRayIntersection CreateIntersection(List<LineD> cutLines, ElementCoordinate2D mesh)
        {
            return new QuadTreeMeshRayIntersection(cutLines, mesh);
        }

        public static Dictionary<LineD, List<CutSectionResult.LineWithPositionZ>> ComputeForTerrain(ElementCoordinate3D terrain,
            IMultiZValueFinder terrainZValueFinder, List<LineD> cutLines)
        {
            var funcWithZValues = ComputeMeshWithZFunctor(terrain);
            var funcWithMark = ComputeMeshWithMarkFunctor(terrain); //return null

            // The terrain is cast to its 2D form for the intersection. The results are parallel to
            // cutLines, and Add throws on a repeated line.
            var elementCoordinate2D = (ElementCoordinate2D)terrain;
            var cotIntersect = CreateIntersection(cutLines, elementCoordinate2D);
            cotIntersect.ComputeIntersection();

            var cotIntersectfaceIndex = cotIntersect.PointsWithFaceIndex;
            AddInStartEndPoint(cutLines, cotIntersectfaceIndex,terrainZValueFinder);

            var resultList = new Dictionary<LineD, List<CutSectionResult.LineWithPositionZ>>();

            for (var i = 0; i < cutLines.Count; i++)
            {
                var lineInArea = ComputeInAreaLineSegment(cutLines[i], cotIntersectfaceIndex[i], funcWithZValues,
                    funcWithMark);

                resultList.Add(cutLines[i], lineInArea);
            }
            return resultList;
        }
    }
}
