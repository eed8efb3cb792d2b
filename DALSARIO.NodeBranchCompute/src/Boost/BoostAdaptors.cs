/*
 * Splits a list of branches into connected groups using a native connected-components routine.
 * Nodes are numbered in order of first appearance, and the branches are written into unmanaged
 * memory as pairs of those numbers. The component index returned for each vertex then decides the
 * group of each branch. Both unmanaged buffers are released before the groups are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.NodeBranchCompute.Boost
{
    /// <summary>
    /// The class perform dirty job of converting
    /// </summary>
    public static class Adaptors<U, T> where U : INode where T : IBranch<U>
    {
        public static List<List<T>> GroupEdges(params T[] edges)
        {
            return GroupEdges(edges.ToList());
        }

        public static List<List<T>> GroupEdges(List<T> edges)
        {
            // return empty
            if (edges.Count == 0)
            {
                return new List<List<T>>();
            }

            BiDictionary<U, int> vertextDict = CreateVertexDict(edges);

            // create the boost structure
            Edge_List bEdgeList = EdgeConvertor(edges, vertextDict);
            VertGroup bVertGroup = Methods.FindConnectedComponents(ref bEdgeList);

            List<int> vertGroupList = VertGroupConvertor(bVertGroup);

            Dictionary<int, List<T>> edgeGroups = GetEdgeGroups(edges, vertextDict, vertGroupList);

            // The buffers are freed only after VertGroupConvertor has copied the component indices
            // into a managed list, so nothing reads them afterwards.
            Free(ref bEdgeList);
            Methods.FreeVertGroup(ref bVertGroup);

            return edgeGroups.Select(edgeG => edgeG.Value).ToList();
        }

        /// <summary>
        /// Method to combine edgeIndex and vertGroupIndex
        /// </summary>
        private static Dictionary<int, List<T>> GetEdgeGroups(
            List<T> edges, BiDictionary<U, int> vertextDict, List<int> compIndex)
        {
            Dictionary<int, List<T>> edgeConnections = new Dictionary<int, List<T>>();

            // create separate edge group
            foreach (T edge in edges)
            {
                // from first vertex or second vertex, doesn't matter
                // they are connected components
                int bVertex = vertextDict.GetByFirst(edge.StartNode);
                // Both ends of a branch share a component, so the start node alone decides the
                // group. For edges A-B, C-D, B-E numbered A0 B1 C2 D3 E4 with components
                // [0,0,1,1,0], the groups are {A-B, B-E} and {C-D}.
                int groupIndex = compIndex[bVertex];

                if (!edgeConnections.ContainsKey(groupIndex))
                {
                    edgeConnections[groupIndex] = new List<T>();
                }

                edgeConnections[groupIndex].Add(edge);
            }

            return edgeConnections;
        }

        private static void Free(ref Edge_List edgeList)
        {
            Marshal.FreeCoTaskMem(edgeList.edgeList);
        }

        private static List<int> VertGroupConvertor(VertGroup vertGroup)
        {
            List<int> compIndex = new List<int>();

            IntPtr currIndex = vertGroup.VertGroupIndex;

            // Reads num_vertex contiguous ints, one component index per vertex number, moving the
            // pointer by the size of an int each step.
            for (int i = 0; i < vertGroup.num_vertex; i++)
            {
                int val = (int)Marshal.PtrToStructure(currIndex, typeof(int));
                compIndex.Add(val);
                currIndex += Marshal.SizeOf(typeof(int));
            }

            return compIndex;
        }

        private static Edge_List EdgeConvertor(List<T> edges, BiDictionary<U, int> vertexMapper)
        {
            Edge_List iEdgeList = default(Edge_List);

            iEdgeList.num_edges = edges.Count;
            // Allocates one Edge-sized slot per branch; Free releases this memory once grouping is
            // done.
            iEdgeList.edgeList = Marshal.AllocCoTaskMem(
                iEdgeList.num_edges * Marshal.SizeOf(typeof(Edge)));

            IntPtr currEdge = iEdgeList.edgeList;

            for (int i = 0; i < iEdgeList.num_edges; i++)
            {
                int vLeft = vertexMapper.GetByFirst(edges[i].StartNode);
                int vRight = vertexMapper.GetByFirst(edges[i].EndNode);
                Edge iEdge = new Edge(vLeft, vRight);

                // The target memory is freshly allocated, so there is no old content to release.
                Marshal.StructureToPtr(iEdge, currEdge, false);
                currEdge += Marshal.SizeOf(iEdge);
            }

            return iEdgeList;
        }

        private static BiDictionary<U, int> CreateVertexDict(List<T> edges)
        {
            BiDictionary<U, int> dict = new BiDictionary<U, int>();
            int index = 0;
            foreach (T edge in edges)
            {
                // Each new node gets the next number, so the numbers run from 0 without gaps.
                if (!dict.TryGetByFirst(edge.StartNode))
                {
                    dict.Add(edge.StartNode, index++);
                }

                if (!dict.TryGetByFirst(edge.EndNode))
                {
                    dict.Add(edge.EndNode, index++);
                }
            }

            return dict;
        }
    }

    /// <summary>
    /// Two ints in sequential layout, the form in which EdgeConvertor writes each branch into
    /// unmanaged memory.
    /// </summary>
    internal struct Edge
    {
        public int v1;
        public int v2;

        public Edge(int i1, int i2)
        {
            v1 = i1;
            v2 = i2;
        }
    }
}
