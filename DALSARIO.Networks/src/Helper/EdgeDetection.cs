/*
 * Finds edges under a point or inside a region, using an EntityDetection index built over an
 * observable edge list. Each edge is wrapped in an EdgeQuadObject. The wrapper's bounds are the
 * bounding rectangle of the edge's points, and it raises BoundsChanged whenever the edge reports a
 * Points change. Point queries first take the candidates near the location, then keep the one
 * whose polyline lies closest. Region queries hand a bounding rectangle to the index and filter
 * the results segment by segment.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.InputModes.EntityDetection;
using DALSARIO.Networks.Data;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.Networks.Helper
{
    public class EdgeDetection<T> where T : class, IEdge
    {
        private readonly EntityDetection<T, EdgeQuadObject> _detection;

        public EdgeDetection(IObservableList<T> entities)
        {
            _detection = new EntityDetection<T, EdgeQuadObject>(entities, e => new EdgeQuadObject(e));
        }

        public T EntityAt(PointD location, double tolerance)
        {
            var entites = _detection.EntitiesNear(location, tolerance).ToArray();

            if (entites.Length == 0) return null;

            // The near query only narrows candidates by bounds. MinBy measures each candidate to
            // its closest point on its polyline and returns that distance in dist, so the
            // tolerance check below works on true geometry.
            var res = entites.MinBy(d =>
            {
                var point = d.Points.ToList().MapPointToLineSegment(location);

                return point.Distance(location);
            }, out double dist);

            if (dist > tolerance) return null;
            return res;
        }

        public IEnumerable<T> GetEntities(RectangleD region, bool partial)
        {
            // When partial is set, an edge matches if any segment is contained in the rectangle or
            // intersects it. Otherwise at least one segment must be contained.
            var comparer = partial ? new Func<T, bool>(d => GetLine(d).Any(region.Contains) || GetLine(d).Any(region.IsIntersect)) : d => GetLine(d).Any(region.Contains);

            return _detection.GetEntities(region, comparer);
        }

        public IEnumerable<T> GetEntities(PolygonD region, bool partial)
        {
            var comparer = partial ? new Func<T, bool>(d => GetLine(d).Any(region.Contains) || GetLine(d).Any(region.Intersect)) : d => GetLine(d).Any(region.Contains);

            // The index is queried with the polygon's bounding rectangle. The comparer then tests
            // the segments against the polygon itself.
            return _detection.GetEntities(region.RectBound(), comparer);
        }

        private static IEnumerable<LineD> GetLine(T d)
        {
            // Each pair of consecutive points becomes one segment.
            return d.Points.Pairwise((p1, p2) => new LineD(p1, p2));
        }

        private class EdgeQuadObject : IEntityQuadObject<T>
        {
            public T Entity { get; }

            public RectangleD Bounds
            {
                get
                {
                    var p = new PolygonD(Entity.Points.ToList()).RectBound();

                    // When all points coincide the rectangle has no size, so Inflate(0.1, 0.1)
                    // gives it some extent.
                    if (p.Width == 0 && p.Height == 0)
                        p.Inflate(0.1, 0.1);

                    return p;

                }

            }

            public EdgeQuadObject(T entity)
            {
                Entity = entity;

                // PropertyChangedEventManager subscribes weakly, so the edge's event does not keep
                // this wrapper alive. Only a Points change is forwarded.
                PropertyChangedEventManager.AddHandler(entity, OnEntityChanged, "Points");
            }

            private void OnEntityChanged(object sender, PropertyChangedEventArgs e)
            {
                BoundsChanged?.Invoke(this, EventArgs.Empty);
            }

            public event EventHandler BoundsChanged;

            /// <summary>
            /// Two wrappers are equal exactly when they wrap the same edge instance (reference
            /// comparison under the class constraint), which matches GetHashCode.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is EdgeQuadObject e ? e.Entity == Entity : false;
            }

            public override int GetHashCode()
            {
                return Entity.GetHashCode();
            }
        }
    }
}
