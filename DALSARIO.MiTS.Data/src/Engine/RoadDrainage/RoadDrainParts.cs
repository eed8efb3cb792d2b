/*
 * Turns one chain of drain parts into 3D drain polylines. Parts are taken in chain order, each
 * oriented by its Reverse flag. Consecutive parts that have geometry and a drain dimension of the
 * same runtime type are joined, with the junction curve inserted between them. A part without
 * geometry, or a change of type, starts a new line. Tips at free road ends are trimmed by 0.5 and
 * near-duplicate points are dropped. When the chain starts and ends at the same node, the last run
 * is joined onto the first.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using DALSARIO.Road.Engine;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public class RoadDrainParts
    {
        #region Constructors

        public RoadDrainParts(List<RoadDrainPart> parts)
        {
            Parts = parts;
        }

        #endregion

        #region Public Properties

        public List<RoadDrainPart> Parts { get; }

        #endregion

        #region Public Methods

        public IEnumerable<DrainLine3D> GetDrainLines()
        {
            var currentList = new List<Point3D>();

            IDrainDimension currentType = null;

            // first keeps a reference to the first run, so that a loop's closing run can be put in
            // front of it at the end.
            var first = currentList;

            var isLeft = false;

            foreach (var part in Parts)
            {
                var drainType = part.DrainType;

                if (part.Geometry == null || (currentType != null && !currentType.GetType().Equals(drainType.GetType())))
                {
                    // In a loop the first run is held back rather than emitted here, because the
                    // closing run is joined onto it below.
                    if (currentList.Any() && !(currentList == first && IsLoop()))
                        yield return new DrainLine3D
                        {
                            Points = GetDistinctPoints(currentList).ToList(),
                            LeftOfRoad = isLeft,
                            DrainType = currentType
                        };

                    currentList = new List<Point3D>();
                }

                if (part.Geometry != null)
                {
                    if (currentList.Any())
                    {
                        // When a part continues an existing run, its entry end is taken as a
                        // junction point. The junction's curve is added, oriented from the run's
                        // last point.
                        var jp = (JunctionPoint)(part.Reverse ? part.To : part.From);
                        currentList.AddRange(GetJunctionPoints(jp, currentList.Last().ToPointD()));
                    }
                    else
                    {
                        // The line's side comes from the first part of each run. A forward
                        // left-side part gives false and a reversed one gives true.
                        isLeft = !part.Reverse ^ part.LeftOfRoad;
                    }

                    var pts = GetPoints(part);

                    currentList.AddRange(pts);
                    currentType = drainType;
                }
            }


            // s is where the chain is entered and e is where it is left. Equal nodes with geometry
            // on both end parts make a loop, the same test IsLoop applies.
            var s = Parts.First().Reverse ? Parts.First().To : Parts.First().From;
            var e = Parts.Last().Reverse ? Parts.Last().From : Parts.Last().To;

            if (s == e && Parts.First().Geometry != null && Parts.Last().Geometry != null)
            {
                var p = Parts.First();
                var jp = (JunctionPoint)(p.Reverse ? p.To : p.From);
                currentList.AddRange(GetJunctionPoints(jp, currentList.Last().ToPointD()));

                // If there were several runs, the last one is placed before the first so the line
                // passes through the closing junction. If there was only one run, the line is
                // marked closed.
                if (first != currentList)
                    first.InsertRange(0, currentList.ToArray());

                yield return new DrainLine3D
                {
                    Points = GetDistinctPoints(first).ToList(),
                    IsClosed = first == currentList,
                    LeftOfRoad = isLeft,
                    DrainType = currentType
                };
            }
            else if (currentList.Any())
            {
                yield return new DrainLine3D
                {
                    Points = GetDistinctPoints(currentList).ToList(),
                    LeftOfRoad = isLeft,
                    DrainType = currentType
                };
            }
        }

        #endregion

        #region Private Methods

        private bool IsLoop()
        {
            var s = Parts.First().Reverse ? Parts.First().To : Parts.First().From;
            var e = Parts.Last().Reverse ? Parts.Last().From : Parts.Last().To;
            return s == e && Parts.First().Geometry != null && Parts.Last().Geometry != null;
        }

        /// <summary>
        /// Keeps the first point and each later point that differs from the last kept point, with
        /// the comparison tolerance set to 0.1. The input is enumerated more than once.
        /// </summary>
        private IEnumerable<Point3D> GetDistinctPoints(IEnumerable<Point3D> input)
        {
            if (!input.Any()) yield break;
            var last = input.First();
            yield return last;
            foreach (var pt in input.Skip(1))
                if (Epsilon.WithValue(0.1, () => pt != last))
                {
                    last = pt;
                    yield return pt;
                }
        }


        /// <summary>
        /// Reverses the curve points when the last point is nearer to from than the first point is,
        /// so the curve continues from the current line end.
        /// </summary>
        private IEnumerable<Point3D> GetJunctionPoints(JunctionPoint jp, PointD from)
        {
            var points = new JunctionGeometry(jp.Geometry.Inner, jp.RightSide, 1, 1000).GetCurvePoints();

            if (points.Any())
            {
                if (points.Last().ToPointD().Distance(from) < points.First().ToPointD().Distance(from))
                    return points.Reverse();
            }

            return points;
        }

        /// <summary>
        /// Returns the points in walk direction. A tip at a free road end is cut back by 0.5. For
        /// the exit end the list is reversed before and after trimming, so the trim acts on that
        /// end.
        /// </summary>
        private IList<Point3D> GetPoints(RoadDrainPart part)
        {
            var points = part.Geometry.Points.ToList();

            if (part.Reverse)
                points.Reverse();

            if ((part.Reverse ? part.To : part.From) is RoadEndPoint)
                points = TrimPoints(points, 0.5).ToList();

            if ((part.Reverse ? part.From : part.To) is RoadEndPoint)
            {
                points.Reverse();
                points = TrimPoints(points, 0.5).ToList();
                points.Reverse();
            }

            return points;
        }

        /// <summary>
        /// Removes the part of the polyline inside a circle of radius eps around its first point.
        /// The first segment found crossing the circle is cut at the crossing, and the 3D point
        /// there is interpolated at the same proportion. Returns an empty list when no segment
        /// crosses the circle, for example when every point lies within eps of the first.
        /// </summary>
        private IList<Point3D> TrimPoints(IList<Point3D> points, double eps)
        {
            if (points.Any())
            {
                var circle = new Circle(points[0].ToPointD(), eps);
                for (var i = 1; i < points.Count; i++)
                {
                    var line = new LineD(points[i - 1].ToPointD(), points[i].ToPointD());
                    var intersection = Epsilon.WithValue(0.001, () => circle.LineSegmentIntersection(line));
                    if (intersection.Any())
                    {
                        var pt = intersection.First();
                        var prop = line.MapPointToLinePos(pt);

                        return new Line3D(points[i - 1], points[i]).Interpolate(prop)
                            .Yield()
                            .Concat(points.Skip(i)).ToList();
                    }
                }
            }

            return new List<Point3D>();
        }

        #endregion
    }
}
