using System.Threading.Tasks;

namespace DALSARIO.GraphAlgorithm
{
    /// <summary>
    /// This is an implementation using manual created tree of 
    /// classes to show parent child relationship ships using Linq
    /// code snippets
    /// </summary>
    internal class Task : ITreeNodeAware<Task>
    {
        /// <summary>
        /// Must be set before MarkComplete, whose recursion walks Node.Children.
        /// </summary>
        public TreeNode<Task> Node { get; set; }
        public bool Complete;
        /// <summary>
        /// .NET 3.5/LINQ won't allow query to iterate while changing values
        /// </summary>
        public void MarkComplete()
        {
            // First mark all children complete
            foreach (TreeNode<Task> node in Node.Children)
                node.Value.MarkComplete();
            // Set only after the depth-first recursion, so every descendant is complete before
            // this task is.
            Complete = true;
        }
    }
}
