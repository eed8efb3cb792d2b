/*
 * Sequential-layout structs and cdecl imports for a native connected-components routine. Edge_List
 * passes an edge count with a pointer to the edge data, and the returned VertGroup holds a vertex
 * count with a pointer to group indices. FreeVertGroup is the paired release call for that
 * VertGroup.
 */
using System;
using System.Runtime.InteropServices;

namespace DALSARIO.NodeBranchCompute.Boost
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct Edge_List
    {
        public int num_edges;
        public IntPtr edgeList;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct VertGroup
    {
        public int num_vertex;
        public IntPtr VertGroupIndex;
    }
    internal static class Methods
    {
        [DllImport("DALSARIO.BoostGraph.dll", EntryPoint = "FindConnectedComponents", CallingConvention = CallingConvention.Cdecl)]
        public static extern VertGroup FindConnectedComponents(ref Edge_List edgeList);
        [DllImport("DALSARIO.BoostGraph.dll", EntryPoint = "FreeVertGroup", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeVertGroup(ref VertGroup vertGroup);
        
    }
}
