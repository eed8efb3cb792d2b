/*
 * Finds the cycles of a generic branch set through the native PlanarFaceTraversal. The native side
 * takes int vertex ids, so the constructor maps each string Mark to a dense int in first-seen
 * order and keeps this in CurrDictionary. FindGroupedBranch packs the edges as int pairs and calls
 * the native routine. It then rebuilds each returned cycle as a new V whose NodeList holds fresh U
 * instances with only Mark set. Both buffers are released after the copy.
 */
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.DataStructures;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    public class GroupedBranchWithLoop<U, T, V>
        where U : INode
        where T : IBranch<U>
        where V : ICycle<U, T>
    {
        public GroupedBranchWithLoop(params T[] edges) : this(edges.ToList())
        {
        }

        public GroupedBranchWithLoop(List<T> edges)
        {
            Edges = edges;
            CurrDictionary = CreateBiDictionary(Edges);
        }

        public List<T> Edges { get; private set; }

        /// <summary>
        /// The conversion runs before either free, because it reads the native vertex arrays that
        /// FreeCycleList releases.
        /// </summary>
        public List<V> FindGroupedBranch()
        {
            var edgeList = EdgeConvertor(Edges);
            var cycleList = GraphBoostInterop.PlanarFaceTraversal(ref edgeList);
            var returnCycles = CycleListConvertor(cycleList);
            FreeEdgeList(edgeList);
            GraphBoostInterop.FreeCycleList(ref cycleList);
            return returnCycles;
        }

        private static void FreeEdgeList(Edge_List edgeList)
        {
            Marshal.FreeCoTaskMem(edgeList.edgeList);
        }

        private List<V> CycleListConvertor(Cycle_List cycleList)
        {
            var returnList = new List<V>();
            var ptr = cycleList.cycles;
            for (int i = 0; i < cycleList.num_cycles; i++)
            {
                Vertex_List verList = (Vertex_List)Marshal.PtrToStructure(ptr, typeof(Vertex_List));
                var values = new int[verList.num_vertices];
                Marshal.Copy(verList.vertices, values, 0, verList.num_vertices);
                ptr += Marshal.SizeOf(verList);
                // Activator.CreateInstance<V> and CreateInstance<U> need public parameterless
                // constructors. The returned nodes are new objects, not the input nodes.
                var returnElem = Activator.CreateInstance<V>();
                returnElem.NodeList = values.Select(intIndex =>
                {
                    var returnValue = Activator.CreateInstance<U>();
                    // Turns the native int id back into the original Mark using the same
                    // dictionary that produced it.
                    returnValue.Mark = CurrDictionary.GetBySecond(intIndex);
                    return returnValue;
                }).ToList();
                returnList.Add(returnElem);
            }
            return returnList;
        }

        public BiDictionary<string, int> CurrDictionary { get; private set; }

        private Edge_List EdgeConvertor(List<T> edges)
        {
            Edge_List edgeList = new Edge_List();

            edgeList.num_edges = edges.Count;
            // Two ints per edge, which matches the two int fields of EdgeSpecial.
            edgeList.edgeList = Marshal.AllocCoTaskMem(edges.Count * 2 * Marshal.SizeOf(typeof(int)));

            var ptr = edgeList.edgeList;
            for (int i = 0; i < edges.Count; i++)
            {
                EdgeSpecial edgeSpecial = new EdgeSpecial();
                edgeSpecial.v1 = CurrDictionary.GetByFirst(edges[i].StartNode.Mark);
                edgeSpecial.v2 = CurrDictionary.GetByFirst(edges[i].EndNode.Mark);

                Marshal.StructureToPtr(edgeSpecial, ptr, false);
                ptr += Marshal.SizeOf(edgeSpecial);
            }
            return edgeList;
        }

        /// <summary>
        /// Ids are given in order of first appearance, start node before end node. For edges A-B,
        /// B-C and C-A, the ids are A=0, B=1 and C=2, and repeated marks keep their first id.
        /// </summary>
        private static BiDictionary<string, int> CreateBiDictionary(List<T> edges)
        {
            int j = 0; //Current non assigned int value 
            var dictionary = new BiDictionary<string, int>();
            for (int i = 0; i < edges.Count; i++)
            {
                if (!dictionary.TryGetByFirst(edges[i].StartNode.Mark))
                {
                    dictionary.Add(edges[i].StartNode.Mark, j);
                    j += 1;
                }
                if (!dictionary.TryGetByFirst(edges[i].EndNode.Mark))
                {
                    dictionary.Add(edges[i].EndNode.Mark, j);
                    j += 1;
                }
            }

            return dictionary;
        }
    }
}
