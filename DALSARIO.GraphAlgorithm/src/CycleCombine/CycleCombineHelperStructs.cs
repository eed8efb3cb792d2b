/*
 * Declares the native library's struct layouts and its Cdecl entry points. Edge_List sends a count
 * and a pointer to packed EdgeSpecial pairs of int vertex ids. Cycle_List comes back as a count
 * and a pointer to packed Vertex_List records. Callers free the edge buffer with
 * Marshal.FreeCoTaskMem and give the cycle list back through FreeCycleList.
 */
using System;

using System.Runtime.InteropServices;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal struct Cycle_List
    {
        public int num_cycles;
        public IntPtr cycles;
    }

    internal struct EdgeSpecial
    {
        public int v1;
        public int v2;
    }

    internal struct Edge_List
    {
        public int num_edges;
        public IntPtr edgeList;
    }

    internal static class GraphBoostInterop
    {
        [DllImport("DALSARIO.BoostGraph.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int fnBoostGraph();

        [DllImport("DALSARIO.BoostGraph.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Cycle_List PlanarFaceTraversal([In] ref Edge_List edgeList);

        [DllImport("DALSARIO.BoostGraph.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeEdgeList([In] ref Edge_List edgeList);

        [DllImport("DALSARIO.BoostGraph.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeCycleList([In] ref Cycle_List edgeList);
    }
}
