/*
 * Classifies an edge as spanning-tree or non-spanning-tree.
 */
namespace DALSARIO.GraphAlgorithm
{
    internal enum EdgeType
    {
        SpanningTree, NonSpanningTree
    }
}
