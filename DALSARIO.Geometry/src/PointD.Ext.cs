/*
 * Extension methods treat a list of PointD as a polyline whose segments join each vertex to the
 * next, and they express positions along it as chainage, the summed length of the segments from
 * the first vertex. The intersection methods walk the segments with a running cumulative length
 * and turn the fractional parameters from LineD into absolute distances along each line. Lookups
 * by chainage and point projections go the other way, and several of them call GetLength(n) to get
 * the chainage of vertex n. The Many variants append to lists the caller supplies without clearing
 * them, while the single-result variants write through ref parameters. With fewer than two points,
 * the loops over segments do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry
{
    public static class PointDExtension
    {

        public static void Translate(this List<PointD> ptList, double x, double y)
        { 
            Translate(ptList, new PointD(x,y));
        }
        /// <summary>
        /// Works in place. Because PointD is a struct, each element is read, offset and written
        /// back through the indexer; a foreach over the list could not change the stored values.
        /// </summary>
        public static void Translate(this List<PointD> ptList, PointD vector)
        {
            for (int i = 0; i < ptList.Count; i++)
                ptList[i] += vector;

        }


        /// <summary>
        /// Returns the first crossing of lnM with the polyline, scanning segments from the start. A
        /// hit counts only when pos2, the parameter on lnM, lies in [0, 1]. pos1 is then turned
        /// from a fraction of the current segment into chainage along the whole polyline, and pos2
        /// into distance along lnM. When nothing matches, ipt keeps the caller's value and pos1 and
        /// pos2 hold whatever the last Intersection call wrote. With fewer than two points nothing
        /// is touched.
        /// </summary>
        public static void IntersectsOnMe(this IList<PointD> gmoCW, LineD lnM, ref PointD ipt, ref double pos1, ref double pos2)
        {
            LineD ln1;
            PointD ptT;
            double dCumLength = 0.0;
            for (int i = 0; i < gmoCW.Count - 1; i++)
            {
                ln1 = new LineD(
                    gmoCW[i],
                    gmoCW[i + 1]);
                if (ln1.Intersection(IntersectionType.OnFirstLine, lnM, out ptT, out pos1, out pos2))
                {
                    if (pos2 >= 0.0 && pos2 <= 1.0)
                    {
                        pos1 = dCumLength + pos1 * ln1.Length;
                        pos2 = pos2 * lnM.Length;
                        ipt = ptT;
                        break;
                    }
                }
                // Added after the test, so dCumLength is the chainage where the next segment
                // starts. With segments of 5 and 3 and a hit at fraction 0.5 of the second, pos1 =
                // 5 + 0.5 * 3 = 6.5.
                dCumLength += ln1.Length;
            }
        }

        /// <summary>
        /// Turns the point list into chained segments (points[0]-points[1], points[1]-points[2],
        /// ...) and delegates, so pos2 becomes a distance along that second polyline. Fewer than
        /// two points leaves the output lists untouched.
        /// </summary>
        public static void IntersectsMany(this IList<PointD> gmoCW, IList<PointD> points, IList<PointD> ipt, IList<double> pos1, IList<double> pos2)
        {
            if (points.Count < 2)
                return;
            var lines = new List<LineD>();
            PointD origin = points[0];
            for (int i = 1; i < points.Count; i++)
            {
                PointD point = points[i];
                lines.Add(new LineD(origin, point));
                origin = point;
            }
            IntersectsMany(gmoCW, lines, ipt, pos1, pos2);

        }
        /// <summary>
        /// Tests every polyline segment against every line and appends one entry per reported
        /// intersection to ipt, pos1 and pos2, keeping the three lists in step. Hits come out
        /// ordered by polyline segment, then by line index.
        /// </summary>
        public static void IntersectsMany(this IList<PointD> gmoCW, IList<LineD> lines, IList<PointD> ipt, IList<double> pos1, IList<double> pos2)
        {
            LineD ln1;
            PointD ptT;
            double u1n, u2n;
            double dCumLength = 0.0;
            for (int i = 0; i < gmoCW.Count - 1; i++)
            {
                ln1 = new LineD(
                    gmoCW[i],
                    gmoCW[i + 1]);

                // Reset for each outer segment. pos2 is measured as if the lines were laid end to
                // end, adding the lengths of the lines before j whether or not they actually
                // connect.
                double lineCumLength = 0.0;
                for (int j = 0; j < lines.Count; j++)
                {
                    LineD ln2 = lines[j];

                    if (ln1.Intersect(ln2, out ptT, out u1n, out u2n))
                    {
                        pos1.Add(dCumLength + u1n * ln1.Length);
                        pos2.Add(lineCumLength + u2n * ln2.Length);
                        ipt.Add(ptT);
                    }

                    lineCumLength += ln2.Length;
                }
                dCumLength += ln1.Length;
            }
        }


        public static void IntersectsAnyMany(this IList<PointD> gmoCW, LineD lnM, IList<PointD> ipt, IList<double> pos1, IList<double> pos2)
        {
            // Uses Epsilon.Value as the tolerance.
            IntersectsAnyMany(gmoCW, lnM, ipt, pos1, pos2, Epsilon.Value);
        }
        /// <summary>
        /// Unlike IntersectsAny, this keeps every hit. It accepts u1n up to tol outside [0, 1], so
        /// a crossing at a shared vertex can be appended by both segments that meet there. u2n is
        /// not range-checked, and pos2 is u2n scaled by lnM.Length with no cumulative offset.
        /// </summary>
        public static void IntersectsAnyMany(this IList<PointD> gmoCW, LineD lnM, IList<PointD> ipt, IList<double> pos1, IList<double> pos2, double tol)
        {
            LineD ln1;
            PointD ptT;
            double u1n, u2n;
            double dCumLength = 0.0;
            for (int i = 0; i < gmoCW.Count - 1; i++)
            {
                ln1 = new LineD(
                    gmoCW[i],
                    gmoCW[i + 1]);
                if (ln1.Intersection(IntersectionType.Anywhere, lnM, tol, out ptT, out u1n, out u2n))
                {
                    if (u1n >= (0.0 - tol) && u1n <= (1.0 + tol))
                    {
                        pos1.Add(dCumLength + u1n * ln1.Length);
                        pos2.Add(u2n * lnM.Length);
                        ipt.Add(ptT);
                    }
                }
                dCumLength += ln1.Length;
            }
        }


        /// <summary>
        /// Like IntersectsOnMe, but it calls Intersection with Anywhere and requires pos1, the
        /// parameter on the polyline segment, to be in [0, 1] instead of the one on lnM. The first
        /// qualifying segment ends the scan, and unmatched or short input leaves the ref values as
        /// IntersectsOnMe does.
        /// </summary>
        public static void IntersectsAny(this IList<PointD> gmoCW, LineD lnM, ref PointD ipt, ref double pos1, ref double pos2)
        {
            LineD ln1;
            PointD ptT;
            double dCumLength = 0.0;
            for (int i = 0; i < gmoCW.Count - 1; i++)
            {
                ln1 = new LineD(
                    gmoCW[i],
                    gmoCW[i + 1]);
                if (ln1.Intersection(IntersectionType.Anywhere, lnM, out ptT, out pos1, out pos2))
                {
                    if (pos1 >= 0.0 && pos1 <= 1.0)
                    {
                        pos1 = dCumLength + pos1 * ln1.Length;
                        pos2 = pos2 * lnM.Length;
                        ipt = ptT;
                        break;
                    }
                }
                dCumLength += ln1.Length;
            }
        }


        /// <summary>
        /// Finds the first segment whose end chainage exceeds the requested one and interpolates
        /// from that segment's start by the distance chainage - cum + ln.Length. For
        /// (0,0),(3,4),(6,8), with lengths 5 and 5, chainage 7 stops at the second segment (cum 10)
        /// with offset 2. A chainage at or past the total length falls through to the last segment:
        /// 10 gives offset 5, its end point, and 12 gives offset 7 on a segment of length 5.
        /// </summary>
        public static PointD GetPointAt(this IList<PointD> poly, double chainage)
        {
            double cum = 0.0;
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD ln = new LineD(poly[i], poly[i + 1]);
                cum += ln.Length;
                if (cum > chainage)
                {
                    return ln.Interpolate_Abs(chainage - cum + ln.Length);
                }
            }
            if (chainage < 0.0)
            {
                LineD ln = new LineD(poly[0], poly[1]);
                return ln.Interpolate_Abs(chainage);
            }
            var lnLast = new LineD(poly[poly.Count - 2], poly[poly.Count - 1]);
            return lnLast.Interpolate_Abs(chainage - cum + lnLast.Length);


        }

        /// <summary>
        /// Uses the same segment search as GetPointAt and returns the segment's PerpendicularLine
        /// at the local offset, passing the fixed 1000.0 argument. There is no end-segment
        /// fallback, so a chainage equal to or beyond the total length returns LineD.Empty.
        /// </summary>
        public static LineD GetPerpLineAt(this IList<PointD> poly, double chainage)
        {
            double cum = 0.0;
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD ln = new LineD(poly[i], poly[i + 1]);
                cum += ln.Length;
                if (cum > chainage)
                {
                    return ln.PerpendicularLine(chainage - cum + ln.Length, 1000.0);
                }
            }
            return LineD.Empty;
        }

        public static double GetLength(this IList<PointD> poly)
        {
            return GetLength(poly, poly.Count);
        }
        /// <summary>
        /// Sums the first noSegments segment lengths, which is also the chainage of vertex
        /// noSegments. Counts at or above poly.Count are clamped to Count - 1, so for three points
        /// both 3 and 2 give the full length. A count of 0 or below gives 0, and so does an empty
        /// list.
        /// </summary>
        public static double GetLength(this IList<PointD> poly, int noSegments)
        {
            if(noSegments >= poly.Count)
                noSegments = poly.Count - 1;
            double cum = 0;
            for (int i = 0; i < noSegments; i++)
            {
                LineD ln = new LineD(poly[i], poly[i + 1]);
                cum += ln.Length;
            }
            return cum;
        }
        public static bool IsPointOnLine(this IList<PointD> poly, PointD pt, out int segmentIdx)
        {
            // Passes double.Epsilon, the smallest positive double, as the tolerance.
            return IsPointOnLine(poly, pt, double.Epsilon, out segmentIdx);
        }
        /// <summary>
        /// Scans from the first segment and reports the first one that contains pt within
        /// tolerance. segmentIdx is -1 when no segment matches or the list has fewer than two
        /// points.
        /// </summary>
        public static bool IsPointOnLine(this IList<PointD> poly, PointD pt, double tolerance, out int segmentIdx)
        {
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD ln = new LineD(poly[i], poly[i + 1]);
                if (ln.IsPointOnLine(pt, tolerance))
                {
                    segmentIdx = i;
                    return true;
                }
            }
            segmentIdx = -1;
            return false;
        }

        /// <summary>
        /// Returns false as soon as one segment fails IsPtOnLeftSideEx, and true only when every
        /// segment passes. It also returns true for lists with fewer than two points.
        /// </summary>
        [Obsolete("Can return unexpected results")]
        public static bool IsPointOnLeftSide(this IList<PointD> poly, PointD pt)
        {
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD ln = new LineD(poly[i], poly[i + 1]);
                if (!ln.IsPtOnLeftSideEx(pt))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Projects the point onto each segment whose foot falls within it, then picks the smallest
        /// perpendicular distance. If no foot falls within any segment, it returns the chainage of
        /// the nearest vertex when that vertex is an interior one, and otherwise uses the first or
        /// last segment, whichever end point is nearer. The result is a chainage along the polyline. In
        /// the end-segment fallback it can be below zero or past the total length.
        /// </summary>
        public static double MapPointToLinePos(this IList<PointD> poly, PointD point)
        {
            // Both dictionaries are keyed by segment index and filled together: one holds the
            // segment, the other its perpendicular distance. That distance is compared through
            // Math.Abs later.
            var possibleIdxAndPts = new Dictionary<int, LineD>();
            var possibleIdxDistAndPts = new Dictionary<int, double>();
            int lineSegIdx;
            LineD lineSeg;
            double chainage;
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD line = new LineD(poly[i], poly[i + 1]);
                var mapPt = line.MapPointToLine(point);
                // Only segments whose projected foot lies within the segment become candidates; a
                // NaN distance also excludes the segment.
                if (line.IsPtWithinLine_Abs(mapPt))
                {
                    var dist = line.PendDistToLine(point);
                    if (!double.IsNaN(dist))
                    {
                        possibleIdxAndPts.Add(i, line);
                        possibleIdxDistAndPts.Add(i, dist);
                    }
                }
            }
            if (possibleIdxDistAndPts.Count == 0)
            {
                // Runs when no foot falls inside any segment, for example for a point outside a
                // convex corner. The nearest vertex is found with ties going to the lower index,
                // and for an interior vertex its chainage is returned directly.
                int nearIdx = 0;
                for (int k = 1; k < poly.Count; k++)
                    if (point.Distance(poly[k]) < point.Distance(poly[nearIdx]))
                        nearIdx = k;
                if (nearIdx > 0 && nearIdx < poly.Count - 1)
                    return poly.GetLength(nearIdx);
                // The nearer end segment becomes the only candidate, so the projection below runs
                // on it even though the foot lies outside it.
                if (point.Distance(poly[0]) < point.Distance(poly.Last()))
                {
                    var line = new LineD(poly[0], poly[1]);
                    var dist = line.PendDistToLine(point);
                    possibleIdxAndPts.Add(0, line);
                    possibleIdxDistAndPts.Add(0, dist);
                }
                else
                {
                    var line = new LineD(poly[poly.Count - 2], poly.Last());
                    var dist = line.PendDistToLine(point);
                    possibleIdxAndPts.Add(poly.Count - 2, line);
                    possibleIdxDistAndPts.Add(poly.Count - 2, dist);
                }
            }

            
            // Picks the candidate with the smallest absolute distance. The Select index is unused,
            // and Where drops the -1 markers, so the first key enumerated with that minimum wins.
            var min = possibleIdxDistAndPts.Min(x => System.Math.Abs(x.Value));
            lineSegIdx = possibleIdxDistAndPts.Select((val, i) =>
            {
                if (System.Math.Abs(val.Value) == min)
                    return val.Key;
                else
                    return -1;
            }).Where(x => x >= 0).FirstOrDefault();
            if (lineSegIdx == -1)
                return 0.0;
            // The chainage is the start of the chosen segment, GetLength(lineSegIdx), plus the
            // segment's MapPointToLinePos taken as a fraction of its length. For
            // (0,0),(10,0),(10,10) and a fraction of 0.5 on segment 1, this gives 10 + 0.5 * 10 =
            // 15.
            lineSeg = possibleIdxAndPts[lineSegIdx];
            chainage = lineSeg.MapPointToLinePos(point) * lineSeg.Length;
            return poly.GetLength(lineSegIdx) + chainage;
        }
        /// <summary>
        /// Picks the non-zero-length segment with the smallest DistToLineSegment, with ties going
        /// to the lower index, and returns the projection onto it. If every segment has zero
        /// length, idx stays 0 and segment 0 is used.
        /// </summary>
        public static PointD MapPointToLineSegment(this IList<PointD> poly, PointD point)
        {
            double min = double.MaxValue;
            int idx = 0;
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD ln = new LineD(poly[i], poly[i + 1]);
                if (ln.Length.IsValueZero())
                    continue;
                var dist = ln.DistToLineSegment(point);
                if (dist < min)
                {
                    min = dist;
                    idx = i;
                }
            }
            return new LineD(poly[idx], poly[idx + 1]).MapPointToLineSegment(point);
        }
        /// <summary>
        /// Unlike MapPointToLinePos, every non-zero-length segment is a candidate. Candidates are
        /// ranked by absolute perpendicular distance to their line without checking where the foot
        /// falls, and the chosen segment's MapPointToLine result is returned. With no candidate, as
        /// when every segment has zero length, Min throws InvalidOperationException.
        /// </summary>
        public static PointD MapPointToLine(this IList<PointD> poly, PointD point)
        {
            var possibleIdxAndPts = new Dictionary<int, LineD>();
            var possibleIdxDistAndPts = new Dictionary<int, double>();
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD line = new LineD(poly[i], poly[i + 1]);
                if (line.Length.IsValueZero())
                    continue;
                var dist = line.PendDistToLine(point);
                possibleIdxAndPts.Add(i, line);
                possibleIdxDistAndPts.Add(i, dist);
                
            }
            var min = possibleIdxDistAndPts.Min(x => System.Math.Abs(x.Value));
            var lineSegIdx = possibleIdxDistAndPts.Select((val, i) =>
            {
                if (System.Math.Abs(val.Value) == min)
                    return val.Key;
                else
                    return -1;
            }).Where(x => x >= 0).FirstOrDefault();
            if (lineSegIdx == -1)
                return PointD.Empty;
            var lineSeg = possibleIdxAndPts[lineSegIdx];
            return lineSeg.MapPointToLine(point);
        }
        /// <summary>
        /// Chooses by nearest vertex rather than by distance to a segment: distances holds each
        /// vertex's distance to point, and the first index with the minimum wins.
        /// </summary>
        public static PointD MapPointToLineEx(this IList<PointD> poly, PointD point)
        {
            var distances = new double[poly.Count];
            for (int i = 0; i < poly.Count; i++)
            {
                var dist = poly[i].Distance(point);
                distances[i] = dist;
            }
            var lineSegIdx = distances.Select((val, i) =>
            {
                if (val == distances.Min())
                    return i;
                else
                    return -1;
            }).Where(x => x >= 0).FirstOrDefault();

            // An end vertex has only one adjacent segment, and the point is projected onto that.
            if (lineSegIdx == 0)
            {
                LineD ln = new LineD(poly[0], poly[1]);
                return ln.MapPointToLine(point);
            }
            else if (lineSegIdx == poly.Count - 1)
            {
                LineD ln = new LineD(poly[poly.Count - 2], poly[poly.Count - 1]);
                return ln.MapPointToLine(point);
            }
            else
            {
                // For an interior vertex, both adjacent segments are built starting at that
                // vertex, and the one whose line is closer by absolute perpendicular distance is
                // used. The test is strict, so on a tie the following segment wins.
                LineD lnLeft = new LineD(poly[lineSegIdx], poly[lineSegIdx - 1]);
                LineD lnRight = new LineD(poly[lineSegIdx], poly[lineSegIdx + 1]);

                var distToLineLeft = System.Math.Abs(lnLeft.PendDistToLine(point));
                var distToLineRight = System.Math.Abs(lnRight.PendDistToLine(point));
                if (distToLineLeft < distToLineRight)
                {
                    return lnLeft.MapPointToLine(point);
                }
                return lnRight.MapPointToLine(point);
            }
            
        }
        /// <summary>
        /// Collects every crossing between segments of the two polylines. Duplicate points are
        /// removed together with their positions, so the three results pair up by index.
        /// </summary>
        public static IList<PointD> SpatialIntersect(this IList<PointD> poly, IList<PointD> aPoly, out IList<double> ipos1, out IList<double> ipos2)
        {
            PointD iPt;
            double u1, u2;
            var iPts = new HashSet<PointD>();
            var iPos1 = new List<double>();
            var iPos2 = new List<double>();
            // numLength is the chainage of the current segment's start on poly. otherNumLength is
            // reset for each of those segments and tracks where the current segment starts on
            // aPoly.
            double numLength = 0.0;
            double otherNumLength = 0.0;
            for (int i = 0; i < poly.Count - 1; i++)
            {
                LineD ln = new LineD(poly[i], poly[i + 1]);
                otherNumLength = 0.0;
                for (int j = 0; j < aPoly.Count - 1; j++)
                {
                    LineD oLn = new LineD(aPoly[j], aPoly[j + 1]);
                    
                    // Uses Epsilon.DefaultValue as the tolerance; u1 and u2 are scaled by the
                    // segment lengths into chainages on each polyline.
                    if (ln.IsIntersectOnLine(oLn, out iPt, Epsilon.DefaultValue, out u1, out u2))
                    {
                        // HashSet.Add returns false for a point already collected, such as one
                        // reported again by a neighbouring segment, and its positions are skipped
                        // along with it.
                        if (iPts.Add(iPt))
                        {
                            iPos1.Add(numLength + u1 * ln.Length);
                            iPos2.Add(otherNumLength + u2 * oLn.Length);
                        }
                    }
                    otherNumLength += oLn.Length;
                }
                numLength += ln.Length;
            }
            ipos1 = iPos1.ToList();
            ipos2 = iPos2.ToList();
            return iPts.ToList();
        }

        /// <summary>
        /// Returns the part of the polyline between from and to. Both points must lie within 0.01
        /// of the polyline, or an ArgumentException is thrown. When both fall on the same segment,
        /// the result is just [from, to].
        /// </summary>
        public static List<PointD> subList(this IList<PointD> poly, PointD from, PointD to)
        {
            double plinetol = 0.01;
            int fromIdx, toIdx;
            if (!poly.IsPointOnLine(from, plinetol, out fromIdx) || !poly.IsPointOnLine(to, plinetol, out toIdx))
            {
                throw new ArgumentException("Points not on line");
            }

            if (fromIdx == toIdx)
                return new List<PointD>() { from, to };
            var result = new List<PointD>();
            result.Add(from);

            // Walks forward from fromIdx + 1 up to and including toIdx, or backward from fromIdx
            // down to toIdx + 1. For fromIdx 1 and toIdx 3 the loop adds vertices 2 and 3; for
            // fromIdx 3 and toIdx 1 it adds 3 and 2. toIdx is raised before the reverse test,
            // which stays correct because it only grows when it was already above fromIdx.
            int step = 1;
            int startIndex = fromIdx + 1;
            if (fromIdx < toIdx)
                toIdx = toIdx + 1;
            if (fromIdx > toIdx)
            {
                startIndex = fromIdx;
                step = -1;
            }
            for (int i = startIndex; i != toIdx; i += step)
            {
                result.Add(poly[i]);
            }

            result.Add(to);
            int cnt;
            // Drops from or to when it matches the neighbouring vertex within the PointD
            // tolerance, so an end point on a vertex does not appear twice. result holds at least
            // three entries here, so both index checks stay in range.
            if (result[0].Equals(result[1]))
                result.RemoveAt(0);
            cnt = result.Count;
            if (result[cnt - 1].Equals(result[cnt - 2]))
                result.RemoveAt(cnt - 1);
            return result;
        }
    }
}
