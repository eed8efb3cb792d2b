/*
 * Cuts a terrain mesh and a set of platform polygons with the same lines and returns, for each
 * line, the stretches on the terrain and the stretches on platforms. PlatformsContainer filters
 * the platform polygons and lays them end to end, and they are merged into one mesh. Each merged
 * face is traced back through its original polygon index to the owning platform, which supplies
 * both its z function and its platform mark. The merged mesh is intersected with the de-duplicated
 * lines, end points are added, and neighbouring hits that share a face become segments. Terrain
 * goes through the shared helper, and both results are looked up by line in the caller's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    public class ComputeZoneIntersection : IComputeZoneIntersection
    {
        #region  helper methods

        /// <summary>
        /// Flattens platforms and their sub-platforms into one list: every key first, then the
        /// values of each entry in dictionary enumeration order.
        /// </summary>
        private static List<IPlatform> ConstructIPlatform(Dictionary<Platform, List<SubPlatform2>> subPlatform2S)
        {
            var buffer = new List<IPlatform>();
            buffer.AddRange(subPlatform2S.Keys.Cast<IPlatform>().ToList());
            foreach (var keyValuePair in subPlatform2S)
            {
                buffer.AddRange(keyValuePair.Value.Cast<IPlatform>().ToList());
            }

            return buffer;
        }

        private static List<IPlatform> ConstructIPlatform(ZoneCutFill zoneCutFill)
        {
            return ConstructIPlatform(zoneCutFill.CutFillRes.PlatformWithSubPlatforms);
        }

        #endregion  helper methods

        #region Platform Member

        /// <summary>
        /// Maps each merged-mesh face index to the platform that owns its original polygon, so
        /// segments found on that face can be labelled with that platform.
        /// </summary>
        private static Dictionary<int, IPlatform> ComputeFaceIndexWithMarkFunctor(PlatformsContainer platforms,MergePolyIntoMesh mergePolyIntoMesh)
        {
            var functorList = new Dictionary<int, IPlatform>();
            foreach (var keyValuePair in mergePolyIntoMesh.MeshElementRefOriginalPolygon)
            {
                var platform = platforms.GetPlatformFromPolyIndex(keyValuePair.Value);
                
                functorList.Add(keyValuePair.Key,platform);
            }

            return functorList;
        }

        /// <summary>
        /// Same traversal as the mark map, but it stores the owning platform's GetZ, bound to that
        /// platform, as the height function for the face.
        /// </summary>
        private static Dictionary<int, Func<PointD, double>> ComputeFaceIndexWithZFunctor(PlatformsContainer platforms, MergePolyIntoMesh mergePolyIntoMesh)
        {
            var functorList = new Dictionary<int, Func<PointD, double>>();
            foreach (var keyValuePair in mergePolyIntoMesh.MeshElementRefOriginalPolygon)
            {
                var platform = platforms.GetPlatformFromPolyIndex(keyValuePair.Value);
                functorList.Add(keyValuePair.Key, platform.GetZ);
            }

            return functorList;
        }

     

        private static Dictionary<LineD, List<CutSectionResult.LineWithPositionZ>> ComputeForPlatform(
            IEnumerable<KeyValuePair<IPlatform, IEnumerable<Polygon3D>>> platforms, List<LineD> cutLines)
        {
            var platformsContainer = new PlatformsContainer(platforms);
            platformsContainer.Process();
            // With no usable polygon there is nothing to merge, and GetPlatformFromPolyIndex would
            // fail on its empty start list. Every line still gets an empty list, so the caller's
            // lookups by line succeed.
            if (platformsContainer.ValidPolygons.Count == 0)
            {
                // return empty list
                return cutLines.ToDictionary(k => k, v => new List<CutSectionResult.LineWithPositionZ>());
            }
            var merge = new MergePolyIntoMesh(platformsContainer.ValidPolygons);
            merge.Compute();

            var faceIndexWithNode = ComputeFaceIndexWithZFunctor(platformsContainer, merge);
            var faceIndexWithMark = ComputeFaceIndexWithMarkFunctor(platformsContainer, merge);

            var intersection = ZoneIntersectionHelper.CreateIntersection(cutLines, merge.MeshNetwork);
            intersection.ComputeIntersection();

            var pointsWithFaceIndices = intersection.PointsWithFaceIndex;

            // The finder resolves a face to its platform through the same face, original polygon
            // and platform chain as the two maps above.
            var zValueFinder =  new PlatformZValueFinder2(merge.MeshNetwork.PolygonList(),
                i => platformsContainer.GetPlatformFromPolyIndex(merge.MeshElementRefOriginalPolygon[i]));

            ZoneIntersectionHelper.AddInStartEndPoint(cutLines, pointsWithFaceIndices,zValueFinder);

            var resultList = new Dictionary<LineD,List<CutSectionResult.LineWithPositionZ>>();

            // pointsWithFaceIndices is parallel to cutLines, so index i pairs a line with its own
            // hits. The lines must be distinct because Add throws on a repeated key.
            for (var i = 0; i < cutLines.Count; i++)
            {
               
                var lineInArea = ZoneIntersectionHelper.ComputeInAreaLineSegment(cutLines[i], pointsWithFaceIndices[i], faceIndexWithNode,
                    faceIndexWithMark);
            
                resultList.Add(cutLines[i],lineInArea);
            }

            return resultList;
        }

        #endregion Platform Member

        #region ComputeIntersection

        public List<CutSectionResult> ComputeIntersection(params LineD[] cutLines)
        {
            return ComputeIntersection(cutLines.ToList());
        }

        public List<CutSectionResult> ComputeIntersection(List<LineD> cutLines)
        {
            // Both parts receive distinct lines because each builds a dictionary keyed by line.
            // The loop below walks the original list, so a repeated line gets a repeated result.
            var platformRes = ComputeForPlatform(AllPlatforms, cutLines.Distinct().ToList());
            var terrainRes = TerrainCutCutLineArea(cutLines.Distinct().ToList());
            List<CutSectionResult> res = new List<CutSectionResult>();
            foreach (var lineD in cutLines)
            {
                var line1Terrain = terrainRes[lineD];
                var line1Platforms = platformRes[lineD];
                res.Add(new CutSectionResult()
                {
                    CutLine = lineD,
                    PlatformLevel = line1Platforms,
                    TerrainLevel = line1Terrain
                });
            }

            return res;
        }

        #endregion ComputeIntersection

        private Dictionary<LineD, List<CutSectionResult.LineWithPositionZ>> TerrainCutCutLineArea(
            List<LineD> cutLines)
        {
            return ZoneIntersectionHelper.ComputeForTerrain(TerrainElements, _terrainZValFinder, cutLines);
        }

     
        public ComputeZoneIntersection(ElementCoordinate3D terrainElements,
            Dictionary<IPlatform,IEnumerable<Polygon3D>> allPlatforms)
        {
            TerrainElements = terrainElements;
            AllPlatforms = allPlatforms;
            _terrainZValFinder = new ElementCoordZValueFinder(TerrainElements);
        }

        public ElementCoordinate3D TerrainElements { get; }
        public Dictionary<IPlatform, IEnumerable<Polygon3D>> AllPlatforms { get; }

        private readonly IMultiZValueFinder _terrainZValFinder;

        /// <summary>
        /// Holds a terrain height and a platform height for one location.
        /// </summary>
        public struct ZValues
        {
            public double TerrainMeshZ;
            public double PlatformMeshZ;

            public ZValues(double terrainMeshZ, double platformMeshZ)
            {
                TerrainMeshZ = terrainMeshZ;
                PlatformMeshZ = platformMeshZ;
            }
        }

        /// <summary>
        /// Lays the valid polygons of all platforms end to end in one list and records where each
        /// platform's block starts, so a position in that list can be mapped back to its platform.
        /// </summary>
        private class PlatformsContainer
        {
            private readonly IEnumerable<KeyValuePair<IPlatform, IEnumerable<Polygon3D>>> _input;
            private List<KeyValuePair<int, IPlatform>> _startingIndices;

            public PlatformsContainer(IEnumerable<KeyValuePair<IPlatform, IEnumerable<Polygon3D>>> input)
            {
                _input = input;
            }

            public void Process()
            {
                // Process runs only once; later calls keep the first result.
                if (ValidPolygons != null) return;
                ValidPolygons = new List<PolygonD>();
                _startingIndices = new List<KeyValuePair<int, IPlatform>>();
                int index = 0;
                foreach (var keyValuePair in _input)
                {
                    var polys = keyValuePair.Value.Where(IsValidPlatform)
                        .Select(p => (PolygonD)p.ReturnCounterClockWise()).ToArray();
                    // A platform left with no valid polygon gets no start entry, so it never
                    // occupies an index range. Example: A with 2 valid polygons, B with 0 and C
                    // with 3 give the entries (0, A) and (2, C) and five polygons in all.
                    if (polys.Any())
                    {
                        ValidPolygons.AddRange(polys);
                        _startingIndices.Add(new KeyValuePair<int, IPlatform>(index, keyValuePair.Key));
                        index += polys.Length;
                    }
                }
                ValidPolygons = _input.SelectMany(plat =>
                    plat.Value.Where(IsValidPlatform)
                        .Select(p => (PolygonD)p.ReturnCounterClockWise())).ToList();
            }

            private static bool IsValidPlatform(Polygon3D poly)
            {
                return poly.PtList.Count != 0;
            }

            public List<PolygonD> ValidPolygons { get; private set; }

            /// <summary>
            /// Walks the start entries in order and keeps the last one whose start is not above
            /// index. Process must have run and produced at least one entry. Example with entries
            /// (0, A) and (2, C): index 1 stops at C's start of 2 and returns A, while index 3
            /// passes 2 and returns C.
            /// </summary>
            public IPlatform GetPlatformFromPolyIndex(int index)
            {
                var firstIndex = _startingIndices[0].Value;

                foreach (var keyValuePair in _startingIndices.Skip(1))
                {
                    if (keyValuePair.Key > index)
                    {
                        break;
                    }
                    else firstIndex = keyValuePair.Value;
                }

                return firstIndex;
            }
        }
    }
}
