/*
 * Extension helpers over dictionaries that map direction edges to flow values. A value stored
 * under (A,B) counts as flow from A to B, and reading it along B to A flips its sign. Lookups
 * accept an edge in either orientation, and several helpers sum the flows or defined sources at a
 * vertex.
 */
using DALSARIO.GraphAlgorithm;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.LoopWin.Engine
{
    internal static class DirectionDictExtend
    {
        /// <summary>
        /// Adds up the defined external sources at one vertex. Sources with no value are skipped,
        /// so the result is zero when none apply.
        /// </summary>
        public static double ExtSourceSum(this ConnectionAnalysis.PipeConnection pipeConnection, DALSARIO.GraphAlgorithm.Vertex vertex)
        {
            return pipeConnection.DefinedExtSources.Where(pipe => pipe.SourceValue.HasValue && pipe.Vertex == vertex).Sum(pipe => pipe.SourceValue.Value);
        }

        public static double ExtSourceSum(this ConnectionAnalysis.PipeConnection pipeConnection)
        {
            return pipeConnection.DefinedExtSources.Where(pipe => pipe.SourceValue.HasValue).Sum(pipe => pipe.SourceValue.Value);
        }
        /// <summary>
        /// Finds the stored key in either orientation and signs the value to match the edge's
        /// direction. With (A,B)=5 stored, querying the edge A to B gives 5, and B to A gives -5.
        /// </summary>
        public static double GetDirectionalSource(this Dictionary<ConnectionAnalysis.DirectionEdge, double> edgeDict, Edge edge)
        {
            var dedge = edgeDict.GetEdge(edge);
            if (dedge.FirstVertex == edge.StartNode)
            {
                return edgeDict[dedge];
            }
            else
            {
                return -edgeDict[dedge];
            }
        }
        /// <summary>
        /// Checks each key before adding it and throws on a duplicate. Pairs added before the
        /// duplicate stay in the dictionary.
        /// </summary>
        public static void AddRange<T, U>(this IDictionary<T, U> D, IEnumerable<KeyValuePair<T, U>> V)
        {
            foreach (KeyValuePair<T, U> kvp in V)
            {
                if (D.ContainsKey(kvp.Key))
                    throw new System.ArgumentException("An item with the same key has already been added.");
                else
                    D.Add(kvp);
            }
        }
        /// <summary>
        /// Net inflow at a vertex: flows on keys leaving it are subtracted and flows on keys
        /// entering it are added. For example, (A,V)=4 and (V,B)=3 give 4-3=1 at V.
        /// </summary>
        public static double GetSourceAtPoint(this Dictionary<ConnectionAnalysis.DirectionEdge, double> edgeDic, Vertex vertex)
        {
            var flow1 = edgeDic.Where(edg1 => edg1.Key.FirstVertex == vertex).Sum(row => -row.Value);
            var flow2 = edgeDic.Where(edg1 => edg1.Key.SecondVertex == vertex).Sum(row => row.Value);
            return flow1 + flow2;
        }

        public static double GetDirectionalSource(this Dictionary<ConnectionAnalysis.DirectionEdge, double> edgeDict, ConnectionAnalysis.DirectionEdge edge)
        {
            var dedge = edgeDict.GetEdge(edge);
            if (dedge.FirstVertex == edge.FirstVertex)
            {
                return edgeDict[dedge];
            }
            else
            {
                return -edgeDict[dedge];
            }
        }

        /// <summary>
        /// Counts the keys that touch the vertex at either end.
        /// </summary>
        public static int GetConnectedEdgeCount(this Dictionary<ConnectionAnalysis.DirectionEdge, double> edgeDict, Vertex vertex)
        {
            return edgeDict.Count(row => row.Key.FirstVertex == vertex || row.Key.SecondVertex == vertex);
        }
        /// <summary>
        /// Builds an Edge from the two vertices and searches for it in either orientation.
        /// </summary>
        public static ConnectionAnalysis.DirectionEdge GetEdge(this Dictionary<ConnectionAnalysis.DirectionEdge, double> edgeDict, ConnectionAnalysis.DirectionEdge dEdge)
        {
            return edgeDict.GetEdge(new Edge(dEdge.FirstVertex, dEdge.SecondVertex));
        }
        public static bool ContainsEdge(this Dictionary<ConnectionAnalysis.DirectionEdge, double> edgeDict, Edge edge)
        {
            return edgeDict.Keys.ToList().Exists(key => (key.FirstVertex == edge.StartNode && key.SecondVertex == edge.EndNode)
             || (key.FirstVertex == edge.EndNode && key.SecondVertex == edge.StartNode));
        }

        /// <summary>
        /// First throws if no key matches in either orientation, so ContainsEdge can be used to
        /// check beforehand.
        /// </summary>
        public static ConnectionAnalysis.DirectionEdge GetEdge(this Dictionary<ConnectionAnalysis.DirectionEdge, double> edgeDict, Edge edge)
        {
            return edgeDict.Keys.First(row => row.FirstVertex == edge.StartNode
            && row.SecondVertex == edge.EndNode
            || (row.SecondVertex == edge.StartNode
            && row.FirstVertex == edge.EndNode));
        }
    }
}
