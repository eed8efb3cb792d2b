/*
 * Sorts polygons-with-holes into groups that overlap and merges each group into one shape.
 * UnionJob tests every pair with a union function and links a pair when its union gives exactly
 * one piece. It then collects connected groups through MultipleLinkListNode's depth-first walk, so
 * shapes that meet only through a chain of others still share a group. UnionPoly folds each group
 * pair by pair into a single PolyHoles.
 */
using DALSARIO.Geometry.DataStructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.Extension
{
    public static class ListExtension
    {
        public static List<PolyHoles> UnionPoly(this List<PolyHoles> polyHoleses)
        {
            return UnionPoly(polyHoleses, Epsilon.Value);
        }

        public static List<PolyHoles> UnionPoly(this List<PolyHoles> polyHoleses, double tolerance)
        {
            // The same rounding argument is used both for grouping and for merging, so both steps
            // work on the same coordinates.
            int roundNumber = 0;
            var gIDs = polyHoleses.UnionJob((pol1, pol2) =>
            {
                var c1 = pol1.Round(roundNumber);
                var c2 = pol2.Round(roundNumber);
                c1.Trim();
                c2.Trim();
                return c1.Union(c2, tolerance);
            });

            var list = new List<PolyHoles>();
            foreach (var group in gIDs)
            {
                var p = new PolyHoles(group[0]);
                for (var j = 1; j < group.Count; j++)
                {
                    var c1 = p.Round(roundNumber);
                    var c2 = group[j].Round(roundNumber);
                    c1.Trim();
                    c2.Trim();
                    var unions = c1.Union(c2, tolerance);
                    {
                        // Only the first returned piece is carried forward as the merged shape so
                        // far.
                        p = unions[0];
                    }
                }
            
                list.Add(p);
            }

            return list;
        }

        public static List<List<T>> UnionJob<T>(this List<T> givenList, Func<T, T, List<T>> unionFunction)
        {
            var nodes = ComputeLinkConnection(givenList, unionFunction);

            var groups = new List<List<T>>();
            var nodeList = nodes.Values.ToList();
            // The walk marks the nodes it reaches as visited, so each node that is still unvisited
            // starts a new group and every element lands in exactly one group.
            var firstNodeIndex = nodeList.FindIndex(node => node.IsVisited == false);

            while (firstNodeIndex >= 0)
            {
                // Take element from the list
                groups.Add(nodeList[firstNodeIndex].FindAllConnectedElement());
                    
                firstNodeIndex = nodeList.FindIndex(node => node.IsVisited == false);
            }

            return groups;
        }

        /// <summary>
        /// Elements are dictionary keys, so Dictionary.Add throws on duplicate elements under their
        /// equality and on a null element.
        /// </summary>
        private static Dictionary<T, MultipleLinkListNode<T>> ComputeLinkConnection<T>(List<T> givenList, Func<T, T, List<T>> unionFunction)
        {
            // O(n)
            var nodes = new Dictionary<T, MultipleLinkListNode<T>>();
            for (var i = 0; i < givenList.Count; i++)
            {
                nodes.Add(givenList[i], new MultipleLinkListNode<T>(givenList[i]));
            }

            // O(N * N)
            for (var i = 0; i < givenList.Count; i++)
            {
                // Only pairs with other > i are tested, n(n−1)/2 union calls, and each link is
                // added in both directions so the graph is undirected.
                var other = i + 1;
                while (other < givenList.Count)
                {
                    var unions = unionFunction.Invoke(givenList[i], givenList[other]);
                    if (unions.Count == 1)
                    {
                        nodes[givenList[i]].ConnectedList.Add(nodes[givenList[other]]);
                        nodes[givenList[other]].ConnectedList.Add(nodes[givenList[i]]);
                    }

                    other++;
                }
            }

            return nodes;
        }
    }
}
