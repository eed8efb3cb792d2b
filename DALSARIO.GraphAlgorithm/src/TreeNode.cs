namespace DALSARIO.GraphAlgorithm
{
    /// <summary>
    /// A node of a tree of values: the value, its parent and its children. A value that is
    /// ITreeNodeAware is linked back to the node that holds it.
    /// </summary>
    internal class TreeNode<T>
    {
        public TreeNode(T Value)
        {
            this.Value = Value;
            Children = new TreeNodeList<T>(this);
            if (Value is ITreeNodeAware<T> aware)
                aware.Node = this;
        }

        public T Value { get; }

        public TreeNode<T> Parent { get; set; }

        public TreeNodeList<T> Children { get; }
    }
}
