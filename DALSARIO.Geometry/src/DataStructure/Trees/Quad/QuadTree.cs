using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry.DataStructure.Trees.Quad
{
    /// <summary>
    /// Spatial index of objects by their bounds. Each object sits in the smallest node whose
    /// rectangle holds its bounds whole. A leaf holding more than maxObjectsPerLeaf objects splits
    /// into four quadrants, unless they would be narrower or lower than minLeafSize. The root
    /// starts at the first object and doubles outward when a later one falls outside it. Objects
    /// are told apart by Equals, so two equal objects cannot both be in the tree. A tree made with
    /// sort returns query results in insertion order.
    /// </summary>
    public class QuadTree<T> where T : class, IQuadObject
    {
        private readonly Tuple<double, double> _minLeafSize;
        private readonly int _maxObjectsPerLeaf;
        private readonly bool _sort;
        private readonly Dictionary<T, QuadTreeNode<T>> _nodeOf = new Dictionary<T, QuadTreeNode<T>>();
        private readonly Dictionary<T, long> _insertionOrder = new Dictionary<T, long>();
        private long _inserted;

        public QuadTree(Tuple<double, double> minLeafSize, int maxObjectsPerLeaf = 10, bool sort = false)
        {
            _minLeafSize = minLeafSize;
            _maxObjectsPerLeaf = maxObjectsPerLeaf;
            _sort = sort;
        }

        /// <summary>
        /// Null until the first object is inserted.
        /// </summary>
        public QuadTreeNode<T> Root { get; private set; }

        public bool Contains(T item)
        {
            return _nodeOf.ContainsKey(item);
        }

        /// <summary>
        /// Throws ArgumentException when an equal object is already in the tree, or when the
        /// bounds are not finite.
        /// </summary>
        public void Insert(T item)
        {
            if (Contains(item))
                throw new ArgumentException("An equal object is already in the quad tree.", nameof(item));
            RectangleD bounds = item.Bounds;
            if (new[] { bounds.Left, bounds.Bottom, bounds.Width, bounds.Height }.Any(v => double.IsNaN(v) || double.IsInfinity(v)))
                throw new ArgumentException("The object's bounds are not finite.", nameof(item));

            if (Root == null)
            {
                // A root of no size could never grow, so it is at least 1 by 1.
                double width = Math.Max(bounds.Width, _minLeafSize.Item1);
                double height = Math.Max(bounds.Height, _minLeafSize.Item2);
                Root = new QuadTreeNode<T>(new RectangleD(bounds.Left, bounds.Bottom, width > 0 ? width : 1, height > 0 ? height : 1));
            }
            while (!Holds(Root.Bounds, bounds))
                GrowToward(bounds);

            Place(Root, item);
            _insertionOrder[item] = _inserted++;
            item.BoundsChanged += OnBoundsChanged;
        }

        /// <summary>
        /// Throws ArgumentException when the object is not in the tree.
        /// </summary>
        public void Remove(T item)
        {
            if (!TryRemove(item))
                throw new ArgumentException("The object is not in the quad tree.", nameof(item));
        }

        public bool TryRemove(T item)
        {
            if (!_nodeOf.TryGetValue(item, out QuadTreeNode<T> node))
                return false;
            T stored = node.Items.First(o => o.Equals(item));
            node.Items.Remove(stored);
            _nodeOf.Remove(item);
            _insertionOrder.Remove(item);
            stored.BoundsChanged -= OnBoundsChanged;
            return true;
        }

        /// <summary>
        /// Takes out the object equal to item, if there is one, and inserts item where its bounds
        /// now put it.
        /// </summary>
        public void Update(T item)
        {
            TryRemove(item);
            Insert(item);
        }

        /// <summary>
        /// The objects whose bounds meet the area, edges included.
        /// </summary>
        public List<T> Query(RectangleD area)
        {
            return Collect(bounds => Overlaps(bounds, area));
        }

        /// <summary>
        /// The objects whose bounds the segment touches.
        /// </summary>
        public List<T> Query(LineD line)
        {
            return Collect(bounds => Crosses(bounds, line));
        }

        /// <summary>
        /// The nodes that hold objects, the root first.
        /// </summary>
        public IEnumerable<QuadTreeNode<T>> GetAllNodes()
        {
            if (Root == null)
                yield break;
            var stack = new Stack<QuadTreeNode<T>>();
            stack.Push(Root);
            while (stack.Count > 0)
            {
                QuadTreeNode<T> node = stack.Pop();
                if (node.Items.Count > 0)
                    yield return node;
                foreach (QuadTreeNode<T> child in node.Nodes.Reverse())
                    stack.Push(child);
            }
        }

        private List<T> Collect(Func<RectangleD, bool> meets)
        {
            var found = new List<T>();
            if (Root == null)
                return found;
            var stack = new Stack<QuadTreeNode<T>>();
            stack.Push(Root);
            while (stack.Count > 0)
            {
                QuadTreeNode<T> node = stack.Pop();
                if (!meets(node.Bounds))
                    continue;
                found.AddRange(node.Items.Where(o => meets(o.Bounds)));
                foreach (QuadTreeNode<T> child in node.Nodes)
                    stack.Push(child);
            }
            return _sort ? found.OrderBy(o => _insertionOrder[o]).ToList() : found;
        }

        private void Place(QuadTreeNode<T> node, T item)
        {
            QuadTreeNode<T> child;
            while ((child = node.Nodes.FirstOrDefault(n => Holds(n.Bounds, item.Bounds))) != null)
                node = child;
            node.Items.Add(item);
            _nodeOf[item] = node;

            if (node.IsLeaf && node.Items.Count > _maxObjectsPerLeaf
                && node.Bounds.Width / 2 >= _minLeafSize.Item1 && node.Bounds.Height / 2 >= _minLeafSize.Item2)
            {
                node.Split();
                foreach (T moved in node.Items.ToList())
                {
                    node.Items.Remove(moved);
                    Place(node, moved);
                }
            }
        }

        /// <summary>
        /// Doubles the root toward the bounds: the old root becomes the quadrant that lies away
        /// from them.
        /// </summary>
        private void GrowToward(RectangleD bounds)
        {
            RectangleD old = Root.Bounds;
            bool west = bounds.Left < old.Left;
            bool south = bounds.Bottom < old.Bottom;
            var grown = new QuadTreeNode<T>(new RectangleD(west ? old.Left - old.Width : old.Left,
                south ? old.Bottom - old.Height : old.Bottom, 2 * old.Width, 2 * old.Height));
            Direction oldQuadrant = south ? (west ? Direction.NE : Direction.NW) : (west ? Direction.SE : Direction.SW);
            grown.Split(oldQuadrant, Root);
            Root = grown;
        }

        private void OnBoundsChanged(object sender, EventArgs e)
        {
            if (sender is T item && Contains(item))
                Update(item);
        }

        private static bool Holds(RectangleD outer, RectangleD inner)
        {
            return inner.Left >= outer.Left && inner.Right <= outer.Right && inner.Bottom >= outer.Bottom && inner.Top <= outer.Top;
        }

        private static bool Overlaps(RectangleD a, RectangleD b)
        {
            return a.Left <= b.Right && b.Left <= a.Right && a.Bottom <= b.Top && b.Bottom <= a.Top;
        }

        /// <summary>
        /// Clips the segment to the rectangle, one slab at a time: it touches the rectangle when
        /// some part of it is left.
        /// </summary>
        private static bool Crosses(RectangleD rect, LineD line)
        {
            double t0 = 0, t1 = 1;
            double dx = line.EndPoint.X - line.StartPoint.X;
            double dy = line.EndPoint.Y - line.StartPoint.Y;
            return Clip(-dx, line.StartPoint.X - rect.Left, ref t0, ref t1)
                && Clip(dx, rect.Right - line.StartPoint.X, ref t0, ref t1)
                && Clip(-dy, line.StartPoint.Y - rect.Bottom, ref t0, ref t1)
                && Clip(dy, rect.Top - line.StartPoint.Y, ref t0, ref t1);
        }

        private static bool Clip(double p, double q, ref double t0, ref double t1)
        {
            if (p == 0)
                return q >= 0;
            double t = q / p;
            if (p < 0)
                t0 = Math.Max(t0, t);
            else
                t1 = Math.Min(t1, t);
            return t0 <= t1;
        }
    }
}
