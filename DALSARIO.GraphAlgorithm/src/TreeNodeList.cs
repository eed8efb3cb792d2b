/*
 * Holds a parent node's child list, and both Add overloads set each added node's Parent to that
 * owner. Adding by value wraps the value in a new TreeNode first.
 */
using System.Collections.Generic;

namespace DALSARIO.GraphAlgorithm
{
    // Same as System.List except assigns Parent in Add
    internal class TreeNodeList<T> : List<TreeNode<T>>
    {
        public TreeNode<T> Parent;
        public TreeNodeList(TreeNode<T> Parent)
        {
            this.Parent = Parent;
        }
        /// <summary>
        /// This hides List.Add rather than overriding it, so calls made through a
        /// List&lt;TreeNode&lt;T&gt;&gt; reference skip the Parent assignment.
        /// </summary>
        public TreeNode<T> Add(TreeNode<T> Node)
        {
            base.Add(Node);
            Node.Parent = Parent;
            return Node;
        }
        public TreeNode<T> Add(T Value)
        {
            return Add(new TreeNode<T>(Value));
        }
        public override string ToString()
        {
            return "Count=" + Count.ToString();
        }
    }
}
