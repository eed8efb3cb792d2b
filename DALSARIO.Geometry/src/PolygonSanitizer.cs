/*
 * Cleans up 2D and 3D polygons by dropping repeated neighbouring vertices and vertices where the
 * outline folds back on itself. It can also split a polygon into several polygons at a
 * self-intersection or at a repeated vertex. The generic RemoveDuplicatePoints does the vertex
 * pruning for both point types, using a delegate that reads the point list and one that builds a
 * new polygon. For PolygonD, Sanitize runs RemoveZeroAngles and then the pruning, repeating until
 * a pass removes nothing, and discards pieces whose area is not above Epsilon.Value.
 */
namespace DALSARIO.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DALSARIO.Utilities.Extension;

    public static class PolygonSanitizer
    {
        public static IEnumerable<Polygon3D> Sanitize(this IEnumerable<Polygon3D> poly)
        {
            return poly.SelectMany(x => x.Sanitize());
        }

        /// <summary>
        /// Only vertex pruning is applied to 3D polygons, with no zero-angle or area step, so each
        /// input yields exactly one polygon.
        /// </summary>
        public static IEnumerable<Polygon3D> Sanitize(this Polygon3D poly)
        {
            return RemoveDuplicatePoints(poly);
        }

        public static IEnumerable<Polygon3D> RemoveDuplicatePoints(Polygon3D poly)
        {
            return RemoveDuplicatePoints<Polygon3D, Point3D>(poly, p => p.PtList, l => new Polygon3D(l.ToList()));
        }

        public static IEnumerable<PolygonD> Sanitize(this IEnumerable<PolygonD> poly)
        {
            return poly.SelectMany(x => x.Sanitize());
        }

        public static IEnumerable<PolygonD> GetCounterClockwise(this IEnumerable<PolygonD> poly)
        {
            return poly.Select(p => p.ReturnCounterClockWise());
        }

        public static IEnumerable<PolygonD> Sanitize(this PolygonD poly)
        {
            // A polygon is accepted only when one cleanup pass leaves its vertex count unchanged;
            // otherwise the cleaned result is queued and cleaned again. Passes only remove
            // vertices, so each requeued polygon is smaller and the loop ends.
            Queue<PolygonD> q = new Queue<PolygonD>(new[] { poly });
            List<PolygonD> newPolys = new List<PolygonD>();
            while (q.Any())
            {
                PolygonD pol = q.Dequeue();
                int count = pol.PointList.Count;

                PolygonD clean = pol.RemoveZeroAngles();
                // Pruning yields a single polygon, so computed holds one item or none. A piece
                // with area at or below Epsilon.Value is dropped here and never reaches the
                // output.
                IEnumerable<PolygonD> computed = clean.RemoveDuplicatePoints()
                    .Where(p => p.Area > Epsilon.Value);
                if (computed.CountEquals(1) && computed.Single().PointList.Count == count)
                {
                    newPolys.Add(computed.Single());
                    continue;
                }
                foreach (PolygonD p in computed)
                {
                    q.Enqueue(p);
                }
            }
            return newPolys;
        }

        public static IEnumerable<PolygonD> RemoveDuplicatePoints(this PolygonD poly)
        {
            return RemoveDuplicatePoints<PolygonD, PointD>(poly, p => p.PointList, l => new PolygonD(l.ToList()));
        }

        /// <summary>
        /// Works on a new PolygonD built from the input's point list and removes one vertex per
        /// pass until no fold-back vertex is found.
        /// </summary>
        public static PolygonD RemoveZeroAngles(this PolygonD poly)
        {
            PolygonD p = new PolygonD(poly.PointList);
            while (true)
            {
                List<LineD> lines = p.GetPolyLines();
                List<double> angles = p.PolyAngleR();
                int removeIndexStart = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    // Angle i + 1 is paired with the vertex joining edge i and edge i + 1. A zero
                    // counts only when one edge's far end lies on the other edge within
                    // Epsilon.Value, meaning the outline doubles back.
                    if (angles[(i + 1) % lines.Count] == 0)
                    {
                        LineD cur = lines[i];
                        LineD next = lines[(i + 1) % lines.Count];
                        if (cur.IsPointOnLine(next.EndPoint, Epsilon.Value) || next.IsPointOnLine(cur.StartPoint, Epsilon.Value))
                        {
                            removeIndexStart = i; break;
                        }
                    }
                }
                // Lines and angles are recomputed after every removal because the indices shift.
                // For example, with four edges and i = 3, the vertex at index 0 is removed.
                if (removeIndexStart < 0) break;
                // remove the point at the start of the next line
                p.PointList.RemoveAt((removeIndexStart + 1) % lines.Count);
            }
            return p;
        }

        /// <summary>
        /// Splits at the first reported intersection only, then recurses on both pieces until none
        /// reports an intersection.
        /// </summary>
        public static IEnumerable<PolygonD> SplitOnSelfIntersections(this PolygonD poly, bool includeTouching = false)
        {
            var locations = poly.GetSelfIntersectionLocations(includeTouching);
            var loc = locations.FirstOrDefault();
            if (loc != null)
            {
                // If edge k joins points k and k + 1, take points A B C D E with edge 0 crossing
                // edge 2 at X. Then part1 = [A], part2 = [D, E] and other = [B, C], giving the
                // pieces A X D E and B C X.
                int index1 = poly.GetPolyLines().IndexOf(loc.Item1);
                int index2 = poly.GetPolyLines().LastIndexOf(loc.Item2);
                var part1 = poly.PointList.Take(index1 + 1);
                var part2 = poly.PointList.Skip(index2 + 1);
                var other = poly.Skip(index1 + 1).Take(index2 - index1);
                var f1 = part2.Any() ? part2.First() : part1.First();
                // The intersection point is inserted only where it is not already the neighbouring
                // vertex. doLastOnly skips part2's first point when it repeats part1's last.
                bool doFirst = part1.Last() != loc.Item3 && f1 != loc.Item3;
                bool doLastOnly = part2.Any() && part1.Any() && part2.First() == part1.Last();
                bool doOther = other.Last() != loc.Item3 && other.First() != loc.Item3;

                var firstList = part1.ToList();
                if (doFirst) firstList.Add(loc.Item3);
                firstList.AddRange(part2.Skip(doLastOnly ? 1 : 0));
                // Drops a closing point that repeats the start.
                if (firstList.First() == firstList.Last()) firstList.RemoveAt(0);
                foreach (var p in new PolygonD(firstList).SplitOnSelfIntersections(includeTouching))
                    yield return p;

                var secondList = other.ToList();
                if (doOther) secondList.Add(loc.Item3);
                if (secondList.First() == secondList.Last()) secondList.RemoveAt(0);
                foreach (var p in new PolygonD(secondList).SplitOnSelfIntersections(includeTouching))
                    yield return p;
            }
            else
            {
                yield return poly;
            }
        }

        /// <summary>
        /// Splits at the first pair of equal points into an outer loop (points before i plus points
        /// from j on) and an inner loop (points i to j - 1), then recurses on each.
        /// </summary>
        public static IEnumerable<Polygon3D> SplitOnDuplicatedPoints3D(this Polygon3D poly)
        {
            // Pieces with fewer than three points produce nothing, so degenerate fragments
            // disappear from the output.
            if (poly.PtList.Count < 3) yield break;
            for (int i = 0; i < poly.PtList.Count; i++)
            {
                for (int j = i + 1; j < poly.PtList.Count; j++)
                {
                    // Points are compared after conversion to PointD rather than as Point3D
                    // values.
                    if ((PointD)poly.PtList[i] == (PointD)poly.PtList[j])
                    {
                        // With P0 to P5 and P1 equal to P4, the outer loop is P0 P4 P5 and the
                        // inner loop is P1 P2 P3.
                        var part1 = poly.PtList.Take(i);
                        var part2 = poly.PtList.Skip(j);
                        var other = poly.Skip(i).Take(j - i);
                        foreach (var p in new Polygon3D(part1.Concat(part2).ToList()).SplitOnDuplicatedPoints3D())
                        {
                            yield return p;
                        }
                        foreach (var p in new Polygon3D(other.ToList()).SplitOnDuplicatedPoints3D())
                        {
                            yield return p;
                        }
                        yield break;
                    }
                }
            }
            yield return poly;
        }

        public static IEnumerable<PolygonD> SplitOnDuplicatePoints(this PolygonD poly)
        {
            if (poly.PointList.Count < 3) yield break;
            for (int i = 0; i < poly.PointList.Count; i++)
            {
                for (int j = i + 1; j < poly.PointList.Count; j++)
                {
                    if (poly.PointList[i] == poly.PointList[j])
                    {
                        var part1 = poly.PointList.Take(i);
                        var part2 = poly.PointList.Skip(j);
                        var other = poly.Skip(i).Take(j - i);
                        foreach (var p in new PolygonD(part1.Concat(part2).ToList()).SplitOnDuplicatePoints())
                        {
                            yield return p;
                        }
                        foreach (var p in new PolygonD(other.ToList()).SplitOnDuplicatePoints())
                        {
                            yield return p;
                        }
                        yield break;
                    }
                }
            }
            yield return poly;
        }

        public static bool ContainsDuplicatedPoint(this PolygonD poly)
        {
            return ContainsDuplicatedPointPrivate(poly);
        }

        private static bool ContainsDuplicatedPointPrivate(PolygonD poly)
        {
            // Relies on PointD equality and hashing. Returns true at the first repeat, whether or
            // not the equal points are adjacent.
            var set = new HashSet<PointD>();
            foreach (var pt in poly)
            {
                if (!set.Contains(pt)) set.Add(pt);
                else return true;
            }
            return false;
        }

        /// <summary>
        /// The points are copied into a new list before pruning, and exactly one polygon is
        /// yielded. The iterator is lazy, so the work runs each time the result is enumerated.
        /// </summary>
        public static IEnumerable<T> RemoveDuplicatePoints<T, P>(T poly, Func<T, IList<P>> pointGetter, Func<IList<P>, T> constructor)
        {
            List<P> l = pointGetter(poly).ToList();
            for (int i = 0; i < l.Count; i++)
            {
                // The index wraps, so the last point is compared with the first. When two
                // neighbours are equal, the earlier one is removed and the later one is kept.
                if (l[i].Equals(l[(i + 1) % l.Count])) l.RemoveAt(i);
            }
            yield return constructor(l);
        }
    }
}
