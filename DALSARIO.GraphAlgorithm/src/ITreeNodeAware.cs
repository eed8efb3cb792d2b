/*
 * Exposes a settable TreeNode<T> on the implementing object.
 */
namespace DALSARIO.GraphAlgorithm
{
    internal interface ITreeNodeAware<T>
    {
        TreeNode<T> Node { get; set; }
    }
}
