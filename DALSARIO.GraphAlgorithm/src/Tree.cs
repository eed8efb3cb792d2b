/*
 * Holds a list of edges as a tree, storing the given list itself.
 */
using System.Collections.Generic;

namespace DALSARIO.GraphAlgorithm
{
    internal class Tree
    {
        public List<Edge> Edges { get; private set; }

        public Tree(List<Edge> edges)
        {
            this.Edges = edges;
        }
    }
}
