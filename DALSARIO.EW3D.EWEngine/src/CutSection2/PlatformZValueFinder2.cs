using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    /// <summary>
    /// This version are using quad tree to instead of the brute force algorithm.
    /// </summary>
    public class PlatformZValueFinder2 : IMultiZValueFinder
    {
        /// <summary>
        /// Keeps each platform polygon together with its index, so a tree hit supplies both the
        /// exact shape test and the index.
        /// </summary>
        class PlatformObj : IQuadObject
        {
            public IPlatform Platform { get; }
            public PolygonD Shape { get; }
            public int Index { get; }

            public PlatformObj(PolygonD shape, IPlatform platform, int index)
            {
                Platform = platform;
                Shape = shape;
                // Bounds are fixed here and BoundsChanged is never raised, so the shape must not
                // change after insertion.
                Bounds = shape.RectBound();
                Index = index;
            }

            #region IQuadObject Implementation

            /// <summary>
            /// Bounds of the item
            /// </summary>
            /// <remarks>
            /// In certain cases we may not implement IBoundedObject properly as in
            /// QuadTree queries, we need to check both an object's bound and item for
            /// intesection instead of just the bound.
            /// This is useful for line segments which do not have a width and thus are
            /// always empty as a bound. We still need to store them in the QuadTree
            /// though and can query them by relying on Pair.Item instead.
            /// </remarks>
            public RectangleD Bounds { get; }

            /// <summary>
            /// Event handler for the bounds changed event
            /// </summary>
            public event EventHandler BoundsChanged { add { } remove { } }
            #endregion
        }

        readonly QuadTree<PlatformObj> _tree;

        
        public PlatformZValueFinder2(IList<PolygonD> platforms, Func<int, IPlatform> platformFromIndex)
        {
            _tree = new QuadTree<PlatformObj>(new Tuple<double, double>(1, 1), 10);
            // The loop position becomes the platform index, so platformFromIndex must accept 0 to
            // Count-1 in the same order as platforms.
            for (int i = 0; i < platforms.Count; i++)
            {
                var platform = new PlatformObj(platforms[i], platformFromIndex(i), i);
                _tree.Insert(platform);
            }
        }

        public double FindZ(PointD pt)
        {
            return FindZ(new List<PointD>() { pt }).Single();
        }

        public List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }

        public List<double> FindZ(List<PointD> pointList)
        {
            int triangleIndex;

            return pointList.Select(pt => FindZ(pt, out triangleIndex)).ToList();
        }

        /// <summary>
        /// May contains multiple platform for the same point found
        /// </summary>
        public List<double> FindZMultiple(PointD pt)
        {
            List<int> platformIndex;
            return FindZMultiple(pt, out platformIndex);
        }

        /// <summary>
        /// May contains multiple platform for the same point found
        /// </summary>
        public List<double> FindZMultiple(PointD pt, out List<int> platformIndexs)
        {
            var hitTriangles = new List<double>();
            platformIndexs = new List<int>();

            // The 0.2 by 0.2 box only narrows the candidates by their bounds; Contains is the real
            // test. Every containing platform is returned, with results parallel to
            // platformIndexs.
            foreach (var item in _tree.Query(new RectangleD(pt.X - 0.1, pt.Y - 0.1, 0.2, 0.2)))
            {
                if (item.Shape.Contains(pt))
                {
                    hitTriangles.Add(item.Platform.GetZ(pt));
                    platformIndexs.Add(item.Index);
                }
            }

            return hitTriangles;
        }

        /// <summary>
        /// Returns the first containing platform in query order. Where polygons overlap, which one
        /// wins depends on the tree. triangleIndex receives the platform index.
        /// </summary>
        public double FindZ(PointD pt, out int triangleIndex)
        {
            foreach (var item in _tree.Query(new RectangleD(pt.X - 0.1, pt.Y - 0.1, 0.2, 0.2)))
            {
                if (item.Shape.Contains(pt))
                { 
                    triangleIndex = item.Index;
                    return item.Platform.GetZ(pt);
                }
            }

            // NaN and -1 mean no platform contains the point.
            triangleIndex = -1;
            return double.NaN;
        }
    }
}
