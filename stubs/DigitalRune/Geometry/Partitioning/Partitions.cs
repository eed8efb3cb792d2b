// Stand-in for DigitalRune.Geometry.Partitioning: spatial partitions (AabbTree, DynamicAabbTree)
// that answer overlap queries with boxes, rays and other partitions, and the pair filter that a
// broad phase applies. Own code: one bounding-volume tree, rebuilt when items change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Collections;
using DigitalRune.Geometry.Shapes;

namespace DigitalRune.Geometry.Partitioning
{
    public interface IPairFilter<T>
    {
        bool Filter(Pair<T> pair);
    }

    public class DelegatePairFilter<T> : IPairFilter<T>
    {
        private readonly Func<Pair<T>, bool> _filter;

        public DelegatePairFilter(Func<Pair<T>, bool> filter)
        {
            _filter = filter;
        }

        /// <summary>
        /// False drops the pair.
        /// </summary>
        public bool Filter(Pair<T> pair) => _filter(pair);
    }

    public interface ISpatialPartition<T> : IEnumerable<T>
    {
        /// <summary>
        /// Gives the bounding box of an item; it must be set before the partition is queried.
        /// </summary>
        Func<T, Aabb> GetAabbForItem { get; set; }

        IPairFilter<T> Filter { get; set; }

        /// <summary>
        /// Bounding box of all items.
        /// </summary>
        Aabb Aabb { get; }

        void Add(T item);

        void Clear();

        void Update(bool forceRebuild);

        IEnumerable<T> GetOverlaps(Aabb aabb);

        IEnumerable<T> GetOverlaps(Ray ray);

        /// <summary>
        /// Pairs (item of this partition, item of the other) whose boxes overlap.
        /// </summary>
        IEnumerable<Pair<T>> GetOverlaps(ISpatialPartition<T> otherPartition);
    }

    /// <summary>
    /// A bounding-volume tree over the items: each node's box holds its items, split at the median
    /// along the longest axis. The tree is rebuilt on the next query after items are added or on
    /// Update(true).
    /// </summary>
    public class AabbTree<T> : ISpatialPartition<T>
    {
        private readonly List<T> _items = new List<T>();
        private Node _root;
        private bool _dirty = true;

        private sealed class Node
        {
            public Aabb Box;
            public Node Left, Right;
            public List<(T Item, Aabb Box)> Leaves;
        }

        public Func<T, Aabb> GetAabbForItem { get; set; }

        public IPairFilter<T> Filter { get; set; }

        public Aabb Aabb => Root?.Box ?? Aabb.Empty;

        public void Add(T item)
        {
            _items.Add(item);
            _dirty = true;
        }

        public void Clear()
        {
            _items.Clear();
            _dirty = true;
        }

        public void Update(bool forceRebuild)
        {
            if (forceRebuild)
            {
                _dirty = true;
            }
        }

        public IEnumerable<T> GetOverlaps(Aabb aabb) => Query(box => Aabb.HaveContact(box, aabb)).Select(leaf => leaf.Item);

        public IEnumerable<T> GetOverlaps(Ray ray) => Query(box => Aabb.HaveContact(box, ray)).Select(leaf => leaf.Item);

        public IEnumerable<Pair<T>> GetOverlaps(ISpatialPartition<T> otherPartition)
        {
            foreach (var (item, box) in Query(b => Aabb.HaveContact(b, otherPartition.Aabb)))
            {
                foreach (var other in otherPartition.GetOverlaps(box))
                {
                    yield return new Pair<T>(item, other);
                }
            }
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private Node Root
        {
            get
            {
                if (_dirty)
                {
                    var leaves = _items.Select(item => (item, GetAabbForItem(item))).ToList();
                    _root = leaves.Count == 0 ? null : Build(leaves);
                    _dirty = false;
                }
                return _root;
            }
        }

        private static Node Build(List<(T Item, Aabb Box)> leaves)
        {
            var node = new Node { Box = leaves.Select(l => l.Box).Aggregate(Aabb.Merge) };
            if (leaves.Count <= 4)
            {
                node.Leaves = leaves;
                return node;
            }
            var size = node.Box.Maximum - node.Box.Minimum;
            Func<Aabb, float> centre = size.X >= size.Y && size.X >= size.Z ? b => b.Minimum.X + b.Maximum.X
                : size.Y >= size.Z ? (b => b.Minimum.Y + b.Maximum.Y) : b => b.Minimum.Z + b.Maximum.Z;
            var sorted = leaves.OrderBy(l => centre(l.Box)).ToList();
            int half = sorted.Count / 2;
            node.Left = Build(sorted.GetRange(0, half));
            node.Right = Build(sorted.GetRange(half, sorted.Count - half));
            return node;
        }

        private IEnumerable<(T Item, Aabb Box)> Query(Func<Aabb, bool> overlaps)
        {
            var stack = new Stack<Node>();
            if (Root != null)
            {
                stack.Push(Root);
            }
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                if (!overlaps(node.Box))
                {
                    continue;
                }
                if (node.Leaves != null)
                {
                    foreach (var leaf in node.Leaves.Where(l => overlaps(l.Box)))
                    {
                        yield return leaf;
                    }
                    continue;
                }
                stack.Push(node.Right);
                stack.Push(node.Left);
            }
        }
    }

    /// <summary>
    /// The same tree, for items that are added one by one while the partition is being queried.
    /// </summary>
    public class DynamicAabbTree<T> : AabbTree<T>
    {
    }
}
