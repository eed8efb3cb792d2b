/*
 * For each group of valley lines, looks up each segment's endpoints in the merged platform mesh,
 * finds the mesh edge that joins them, and reports the one or two original platform polygons that
 * share that edge. The public entry point first runs SubPlatformDataPreprocessors over the
 * cut-fill sub-platforms, which supplies the merged topology and the 3D polygon list that edge
 * lookups index into. A segment whose endpoints or edge are not in the mesh is skipped. Its group
 * is still added, possibly with an empty AllLineInfo, so the output keeps one entry per input
 * group in the same order.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.GraphAlgorithm;
using System.Collections.Generic;
using System.Linq;
namespace DALSARIO.EW3D.EWEngine.WallFront
{
    public class ExtraSlopeComputation
    {
        /// <summary>
        /// Returns null when either endpoint is not a vertex of the merged mesh or when no edge
        /// joins the two vertices. Each edge property carries the index of a polygon that touches
        /// the edge. The first becomes PlatformIndex1, the second (if any) PlatformIndex2, and any
        /// further ones are ignored. Example: an edge bordered by polygons 3 and 7 yields
        /// originalPolys[3] and originalPolys[7].
        /// </summary>
        static TerrainProposed2.SubPlatformSubEdgeInfo ComputeStepPlatform(MergePolyIntoMesh platformTopo, LineD vallyLine, List<TerrainProposed2.PlatformWithEffectivePolyFace> originalPolys)
        {
            if (!platformTopo.CoordinateReference.TryGetBySecond(vallyLine.StartPoint)) return null;
            int startVertexInMesh = platformTopo.CoordinateReference.GetBySecond(vallyLine.StartPoint);
            if (!platformTopo.CoordinateReference.TryGetBySecond(vallyLine.EndPoint)) return null;
            int endVertexInMesh = platformTopo.CoordinateReference.GetBySecond(vallyLine.EndPoint);
            Edge edge = new Edge(startVertexInMesh, endVertexInMesh);
            if (!platformTopo.EdgePropReference.ContainsKey(edge)) return null;
            List<TerrainProposed2.PlatformWithEffectivePolyFace> subPlatform = platformTopo.EdgePropReference[edge].Select(edgeProp => edgeProp.PolygonIndex).ToList().Select(index => originalPolys[index]).ToList();
            return new TerrainProposed2.SubPlatformSubEdgeInfo() { PlatformIndex1 = subPlatform.First(), PlatformIndex2 = subPlatform.Count > 1 ? subPlatform[1] : null, SubPlatformLine = vallyLine };
        }

        public List<TerrainProposed2.SubPlatformCompleteEdgeInfo> ComputeStepPlatform(CutFillResult cutFillResult)
        {
            var dataProprocessor = new SubPlatformDataPreprocessors(cutFillResult.PlatformWithSubPlatforms.ToDictionary(t => t.Key, t => t.Value.ToList<ISubPlatform>()));
            // Preprocess must run before reading PlatformTopoInformation and AllPoliesIn3D,
            // because those are the data the lookups below depend on.
            dataProprocessor.Preprocess();
            return ComputeStepPlatform(dataProprocessor.PlatformTopoInformation, cutFillResult.VallyLines, dataProprocessor.AllPoliesIn3D);
        }

        internal List<TerrainProposed2.SubPlatformCompleteEdgeInfo> ComputeStepPlatform(MergePolyIntoMesh platformTopo, List<List<LineD>> vallyLines, List<TerrainProposed2.PlatformWithEffectivePolyFace> originalPolys)
        {
            List<TerrainProposed2.SubPlatformCompleteEdgeInfo> completeEdgeInfo = new List<TerrainProposed2.SubPlatformCompleteEdgeInfo>();
            foreach(List<LineD> comEdge in vallyLines)
            {
                var edgeInfo = new TerrainProposed2.SubPlatformCompleteEdgeInfo();
                foreach(var edge in comEdge)
                {
                    var subEdge = ComputeStepPlatform(platformTopo, edge, originalPolys);
                    // A null result means the segment did not lie on a mesh edge, so it is dropped
                    // rather than stored as an empty entry.
                    if(subEdge != null)edgeInfo.AllLineInfo.Add(subEdge);
                }
                completeEdgeInfo.Add(edgeInfo);
            }
            return completeEdgeInfo;
        }

    }
}
