using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.DataStructure.Trees.Quad
{
    /// <summary>
    /// A rectangle of a QuadTree: the objects that fit no smaller quadrant of it, and its four
    /// quadrants once it has split.
    /// </summary>
    public class QuadTreeNode<T> where T : class, IQuadObject
    {
        private QuadTreeNode<T>[] _quadrants;

        internal QuadTreeNode(RectangleD bounds)
        {
            Bounds = bounds;
        }

        public RectangleD Bounds { get; }

        public IEnumerable<T> Objects => Items;

        internal List<T> Items { get; } = new List<T>();

        internal bool IsLeaf => _quadrants == null;

        internal IEnumerable<QuadTreeNode<T>> Nodes => _quadrants ?? Enumerable.Empty<QuadTreeNode<T>>();

        /// <summary>
        /// Makes the four quadrants, indexed by Direction; one of them may be given.
        /// </summary>
        internal void Split(Direction given = Direction.NW, QuadTreeNode<T> node = null)
        {
            double w = Bounds.Width / 2, h = Bounds.Height / 2;
            _quadrants = new QuadTreeNode<T>[4];
            _quadrants[(int)Direction.NW] = new QuadTreeNode<T>(new RectangleD(Bounds.Left, Bounds.Bottom + h, w, h));
            _quadrants[(int)Direction.NE] = new QuadTreeNode<T>(new RectangleD(Bounds.Left + w, Bounds.Bottom + h, w, h));
            _quadrants[(int)Direction.SW] = new QuadTreeNode<T>(new RectangleD(Bounds.Left, Bounds.Bottom, w, h));
            _quadrants[(int)Direction.SE] = new QuadTreeNode<T>(new RectangleD(Bounds.Left + w, Bounds.Bottom, w, h));
            if (node != null)
                _quadrants[(int)given] = node;
        }
    }
}
