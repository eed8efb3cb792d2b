using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Road.Engine
{
    /// <summary>
    /// Proposes T-junctions where an end of one road lies close to another road.
    /// </summary>
    public class PotentialJunctionDetection
    {
        private readonly ProjectEngine _project;

        public PotentialJunctionDetection(ProjectEngine project)
        {
            _project = project;
        }

        // Existing data
        public IEnumerable<JunctionT> GetExistingJunctions()
        {
            return _project.Project.Junctions;
        }

        /// <summary>
        /// Distinct guards against a junction that lists the current road as both major and minor.
        /// </summary>
        public IEnumerable<JunctionT> GetCurrentJunctions()
        {
            var currentRoad = _project.CurrentRoad.Road;
            return _project.Project.Junctions.Where(j => j.MinorRoad == currentRoad || j.MajorRoad == currentRoad).Distinct();
        }

        /// <summary>
        /// Finds all potential T junctions between the current road and others.
        /// </summary>
        /// <returns></returns>
        public ISet<JunctionT> FindPotentialJunctions()
        {
            HashSet<JunctionT> FoundVirtualJunctions = new HashSet<JunctionT>();
            var currentRoad = _project.CurrentRoad;

            var otherRoads = _project.RoadStrings.Where(rs => rs != currentRoad);

            foreach (var otherRoad in otherRoads)
            {
                FoundVirtualJunctions.AddRange(FindPotentialJunctions(currentRoad, otherRoad).ToList());
                FoundVirtualJunctions.AddRange(FindPotentialJunctions(otherRoad, currentRoad).ToList());
            }

            return FoundVirtualJunctions;
        }

        /// <summary>
        /// Lists all potential T junctions the ends of the minor road could have with the major road
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <returns></returns>
        public ISet<JunctionT> FindPotentialJunctions(RoadStringEngine major, RoadStringEngine minor)
        {
            HashSet<JunctionT> poitentialJuntions = new HashSet<JunctionT>();

            // Open alignments with at least two points have two free ends; closed ones have none.
            if (minor.HorizontalAlignment.Points.Count < 2 || minor.HorizontalAlignment.IsClosed)
                return poitentialJuntions;

            JunctionT pj;
            var h = FindPotential(minor.HorizontalAlignment.Points.First().Position, major, minor, true);
            if (h != null) poitentialJuntions.Add(h);
            pj = FindPotential(minor.HorizontalAlignment.Points.Last().Position, major, minor, false);
            if (pj != null) poitentialJuntions.Add(pj);

            return poitentialJuntions;
        }
        // All potential T junction *from* the current road. Junctions from other roads that intersect with this one is
        // handled when the other roads are edited
        public JunctionT FindPotential(PointD location, RoadStringEngine major, RoadStringEngine minor, bool atStartOfMinor)
        {
            var inDetails = major.Geometries.MarkedStringLine();
            var list = minor.Geometries.MarkedStringLine().Get2DPoints(1).ToList();
            if (list.Count < 2) return null;
            // The end point and its neighbour give the direction in which the minor road
            // approaches.
            var secondPoint = atStartOfMinor ? list[1] : list[list.Count - 2];
            var refPoint = atStartOfMinor ? list[0] : list[list.Count - 1];            
            var minorLine = new LineD(refPoint, secondPoint);
            Tuple<GeometryItem, GeometryItem> segmentFound = null;
            PointD? nearest = null;
            bool nearestOnLeft = false;
            PointD intersection = default;

            foreach (var segment in inDetails.Pairwise())
            {
                var line = new LineD(segment.Item1.Point.ToPointD(), segment.Item2.Point.ToPointD());

                // Check the direction of the road. If it's not parallel to the minor then we can proceed 
                bool notParallel = Math.Abs(PointD.Dot(line.UnitVector(), minorLine.UnitVector())) < 0.95;
                if(!notParallel)
                    continue;

                // The minor line is taken as infinite, so an end that stops short of the major
                // road still gets an intersection.
                bool intersects = Epsilon.WithValue(0.01, () => line.Intersection(IntersectionType.Anywhere, minorLine, out intersection));
                if (!intersects)
                    continue;

                // If the intersection is nearer to the start of the road than previous points then that's the nearest
                if (nearest == null || nearest.Value.Distance(refPoint) > intersection.Distance(refPoint))
                {
                    // If the minor approaches the intersection on the left side of the road then the target point should be on the 
                    // Left side, right side if the minor approaches from the right
                    var angle = Epsilon.WithValue(0.01, () => LineD.Angle(line, new LineD(line.StartPoint, line.StartPoint + new LineD(refPoint, secondPoint).UnitVector())));
                    bool angleOnLeft = angle > 0;
                    bool isPtOnLeft = line.IsPtOnLeftSide(secondPoint);
                    // Keeps a crossing only when the approach angle and the side of the second
                    // point agree, so bottomX and topX are ordered for the solver.
                    if (isPtOnLeft == angleOnLeft)
                    {
                        nearestOnLeft = angleOnLeft;
                        nearest = intersection;
                        segmentFound = segment;
                    }
                }
            }

            if (nearest == null)
                return null;

            BisectionSolver solver = new BisectionSolver();
            // Signed distance from the crossing to the centreline point at chainage ch; it changes
            // sign where the major passes the minor line.
            solver.Function = ch =>
            {
                var pt = major.Geometries.GetPointOnMarkedStringLine(ch, 0).ToPointD();
                return nearest.Value.Distance(pt) * Math.Sign(minorLine.PerpDistToLine(pt));
            };

            solver.bottomX = nearestOnLeft ? segmentFound.Item1.Chainage : segmentFound.Item2.Chainage;
            solver.topX = nearestOnLeft ? segmentFound.Item2.Chainage : segmentFound.Item1.Chainage;

            double ch;
            // If the sign does not change across the segment, the nearer end is clamped to and the
            // solver is not run.
            if (solver.Function(solver.bottomX) > 0)
                ch = solver.bottomX;
            else if (solver.Function(solver.topX) < 0)
                ch = solver.topX;
            else
            {
                solver.Tolerance = 1e-4;
                solver.ToleranceOnX = true;
                ch = XMath.Clamp(solver.FindRoot(), 0, major.Length);
            }

            var sideWithIntersection = new LineD(segmentFound.Item1.Point.ToPointD(), segmentFound.Item2.Point.ToPointD()).IsPtOnLeftSide(refPoint) ? major.Road.RoadOffsets.Left : major.Road.RoadOffsets.Right;
            // Measures from the outermost offset on the side facing the minor end, or zero when
            // that side has no offsets.
            var distFromEx = sideWithIntersection.Any() ? major.Geometries.GetPointOnOutsideOf(sideWithIntersection.Last(), ch).ToPointD().Distance(nearest.Value) : 0;

            // The minor end must be no further from the crossing than the road's outer edge, with
            // a floor of 1 unit.
            if (nearest.Value.Distance(refPoint) > Math.Max(1, distFromEx))
                return null;

            var junction = new JunctionT(major.Road, nearestOnLeft, ch, minor.Road, atStartOfMinor);
            // Reuses the mark already stored on the minor road's junction at that end.
            var mark = atStartOfMinor ? minor.Road.JunctionStart : minor.Road.JunctionEnd;
            if (mark != null) junction.Mark = mark.Mark;
            return junction;
        }
    }
}
