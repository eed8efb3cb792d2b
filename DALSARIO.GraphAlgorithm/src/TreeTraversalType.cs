/*
 * Tree traversal direction: top down or bottom up.
 */
namespace DALSARIO.GraphAlgorithm
{
    internal enum TreeTraversalType
    {
        TopDown, BottomUp
    }
}
