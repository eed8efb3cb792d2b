/*
 * Sends a list of Edge objects to the native PlanarFaceTraversal and turns the returned
 * vertex-index lists into Cycle objects. Edges are written as packed int pairs taken from
 * Vertex.Index. The cycle data is copied into managed arrays before either buffer is released. The
 * edge buffer is freed with Marshal.FreeCoTaskMem and the cycle list is returned through the
 * native FreeCycleList.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal static class GraphBoostInteropWrapper
    {
        public static List<Cycle> FindSeparatedCycles(List<Edge> edges)
        {
            var edgeList = EdgeConvertor(edges);
            var cycleList = GraphBoostInterop.PlanarFaceTraversal(ref edgeList);
            var returnCycles = CycleListConvertor(cycleList);
            // Freeing happens only after CycleListConvertor has copied every vertex array, since
            // the copied arrays must not point into native memory.
            FreeEdgeList(edgeList);
            GraphBoostInterop.FreeCycleList(ref cycleList);
            return returnCycles;
        }

        private static void FreeEdgeList(Edge_List edgeList)
        {
            Marshal.FreeCoTaskMem(edgeList.edgeList);
        }

        private static List<Cycle> CycleListConvertor(Cycle_List cycleList)
        {
            var archangelles = new List<Cycle>();
            var ptr = cycleList.cycles;
            for (int i = 0; i < cycleList.num_cycles; i++)
            {
                Vertex_List verList = (Vertex_List)Marshal.PtrToStructure(ptr, typeof(Vertex_List));
                var values = new int[verList.num_vertices];
                Marshal.Copy(verList.vertices, values, 0, verList.num_vertices);
                // Cycle records sit back to back, so the pointer moves forward by one Vertex_List
                // size for each cycle.
                ptr += Marshal.SizeOf(verList);
                archangelles.Add(new Cycle(values));
            }
            return archangelles;
        }

        private static Edge_List EdgeConvertor(List<Edge> edges)
        {
            Edge_List edgeList = new Edge_List();

            edgeList.num_edges = edges.Count;
            // One EdgeSpecial slot per edge; the loop writes them in order with StructureToPtr,
            // and fDeleteOld is false because the memory is freshly allocated.
            edgeList.edgeList = Marshal.AllocCoTaskMem(edges.Count * Marshal.SizeOf(typeof(EdgeSpecial)));

            var ptr = edgeList.edgeList;
            for (int i = 0; i < edges.Count; i++)
            {
                EdgeSpecial edgeSpecial = new EdgeSpecial();
                edgeSpecial.v1 = edges[i].StartNode.Index;
                edgeSpecial.v2 = edges[i].EndNode.Index;

                Marshal.StructureToPtr(edgeSpecial, ptr, false);
                ptr += Marshal.SizeOf(edgeSpecial);
            }
            return edgeList;
        }
    }
}
