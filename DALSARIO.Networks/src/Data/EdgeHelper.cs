/*
 * Static helpers that edit an edge's polyline, seen as the From position, the intermediate points,
 * then the To position. Insert and remove rebuild that whole list and write it back to both end
 * nodes and IntermediatePoints. Move writes only the one position it changes.
 */
using DALSARIO.Geometry;
using System.Linq;

namespace DALSARIO.Networks.Data
{
    public static class EdgeHelper
    {
        /// <summary>
        /// Points include both end nodes, so index 0 inserts before From. Only intermediate
        /// points are stored, so node positions are reset from the list.
        /// </summary>
        public static void InsertPoint<N>(IEdge<N> edge, int index, PointD position) where N : INode
        {
            var points = edge.Points.ToList();
            points.Insert(index, position);
            edge.From.Position = points.First();
            edge.IntermediatePoints = points.Skip(1).Take(points.Count - 2);
            edge.To.Position = points.Last();
        }

        public static void RemovePoint<N>(IEdge<N> edge, int index) where N : INode
        {
            // An edge keeps at least its two end points, so a removal is ignored when only those
            // remain.
            if (edge.Points.Count() <= 2)
                return;

            var points = edge.Points.ToList();
            // Removing index 0 or the last index drops an end point, so the neighbouring point
            // becomes that node's new position.
            points.RemoveAt(index);
            edge.From.Position = points.First();
            // With two points left, the intermediate list becomes null rather than empty. For
            // example, removing the only bend of a three-point edge leaves just From and To.
            edge.IntermediatePoints = points.Count <= 2 ? null : points.Skip(1).Take(points.Count - 2);
            edge.To.Position = points.Last();
        }

        public static void MovePoint<N>(IEdge<N> edge, int index, PointD to) where N : INode
        {
            if (index == 0)
                edge.From.Position = to;
            else if (index == edge.Points.Count() - 1)
                edge.To.Position = to;
            else {
                var inters = edge.IntermediatePoints.ToList();
                // Index 1 in the full point list is index 0 among the intermediate points, hence
                // the shift by one.
                inters[index - 1] = to;
                edge.IntermediatePoints = inters;
            }
        }
    }
}
