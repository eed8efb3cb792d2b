/*
 * Shortcuts for editing networks. One adds a straight edge between two points with no intermediate
 * vertices. The other finds nodes of a container that are not the From or To of any edge.
 */
using DALSARIO.Geometry;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class MiTSHelpers
    {
        public static (List<EDGE>, List<NODE>) AddEdgeEx<EDGE, NODE>(this EdgeInputVM<EDGE, NODE> edgeInputVM, PointD startPoint, PointD endPoint)
            where EDGE : class, IEdge<NODE> where NODE : class, INode
        {
            // Forwards to the full AddEdgeEx with an empty vertex list and a fixed last argument
            // of 10.0.
            return edgeInputVM.AddEdgeEx(startPoint, new List<PointD>(), endPoint, 10.0);
        }

        public static IEnumerable<NODE> OrphanNodes<NODE, EDGE>(this INetworkContainer<EDGE, NODE> networkContainer)
           where NODE : INode
           where EDGE : IEdge<NODE>
        {
            // Nodes are collected into a set and every edge's two ends are removed from it through
            // Except. Duplicate nodes therefore appear once, and a node used by any edge is
            // excluded.
            HashSet<NODE> nodeSet = new(networkContainer.NetworkNodes);
            HashSet<NODE> nodeSetInEdges = new();
            foreach (var edge in networkContainer.NetworkEdges)
            {
                nodeSetInEdges.Add(edge.From);
                nodeSetInEdges.Add(edge.To);
            }
            return nodeSet.Except(nodeSetInEdges);
        }
    }
}
