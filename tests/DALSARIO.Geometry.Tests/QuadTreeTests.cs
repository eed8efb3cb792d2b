using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using Xunit;

namespace DALSARIO.Geometry.Tests
{
    public class QuadTreeTests
    {
        /// <summary>
        /// Every box in these tests is 1 by 1.
        /// </summary>
        private static readonly Tuple<double, double> UnitBox = Tuple.Create(1.0, 1.0);

        /// <summary>
        /// 1 by 1 boxes at (0,0), (0,10) ... (40,40): 25 of them, two a leaf at most, so the tree
        /// splits and its root grows from the first box outward.
        /// </summary>
        private static QuadTree<PointDQuadObject> Grid(out List<PointDQuadObject> boxes)
        {
            var tree = new QuadTree<PointDQuadObject>(UnitBox, 2);
            boxes = new List<PointDQuadObject>();
            for (int x = 0; x <= 40; x += 10)
                for (int y = 0; y <= 40; y += 10)
                {
                    var box = new PointDQuadObject(new PointD(x, y), UnitBox);
                    boxes.Add(box);
                    tree.Insert(box);
                }
            return tree;
        }

        [Fact]
        public void QueriesFindTheObjectsInAnAreaOrAlongALine()
        {
            var tree = Grid(out var boxes);

            // (5,5)-(25,25) holds the boxes at 10 and 20 in both directions.
            var inArea = tree.Query(new RectangleD(5, 5, 20, 20)).Select(o => o.Point).OrderBy(p => p.X).ThenBy(p => p.Y);
            Assert.Equal(new[] { new PointD(10, 10), new PointD(10, 20), new PointD(20, 10), new PointD(20, 20) }, inArea);

            // The diagonal y = x passes the five boxes at (k, k).
            var alongLine = tree.Query(new LineD(new PointD(-5, -5), new PointD(45, 45))).Select(o => o.Point);
            Assert.Equal(new[] { 0.0, 10, 20, 30, 40 }, alongLine.Select(p => p.X).OrderBy(x => x));
            Assert.All(alongLine, p => Assert.Equal(p.X, p.Y));

            // Every box sits in exactly one node.
            Assert.Equal(25, tree.GetAllNodes().SelectMany(n => n.Objects).Distinct().Count());
            Assert.Equal(25, tree.GetAllNodes().Sum(n => n.Objects.Count()));
        }

        [Fact]
        public void RootGrowsTowardObjectsOutsideIt()
        {
            var tree = Grid(out _);
            // This point lies outside the grid's root, so inserting it must grow the root toward
            // negative x and y and still keep the boxes up to 41.
            var far = new PointDQuadObject(new PointD(-300, -70), UnitBox);

            tree.Insert(far);

            Assert.Same(far, Assert.Single(tree.Query(new RectangleD(-301, -71, 2, 2))));
            Assert.True(tree.Root.Bounds.Left <= -300 && tree.Root.Bounds.Bottom <= -70 && tree.Root.Bounds.Right >= 41);
        }

        [Fact]
        public void RemoveTakesAnObjectOutAndRefusesOneThatIsNotIn()
        {
            var tree = Grid(out var boxes);
            var box = boxes.Single(b => b.Point == new PointD(20, 20));

            tree.Remove(box);

            Assert.False(tree.Contains(box));
            Assert.Empty(tree.Query(new RectangleD(19, 19, 3, 3)));
            Assert.False(tree.TryRemove(box));
            Assert.Throws<ArgumentException>(() => tree.Remove(box));
            // 24 is the 25 boxes less the one removed.
            Assert.Equal(24, tree.GetAllNodes().Sum(n => n.Objects.Count()));
        }

        [Fact]
        public void AnEqualObjectCannotGoInTwice()
        {
            var tree = Grid(out var boxes);

            // boxes[3] is already in the tree, so a second insert is refused with
            // ArgumentException rather than stored twice.
            Assert.Throws<ArgumentException>(() => tree.Insert(boxes[3]));
        }

        [Fact]
        public void MovedObjectsAreFoundWhereTheyNowAre()
        {
            var tree = new QuadTree<MovingBox>(UnitBox);
            var box = new MovingBox(new RectangleD(0, 0, 1, 1));
            tree.Insert(box);
            tree.Insert(new MovingBox(new RectangleD(5, 5, 1, 1)));

            // The tree listens to BoundsChanged.
            box.MoveTo(new RectangleD(100, 100, 1, 1));

            Assert.Empty(tree.Query(new RectangleD(-1, -1, 3, 3)));
            Assert.Same(box, Assert.Single(tree.Query(new RectangleD(99, 99, 3, 3))));
        }

        [Fact]
        public void SortedTreeAnswersInInsertionOrder()
        {
            // The third argument makes queries answer in insertion order. With one object per leaf
            // the tree splits, so node layout alone would not give that order.
            var tree = new QuadTree<PointDQuadObject>(UnitBox, 1, true);
            var inserted = new[] { new PointD(30, 30), new PointD(0, 0), new PointD(20, 5), new PointD(10, 10) }
                .Select(p => new PointDQuadObject(p, UnitBox)).ToList();
            inserted.ForEach(tree.Insert);

            Assert.Equal(inserted, tree.Query(new RectangleD(-1, -1, 40, 40)));
        }

        /// <summary>
        /// MoveTo updates Bounds before raising BoundsChanged, so the tree's handler already sees
        /// the new position.
        /// </summary>
        private class MovingBox : IQuadObject
        {
            public MovingBox(RectangleD bounds)
            {
                Bounds = bounds;
            }

            public RectangleD Bounds { get; private set; }

            public event EventHandler BoundsChanged;

            public void MoveTo(RectangleD bounds)
            {
                Bounds = bounds;
                BoundsChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
