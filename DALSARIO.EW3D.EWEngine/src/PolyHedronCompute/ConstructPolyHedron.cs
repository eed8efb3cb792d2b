/*
 * Computes cut and fill between a base terrain mesh and two successive sets of platform polygons.
 * The constructor merges each platform set into its own mesh and keeps a map from mesh triangles
 * back to the original platform polygons. Compute overlays the base with the first platform mesh,
 * rebuilds a mesh from the valid overlay faces while recording which triangle of each surface
 * covers them, overlays that mesh with the second platform mesh and merges the records. Faces
 * covered by both the base and the second platform become cut and fill entries, grouped by
 * second-platform polygon.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    /// <summary>
    /// Pairs a planar face with one (surface index, triangle index) pair for each surface covering
    /// it. Surface 0 is the base, and surfaces 1 and 2 are the two platform sets.
    /// </summary>
    public class FaceInfoExt
    {
        public PolygonD PolyFace { get; set; }

        public List<Tuple<int, int>> FaceInfos { get; set; } = new List<Tuple<int, int>>();

        public void SortFaceInfo()
        {
            FaceInfos.Sort(new SurfaceKeyComparer() );
        }

        class SurfaceKeyComparer: IComparer<Tuple<int, int>>
        {
            /// <summary>
            /// Orders pairs by surface index alone, so two pairs with the same surface index
            /// compare equal.
            /// </summary>
            public int Compare(Tuple<int, int> x, Tuple<int, int> y)
            {
                if (x.Item1 > y.Item1)
                    return 1;
                if (x.Item1 < y.Item1)
                    return -1;
                return 0;
            }
        }
    }

    public class MultiStageComputation
    {
        private List<PlatformMergePolyMapper> PlatformNetworks { get; }
        public ElementCoordinate3D BaseSurface { get; }

        #region Get Function

        /// <summary>
        /// For surface 0 the triangle index is returned unchanged. For a platform surface, the
        /// merged-mesh triangle is mapped back to the index of its original platform polygon, with
        /// surface index 1 selecting PlatformNetworks[0].
        /// </summary>
        private int GetOriginalPlatform(Tuple<int, int> surfaceElementIndexPair)
        {
            var surfaceIndex = surfaceElementIndexPair.Item1;
            var triangleIndex = surfaceElementIndexPair.Item2;

            if (surfaceIndex == 0)
                return triangleIndex;

            var platformIndex = surfaceIndex - 1;

            var op = PlatformNetworks[platformIndex].MergePolies.MeshElementRefOriginalPolygon[triangleIndex];

            return op;
        }

        /// <summary>
        /// Returns the base triangle's plane for surface 0, and otherwise the plane of the original
        /// platform polygon the merged triangle came from.
        /// </summary>
        private Plane3D GetPlan(Tuple<int, int> surfaceElementINdexPair)
        {
            var surfaceIndex = surfaceElementINdexPair.Item1;
            var triangleIndex = surfaceElementINdexPair.Item2;

            if (surfaceIndex == 0) return BaseSurface.GetTriangle(triangleIndex);

            var platformIndex = surfaceIndex - 1;

            PlatformMergePolyMapper platformMergePolyMapper = PlatformNetworks[platformIndex];
            var op = platformMergePolyMapper.MergePolies.MeshElementRefOriginalPolygon[triangleIndex];
            return platformMergePolyMapper.Platforms[op].Plane();
        }
        #endregion

        #region Merge Polygons

        private static MergePolyIntoMesh CreateMergePolyIntoMesh(List<Polygon3D> surface)
        {
            var surface2PolyDs = new List<PolygonD>();
            for (var i = 0; i < surface.Count; i++)
                surface2PolyDs.Add(surface[i].ToPolygonD());

            var surface2MeshMerger = new MergePolyIntoMesh(surface2PolyDs);
            surface2MeshMerger.Compute();
            return surface2MeshMerger;
        }
        #endregion

        #region Compute
        
        public Dictionary<int, List<MeshWithPlatForm>> Compute()
        {
            // The base is overlaid with the first platform mesh, and GenerateElementCoord tags
            // index1 as surface 0 and index2 as surface 1.
            var faceInfo1 = CGAPIInteropWrapper.MeshOverlay((ElementCoordinate2D)BaseSurface, PlatformNetworks[0].MergePolies.MeshNetwork);

            var elementCoordinateFaceInfoTuple = GenerateElementCoord(faceInfo1, 0);

            // The rebuilt mesh is overlaid with the second platform network, so index1 of each new
            // face refers to a triangle of that rebuilt mesh and is looked up in its map.
            var faceInfo2 = CGAPIInteropWrapper.MeshOverlay(elementCoordinateFaceInfoTuple.Item1, PlatformNetworks[1].MergePolies.MeshNetwork);

            List<FaceInfoExt> newfaceInfos = MergeFaceInfos(elementCoordinateFaceInfoTuple.Item2, faceInfo2, 2);

            Dictionary<int, List<MeshWithPlatForm>> group = new Dictionary<int, List<MeshWithPlatForm>>();

            foreach (var faceInfoExt in newfaceInfos)
            {
                faceInfoExt.SortFaceInfo();
                // After sorting, a face must start with the base and end with the second platform.
                // Faces missing either surface lack one of the two planes and are skipped.
                if (faceInfoExt.FaceInfos.Count < 2 || faceInfoExt.FaceInfos.First().Item1 != 0 || faceInfoExt.FaceInfos.Last().Item1 != 2)
                    continue;

                var last = faceInfoExt.FaceInfos.Count - 1;
                // The second-to-last pair is the first platform when that platform covers the
                // face, and otherwise the base.
                var secondToLast = last - 1;
                Plane3D platform = GetPlan(faceInfoExt.FaceInfos[last]);
                var intermidiatePlan = GetPlan(faceInfoExt.FaceInfos[secondToLast]);

                // Results are grouped by the original second-platform polygon, not by the
                // merged-mesh triangle.
                var groupIndex = GetOriginalPlatform(faceInfoExt.FaceInfos[last]);
                if (!@group.ContainsKey(groupIndex))
                {
                    group[groupIndex] = new List<MeshWithPlatForm>();
                }

                var cutFillDictionary =
                    PolyHedronHelper.GenerateCutPolyhedra(platform, intermidiatePlan, faceInfoExt.PolyFace);

                foreach (var kvp in cutFillDictionary)
                {
                    // One entry is created for each cut or fill result. Its terrain polygon is the
                    // face lifted onto the intermediate plane, and it records the absolute volume
                    // under that result's cut-or-fill key.
                    MeshWithPlatForm mesh = new MeshWithPlatForm()
                    {
                        TerrainPoly = new Polygon3D(faceInfoExt.PolyFace.PointList.Select(p => new Point3D(p, intermidiatePlan.GetZ(p))).ToList()),
                        Platform = platform,
                    };

                    mesh.PolyHedraList[kvp.Key.CutOrFill] = Math.Abs(kvp.Value);
                    group[groupIndex].Add(mesh);
                }
            }

            return group;
        }

        /// <summary>
        /// PlatformNetworks[0] holds surface2 and PlatformNetworks[1] holds surface3, matching
        /// surface indices 1 and 2 minus one in the lookups.
        /// </summary>
        public MultiStageComputation(ElementCoordinate3D baseSurface, List<Polygon3D> surface2, List<Polygon3D> surface3)
        {
            BaseSurface = baseSurface;
            var surface2MeshMerger = CreateMergePolyIntoMesh(surface2);
            var surface3MeshMerger = CreateMergePolyIntoMesh(surface3);

            PlatformNetworks = new List<PlatformMergePolyMapper>();
            PlatformNetworks.Add(new PlatformMergePolyMapper(surface2, surface2MeshMerger));
            PlatformNetworks.Add(new PlatformMergePolyMapper(surface3, surface3MeshMerger));
        }

        #endregion

        #region Helper Method

        /// <summary>
        /// Skips faces that are self-intersecting or invalid, and maps each kept face's original
        /// position to its position in the filtered list. For example, if face 1 is dropped,
        /// original face 2 maps to filtered position 1.
        /// </summary>
        private Tuple<List<PolygonD>, BiDictionary<int, int>> OriginFilterDataMap(List<FaceInfo> faceInfos)
        {
            var polygons = new List<PolygonD>();
            var map = new BiDictionary<int, int>();
            for (int i = 0; i < faceInfos.Count; i++)
            {
                var faceInfo = faceInfos[i];
                var polygonD = faceInfo.face;

                if (polygonD.IsSelfIntersect() || !polygonD.IsValidPolygon()) continue;

                map.Add(i, polygons.Count);
                polygons.Add(polygonD);
            }

            return new Tuple<List<PolygonD>, BiDictionary<int, int>>(polygons, map);
        }

        private Tuple<ElementCoordinate2D, Dictionary<int, FaceInfoExt>> GenerateElementCoord(List<FaceInfo> faceInfos, int startNetworkIndex)
        {
            var map = new Dictionary<int, FaceInfoExt>();
            var tuple = OriginFilterDataMap(faceInfos);


            var merger = new MergePolyIntoMesh(tuple.Item1);
            merger.Compute();

            ElementCoordinate2D baseNetwork = merger.MeshNetwork;

            for (int i = 0; i < baseNetwork.Elements.Count; i++)
            {
                // The merged triangle's source polygon is an index into the filtered list, which
                // the map turns back into the original overlay face index.
                var index = merger.MeshElementRefOriginalPolygon[i];

                var index2 = tuple.Item2.GetBySecond(index);

                var faceInfo = faceInfos[index2];
                var plyFace = baseNetwork.FindTriangle(i).ToPolygon();

                FaceInfoExt faceInfoExt = new FaceInfoExt()
                {
                    PolyFace = plyFace,
                };

                // Only sides that have a covering triangle are recorded: index1 under the start
                // network and index2 under the next one.
                if (faceInfo.index1 != -1)
                {
                    faceInfoExt.FaceInfos.Add(new Tuple<int, int>(startNetworkIndex, faceInfo.index1));
                }

                if (faceInfo.index2 != -1)
                {
                    faceInfoExt.FaceInfos.Add(new Tuple<int, int>(startNetworkIndex + 1, faceInfo.index2));
                }

                map.Add(i, faceInfoExt);
            }

            return new Tuple<ElementCoordinate2D, Dictionary<int, FaceInfoExt>>(baseNetwork, map);
        }

        private List<FaceInfoExt> MergeFaceInfos(Dictionary<int, FaceInfoExt> prevFaceInfos, List<FaceInfo> newFaceInfos, int newMeshStartIndex)
        {
            // Gather all Mapper
            List<FaceInfoExt> faceInfoExts = new List<FaceInfoExt>();
            for (int i = 0; i < newFaceInfos.Count; i++)
            {
                var faceInfoExt = new FaceInfoExt() { PolyFace = newFaceInfos[i].face };
                var item1 = newFaceInfos[i].index1;
                if (item1 != -1)
                {
                    // A new face inside a rebuilt triangle inherits every pair recorded for that
                    // triangle, then gains the pair for the new mesh's triangle.
                    faceInfoExt.FaceInfos.AddRange(prevFaceInfos[item1].FaceInfos);
                }

                if (newFaceInfos[i].index2 != -1)
                {
                    var key = new Tuple<int, int>(newMeshStartIndex, newFaceInfos[i].index2);
                    faceInfoExt.FaceInfos.Add(key);
                }

                faceInfoExts.Add(faceInfoExt);
            }

            return faceInfoExts;
        }
        #endregion

        #region PlatformMergePolyMapper
        /// <summary>
        /// Keeps the original platform polygons together with their merged mesh, whose
        /// MeshElementRefOriginalPolygon indexes into Platforms.
        /// </summary>
        private class PlatformMergePolyMapper
        {
            public List<Polygon3D> Platforms { get; }
            public MergePolyIntoMesh MergePolies { get; }

            /// <summary>
            /// 实例化PlatformMergePolyMapper
            /// </summary>
            /// <param name="platforms">建造平台的结果</param>
            /// <param name="mergePolies">平台合并的结果</param>
            public PlatformMergePolyMapper(List<Polygon3D> platforms, MergePolyIntoMesh mergePolies)
            {
                Platforms = platforms;
                MergePolies = mergePolies;
            }
        }
        #endregion
    }
}
