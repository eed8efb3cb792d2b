using DALSARIO.Geometry.Gpc;
using DALSARIO.Geometry.TriangulationAlgo2;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.Geometry
{
    public partial class PolygonD : IPolygonD, I2DGeometry, I1DGeometry, IGeometry, IMESSerialize, IMESCopy<PolygonD>, IComparable<PolygonD>, IEnumerable<PointD>
    {
        /// <summary>
        /// Starts with an empty vertex list, so PCount is 0. Members that read this[0] or
        /// PointList.First() throw until points are added; these include Perimeter,
        /// LowestRightPtIdx, CompareTo and GetCloseList.
        /// </summary>
        public PolygonD() { PointList = new List<PointD>(); }
        public PolygonD(params PointD[] pointDs)
        {
            // The List constructor copies the array's slots into a new list, so later reassigning
            // slots of the caller's array does not change this polygon.
            PointList = new List<PointD>(pointDs);
        }
        /// <summary>
        /// Goes through ToArray and the params constructor, so the polygon owns a separate list and
        /// the caller's list can be changed afterwards without affecting it.
        /// </summary>
        public PolygonD(List<PointD> pointList) : this(pointList.ToArray())
        {

        }
        /// <summary>
        /// Each 3D vertex passes through the explicit PointD conversion, and the converted list
        /// then goes through the list constructor above.
        /// </summary>
        public PolygonD(Polygon3D pts3D) : this(pts3D.Select(pt => (PointD)pt).ToList()) { }
        /// <summary>
        ///  If Polygon is concave then return true;
        /// </summary>
        public bool IsConCave
        {
            get
            {
                // Checks each run of three vertices a, b, c in turn on a counterclockwise copy;
                // one c on the right of line a-b is enough to return true. Working on the
                // counterclockwise copy keeps the result independent of the original winding.
                PolygonD poly = ReturnCounterClockWise();
                // The modulo wraps the last two triples around to vertices 0 and 1, so each vertex
                // is tested once as the middle point b. An empty polygon skips the loop and
                // returns false.
                for (int i = 0; i < PCount; i++)
                {
                    PointD a = poly[i];
                    PointD b = poly[(i + 1) % PCount];
                    PointD c = poly[(i + 2) % PCount];
                    LineD l1 = new LineD(a, b);
                    if (l1.IsPtOnRightSide(c))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public PointD this[int idx]
        {
            // Reads and writes PointList directly with no wrap-around, so an index outside
            // 0..PCount-1 throws. Callers that walk edges do their own modulo, as in (i + 1) %
            // PCount.
            get => PointList[idx];
            set => PointList[idx] = value;
        }
        public int PCount => PointList.Count;

        /// <summary>
        /// The setter is private, so only the constructors and DeserializeVer1 replace the list.
        /// Add, RemoveAt, Clear, Trim, Move and Resize change this same list in place.
        /// </summary>
        public List<PointD> PointList { get; private set; }

        /// <summary>
        /// Returns true when every vertex angle is a number other than zero.
        /// </summary>
        /// <returns></returns>
        public bool IsValidPolygon()
        {
            // All over an empty angle list is true, so a polygon with no vertices counts as valid.
            // A single vertex whose AngleR result is NaN or exactly 0 makes the whole polygon
            // invalid.
            return PolyAngleR().All(rad => !double.IsNaN(rad) && rad != 0);
        }

        /// <summary>
        /// Returns the interior angle of each vertex of the polygon in radians.
        /// </summary>
        public List<double> PolyAngleR()
        {
            var angles = new List<double>();
            for (int i = 0; i < PointList.Count; i++)
            {
                // cur is the previous vertex. Adding Count before subtracting 1 keeps the index
                // non-negative: for i = 0 on five vertices it is (5 + 0 - 1) % 5 = 4, the last
                // vertex.
                var cur = PointList[(PointList.Count + i - 1) % PointList.Count];
                var curr = PointList[i];
                var next = PointList[(i + 1) % PointList.Count];

                // Both lines start at the current vertex, one pointing back to the previous vertex
                // and one forward to the next, so the angle is measured at curr between its two
                // edges. An empty polygon returns an empty list.
                LineD line1 = new LineD(curr, cur);
                LineD line2 = new LineD(curr, next);
                double theta = line1.AngleR(line2);

                angles.Add(theta);
            }
            return angles;
        }
        /// <summary>
        /// Takes the absolute value of the signed sum, so the area is the same whichever way the
        /// vertices wind.
        /// </summary>
        public double Area => Math.Abs(SignedArea());

        /// <summary>
        /// Trapezoid form of the shoelace formula: each edge adds its x-extent times the sum of its
        /// two y-values, and the closing edge from the last vertex to vertex 0 comes from the
        /// modulo.
        /// </summary>
        private double SignedArea()
        {
            double sarea = 0;
            for (int i = 0; i < PointList.Count; i++)
            {
                sarea += (PointList[(i + 1) % PointList.Count].X - PointList[i].X) * (PointList[(i + 1) % PointList.Count].Y + PointList[i].Y);
            }

            // For (0,0),(1,0),(1,1),(0,1) the four terms are 0, 0, (0 - 1) * (1 + 1) = -2 and 0,
            // giving -1. Counterclockwise order in a y-up frame therefore comes out negative,
            // which Direction maps to CounterClockwise.
            return sarea / 2;

        }

        public PointD Centroid
        {
            get
            {
                PolygonD poly = ReturnCounterClockWise();
                double cx = 0, cy = 0, area = 0, totalx = 0, totaly = 0;

                for (int n = 0; n < poly.PCount; n++)
                {
                    int n1 = n + 1;
                    if (n1 == poly.PCount) n1 = 0;

                    // w is the cross product of the vectors from poly[0] to poly[n] and to
                    // poly[n1], which is twice the signed area of the fan triangle (poly[0],
                    // poly[n], poly[n1]). That triangle's centroid relative to poly[0] is the sum
                    // of the two vectors divided by 3. cx and cy accumulate that sum weighted by
                    // w, and the final division by 3 * area gives the area-weighted mean.
                    double w = (poly[n].X - poly[0].X) * (poly[n1].Y - poly[0].Y) -
                             (poly[n1].X - poly[0].X) * (poly[n].Y - poly[0].Y);
                    cx += (poly[n].X + poly[n1].X - 2 * poly[0].X) * w;
                    cy += (poly[n].Y + poly[n1].Y - 2 * poly[0].Y) * w;
                    area += w;

                    // The plain coordinate sums are used only when the fan area is exactly zero.
                    // Over a full loop n1 visits every index once, so totaly still adds up every
                    // vertex's Y.
                    totalx += poly[n].X;
                    totaly += poly[n1].Y;
                }

                // Degenerate input, such as all vertices collinear, falls back to the vertex
                // average. For the unit square the fan gives w = 0, 1, 1, 0, so area = 2, cx = cy
                // = 3, and the centroid is (3 / 6, 3 / 6) = (0.5, 0.5). An empty polygon skips the
                // loop and divides 0 by 0, giving NaN coordinates.
                if (area == 0.0)
                    return new PointD((totalx) / poly.PCount, (totaly) / poly.PCount);
                else
                    return new PointD(cx / (3 * area) + poly[0].X, cy / (3 * area) + poly[0].Y);
            }
        }


        public PolyDirection Direction
        {
            get
            {
                // Decided by the sign of SignedArea alone: positive is Clockwise, negative is
                // CounterClockwise, and exactly zero is Undefined, as for fewer than three
                // vertices or all collinear ones. ReturnCounterClockWise, ReturnClockWise and
                // Normal all decide from this value.
                double sArea = SignedArea();
                if (sArea > 0) return PolyDirection.Clockwise;
                else if (sArea < 0) return PolyDirection.CounterClockwise;
                else return PolyDirection.Undefined;

            }
        }

        public PolyDirection DirectionOld
        {
            get
            {
                // Judges the winding from the turn at LowestRightPtIdx. In a simple polygon that
                // extreme vertex is convex, so the turn there has the orientation of the whole
                // loop.
                int cnt = PCount;
                int lowestRightIdx = LowestRightPtIdx;
                int prevIdx = (lowestRightIdx + (cnt - 1)) % cnt;
                PointD ptPrev = this[prevIdx];
                PointD ptRight = this[lowestRightIdx];
                PointD ptNext = this[(lowestRightIdx + 1) % cnt];
                double direction = 0;
                for (int i = 0; i < 2; i++)
                {
                    // The expression expands twice the signed area of triangle (ptPrev, ptRight,
                    // ptNext). Positive is reported as CounterClockwise, and zero or negative as
                    // Clockwise, so this property never returns Undefined.
                    direction = ptPrev.X * ptRight.Y - ptPrev.Y * ptRight.X
                                        + (ptPrev.Y * ptNext.X - ptPrev.X * ptNext.Y)
                                        + (ptRight.X * ptNext.Y - ptNext.X * ptRight.Y);
                }
                if (direction > 0)
                    return PolyDirection.CounterClockwise;
                else
                    return PolyDirection.Clockwise;
            }
        }

        /// <summary>
        /// 获取多边形的周长
        /// </summary>
        public double Perimeter
        {
            get
            {
                // Sums the open chain from vertex 0 to the last vertex, then adds the closing edge
                // back to vertex 0; the single LineD is reused with new endpoints for each edge.
                // One vertex gives 0, and an empty polygon throws at this[cnt - 1].
                int cnt = PCount;
                double len = 0;
                LineD ln = new LineD();
                for (int i = 0; i < cnt - 1; i++)
                {
                    ln.StartPoint = this[i];
                    ln.EndPoint = this[i + 1];
                    len += ln.Length;
                }

                ln.StartPoint = this[cnt - 1];
                ln.EndPoint = this[0];
                len += ln.Length;
                return len;
            }
        }

        /// <summary>
        /// 获取多边形的Y最小中的X最大值
        /// </summary>
        public int LowestRightPtIdx
        {
            get
            {
                int index = 0;
                var point = this[0];
                for (int i = 0; i < PCount; i++)
                {
                    // A vertex replaces the current pick when its Y is lower by more than
                    // Epsilon.Value, or when the Ys count as equal under Epsilon.IsValueZero and
                    // its X is larger by more than Epsilon.Value. For (0,0),(2,0),(1,-1e-12), if
                    // Epsilon treats 1e-12 as zero, index 1 wins because its X of 2 is the largest
                    // among the tied Ys.
                    if (this[i].Y < point.Y - Epsilon.Value || (Epsilon.IsValueZero(this[i].Y - point.Y) && this[i].X > point.X + Epsilon.Value))
                    {
                        index = i; point = this[index];
                    }
                }
                return index;
            }
        }


        /// <summary>
        /// Builds a new polygon from PointD.Truncate applied to each vertex; this polygon keeps its
        /// own coordinates.
        /// </summary>
        public PolygonD Truncate(int decimalPlaceToKeep)
        {
            return new PolygonD(PointList.Select(pt => pt.Truncate(decimalPlaceToKeep)).ToList());
        }

        /// <summary>
        /// Builds a new polygon from PointD.Round applied to each vertex with the same number of
        /// places; this polygon is unchanged.
        /// </summary>
        public PolygonD Round(int decimalPlace)
        {
            return new PolygonD(PointList.Select(pt => pt.Round(decimalPlace)).ToList());
        }

        public PolygonD Rotate(PointD ptRef, double angleR)
        {
            PolygonD rotatedPoly = new PolygonD();
            LineD ln;
            PointD cpt;
            for (int i = 0; i < PCount; ++i)
            {

                ln = new LineD(ptRef, this[i]);
                // A vertex that coincides with ptRef within Epsilon is copied as is, because a
                // zero-length line has no direction to rotate.
                if (Epsilon.IsValueZero(ln.Length))
                {
                    rotatedPoly.Add(this[i]);
                }
                else
                {
                    // RotateLine is given degrees here, hence the factor 180 / π: angleR = π / 2
                    // arrives as 90. The rotated end point comes back through cpt.
                    ln.RotateLine(angleR * 180 / Math.PI, out cpt);
                    rotatedPoly.Add(cpt);
                }
            }
            return rotatedPoly;
        }


        /// <summary>
        /// The three Add overloads append to the end of PointList in place, so each new vertex sits
        /// between the old last vertex and vertex 0.
        /// </summary>
        public void Add(PointD pt)
        {
            PointList.Add(pt);
        }
        public void Add(double x, double y)
        {
            Add(new PointD(x, y));
        }
        public void Add(List<PointD> pointList)
        {
            PointList.AddRange(pointList);
        }

        public void Clear()
        {
            PointList.Clear();
        }

        public void RemoveAt(int idx)
        {
            PointList.RemoveAt(idx);
        }

        public void Trim(double tolerance)
        {
            // Fewer than three vertices are left untouched. The same guard after the first pass
            // stops the collinear pass when duplicate removal has left fewer than three.
            if (PCount < 3) return;
            var removeIdxs = new List<int>(2);
            // prevPt starts at the last vertex so that vertex 0 is compared with its cyclic
            // predecessor. For (0,0),(10,0),(10,10),(0,10),(0,0.001) with tolerance 0.01, vertex 0
            // lies 0.001 from the last vertex and is the one removed.
            var prevPt = this[PCount - 1];
            for (int i = 0; i < PCount; i++)
            {
                var currPt = this[i];
                if (PointD.Distance(prevPt, currPt) < tolerance)
                    removeIdxs.Add(i);
                prevPt = currPt;
            }
            // Indices are removed from the highest down, so the lower indices still waiting in
            // removeIdxs point at the same vertices as when they were recorded.
            for (int i = removeIdxs.Count - 1; i >= 0; i--)
            {
                PointList.RemoveAt(removeIdxs[i]);
            }
            if (PCount < 3) return;
            removeIdxs = new List<int>(2);
            // Every vertex is judged against its neighbours in the list as it stood after the
            // first pass, before anything is removed. Two adjacent vertices on one straight run
            // can therefore both be flagged. In (0,0),(5,0),(10,0),(10,10),(0,10), vertex (5,0)
            // lies on the line from (0,0) to (10,0) and is dropped.
            for (int i = 0; i < PCount; i++)
            {
                PointD prev, next;
                if (i == 0)
                {
                    prev = this[PCount - 1];
                    next = this[i + 1];
                }
                else if (i == PCount - 1)
                {
                    prev = this[i - 1];
                    next = this[0];
                }
                else
                {
                    prev = this[i - 1];
                    next = this[i + 1];
                }
                double pos;
                LineD ldSeg = new LineD(prev, next);
                if (ldSeg.IsPointOnLine(this[i], tolerance, out pos))
                {
                    removeIdxs.Add(i);
                }
            }
            for (int i = removeIdxs.Count - 1; i >= 0; i--)
            {
                PointList.RemoveAt(removeIdxs[i]);
            }
        }
        /// <summary>
        /// Runs the same two passes as Trim(double), but a duplicate must be exactly Equal to its
        /// predecessor and the collinear test uses a fixed tolerance of 0.1.
        /// </summary>
        public void Trim()
        {
            if (PCount < 3) return;
            var removeIdxs = new List<int>(2);
            var prevPt = this[PCount - 1];
            for (int i = 0; i < PCount; i++)
            {
                var currPt = this[i];
                if (prevPt.Equals(currPt))
                    removeIdxs.Add(i);
                prevPt = currPt;
            }
            for (int i = removeIdxs.Count - 1; i >= 0; i--)
            {
                PointList.RemoveAt(removeIdxs[i]);
            }
            if (PCount < 3) return;
            removeIdxs = new List<int>(2);
            for (int i = 0; i < PCount; i++)
            {
                PointD prev, next;
                if (i == 0)
                {
                    prev = this[PCount - 1];
                    next = this[i + 1];
                }
                else if (i == PCount - 1)
                {
                    prev = this[i - 1];
                    next = this[0];
                }
                else
                {
                    prev = this[i - 1];
                    next = this[i + 1];
                }
                double pos;
                LineD ldSeg = new LineD(prev, next);
                if (ldSeg.IsPointOnLine(this[i], 0.1, out pos))
                {
                    removeIdxs.Add(i);
                }
            }
            for (int i = removeIdxs.Count - 1; i >= 0; i--)
            {
                PointList.RemoveAt(removeIdxs[i]);
            }
        }

        /// <summary>
        /// Always builds a new PolygonD with its own list. A Clockwise polygon is copied in reverse
        /// order, while CounterClockwise and Undefined ones keep their order, so a degenerate
        /// polygon is never reversed.
        /// </summary>
        public PolygonD ReturnCounterClockWise()
        {
            var newPoly = new PolygonD();
            if (Direction == PolyDirection.Clockwise)
            {
                for (int i = PCount - 1; i >= 0; i--)
                {
                    newPoly.Add(this[i]);
                }
                return newPoly;
            }
            else
            {
                newPoly.Add(PointList);
                return newPoly;
            }
        }

        public PolygonD ReturnClockWise()
        {
            // Mirror of ReturnCounterClockWise: only a CounterClockwise polygon is reversed.
            // Clockwise and Undefined ones come back as a new polygon in the same order through
            // the list constructor.
            if (Direction == PolyDirection.CounterClockwise)
            {
                PolygonD clockWisePoly = new PolygonD();
                for (int i = PointList.Count - 1; i >= 0; i--)
                {
                    clockWisePoly.PointList.Add(PointList[i]);
                }
                return clockWisePoly;
            }
            else
                return new PolygonD(PointList);
        }


        public bool Contains(PointD pt, out bool onBoundary, double tol)
        {
            // j trails i by one, starting at the last vertex, so each pass examines the edge from
            // this[j] to this[i] and the closing edge is examined first.
            int i, j = PCount - 1;
            double x = pt.X;
            double y = pt.Y;
            bool oddNodes = false;
            bool boundary = false;
            // The loop runs as a lambda passed to Epsilon.WithValue with tol, the same tolerance
            // used in the explicit y comparisons below.
            Epsilon.WithValue(tol, () =>
            {
                for (i = 0; i < PCount; j = i++)
                {
                    // In this branch this[j] lies above y by more than tol and this[i] is at or
                    // below y + tol, so the edge straddles the horizontal through pt. rhs > lhs
                    // means pt lies left of the point where the edge crosses, and the parity
                    // flips. The else branch is the same test with the edge running the other way;
                    // yj - yi is negative there, so the inequality is reversed.
                    if (y < this[j].Y - tol)
                    {
                        if (this[i].Y <= y + tol)
                        {
                            var rhs = (y - this[i].Y) * (this[j].X - this[i].X);
                            var lhs = (x - this[i].X) * (this[j].Y - this[i].Y);
                            // When rhs - lhs is zero within tolerance, pt is collinear with the
                            // edge and no flip happens. A pt lying on the edge is caught by the
                            // IsPointOnLine check below.
                            if (!Epsilon.IsValueZero(rhs - lhs) && (rhs > lhs)) oddNodes = !oddNodes;
                        }
                    }
                    else if (y < this[i].Y - tol)
                    {
                        var rhs = (y - this[i].Y) * (this[j].X - this[i].X);
                        var lhs = (x - this[i].X) * (this[j].Y - this[i].Y);
                        if (!Epsilon.IsValueZero(rhs - lhs) && (rhs < lhs)) oddNodes = !oddNodes;
                    }

                    // Any edge that holds pt within tol ends the whole loop, leaving both
                    // onBoundary and the result true, so boundary points count as contained. For
                    // the unit square and pt (0.5, 0.5), only the edge from (1,0) to (1,1) flips
                    // the parity (rhs 0 < lhs 0.5), so the result is true.
                    var edge = new LineD(this[j], this[i]);
                    if (edge.IsPointOnLine(pt, tol, out double pos))
                    {
                        boundary = true;
                        oddNodes = true;
                        return;
                    }
                }
            });
            onBoundary = boundary;
            return oddNodes;
        }

        /// <summary>
        /// Uses Epsilon.Value as the tolerance and discards the boundary flag, so a point on an
        /// edge still returns true.
        /// </summary>
        public bool Contains(PointD pt)
        {
            bool onBoundary;
            return Contains(pt, out onBoundary);
        }


        /// <summary>
        /// Three-way result from one Contains call: 0 on the boundary, 1 strictly inside, -1
        /// outside. The boundary case is tested first because Contains also returns true there.
        /// </summary>
        public int FullContain(PointD pt)
        {
            bool onB;
            bool r = Contains(pt, out onB);

            if (onB) return 0;
            else if (r) return 1;
            return -1;
        }
        public bool Contains(PointD pt, double tol)
        {
            bool onB;
            return Contains(pt, out onB, tol);
        }
        public bool Contains(PointD pt, out bool onBoundary)
        {
            return Contains(pt, out onBoundary, Epsilon.Value);
        }

        /// <summary>
        /// A segment counts as inside when both ends are inside or on the boundary. When both ends
        /// sit on the boundary, the segment can be a chord that runs outside across a notch of a
        /// concave polygon, so its midpoint must also be contained.
        /// </summary>
        public bool Contains(LineD ln, double tol)
        {
            var arrOnBoundary = new List<PointD>(2);
            bool onBoundary;
            if (Contains(ln.StartPoint, out onBoundary, tol))
            {
                bool onBoundary2;
                if (Contains(ln.EndPoint, out onBoundary2, tol))
                {
                    if (onBoundary & onBoundary2)
                    {
                        PointD mdpt = (ln.MidPoint);
                        if (!Contains(mdpt, out onBoundary, tol))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        public bool Contains(LineD ln)
        {
            return Contains(ln, out bool ob);
        }

        /// <summary>
        /// Applies the same endpoint and midpoint test with Epsilon.Value. onBoundary becomes true
        /// only when both ends and the midpoint all lie on the boundary; if just one end touches an
        /// edge, it stays false.
        /// </summary>
        public bool Contains(LineD ln, out bool onBoundary)
        {
            onBoundary = false;

            var arrOnBoundary = new List<PointD>(2);
            bool onBoundary1;
            if (Contains(ln.StartPoint, out onBoundary1))
            {
                bool onBoundary2;
                if (Contains(ln.EndPoint, out onBoundary2))
                {
                    if (onBoundary1 & onBoundary2)
                    {
                        PointD mdpt = (ln.MidPoint);
                        if (Contains(mdpt, out onBoundary1))
                        {
                            if (onBoundary1) onBoundary = true;
                            return true;

                        }
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses a fixed tolerance of 0.01 rather than Epsilon.Value.
        /// </summary>
        public bool Contains(IPolygonD poly)
        {
            return Contains(poly, 0.01);
        }
        /// <summary>
        /// Tests containment of a whole polygon in stages. A crossing between non-parallel edges
        /// rejects at once, and an identical vertex set of equal count accepts. Otherwise every
        /// vertex of poly must be inside or on this polygon, and finally so must the centroid of
        /// poly's largest triangle.
        /// </summary>
        public bool Contains(IPolygonD poly, double tol)
        {
            if (IsIntersect(poly, tol)) return false;

            if (PCount == poly.PCount)
            {
                bool b = true;
                foreach (var item in PointList)
                {
                    // List.Contains needs exact PointD equality but ignores order, so the same
                    // vertices listed in the opposite winding still match.
                    if (!poly.PointList.Contains(item))
                    {
                        b = false;
                        break;
                    }
                }
                if (b) return true;
            }

            for (int i = 0; i < poly.PCount; i++)
            {
                if (!Contains(poly[i], tol)) return false;
            }
            // Vertices alone do not settle the case where they all lie on this polygon's boundary
            // around a concave notch. So a point well inside poly is checked as well: the centroid
            // of its largest-area triangle from BreakIntoTriangles. FirstOrDefault gives null when
            // poly has fewer than three vertices, and then the check is skipped.
            var poly1 = new PolygonD(poly.PointList).BreakIntoTriangles().Select(t => new PolygonD(t)).OrderByDescending(p => p.Area).FirstOrDefault();
            if (poly1 != null && !Contains(poly1.Centroid, tol)) return false;
            return true;
        }

        public bool IsSelfIntersect()
        {
            // Any runs on the lazy iterator, so it stops at the first crossing that
            // IsActualIntersection accepts.
            return GetSelfIntersectionLocations().Any();
        }
        public bool IsSelfTouching()
        {
            // Passing true keeps touching points too, so any meeting of two non-adjacent edges
            // counts.
            return GetSelfIntersectionLocations(true).Any();
        }
        public IEnumerable<Tuple<LineD, LineD, PointD>> GetSelfIntersectionLocations(bool includeTouchLocations = false)
        {
            // Zero-length edges, which come from repeated vertices, are dropped before the pairs
            // are formed.
            var lines = GetPolyLines().Where(l => !Epsilon.IsValueZero(l.Length)).ToList();
            for (int l1i = 0; l1i < lines.Count - 1; l1i++)
            {
                // With four edges the pairs tested are (0, 2) and (1, 3). l2i starts two past l1i,
                // and for l1i = 0 it stops before the last edge because that edge shares vertex 0
                // with edge 0.
                var l1 = lines[l1i];
                //According to https: //mathworld.wolfram.com/PolygonSimplicity.html a polygon is simple if none of its edges intersect
                //each other within pos (0,1). This means adjacent elements will always intersect. Only the first and last lines in the list can be tested
                //to intersect with the same element at pos 0
                for (int l2i = l1i + 2; l2i < lines.Count - ((l1i == 0) ? 1 : 0); l2i++)
                {
                    PointD pt = default;
                    var l2 = lines[l2i];
                    if (l1.IsIntersectOnLine(l2, out pt))
                    {
                        // Each meeting point found by IsIntersectOnLine is yielded when touches
                        // are wanted, or when IsActualIntersection classes it as a crossing.
                        // Results are produced one at a time as the caller enumerates.
                        if (includeTouchLocations || IsActualIntersection(pt, l1, l2, l1i, l2i))
                            yield return Tuple.Create(l1, l2, pt);
                    }
                }
            }
        }
        /// <summary>
        /// Tells a crossing from a touch at pt by looking at the vertex chain around the two edges.
        /// For each side, FindRefPoint picks a vertex that is off the line from pt to the relevant
        /// edge end. Two rays from pt are formed and LineD.Angle is taken between them. Only the
        /// sign of angle1 * angle2 is used: positive counts as a crossing, while zero or negative
        /// counts as a touch.
        /// </summary>
        private bool IsActualIntersection(PointD pt, LineD l1, LineD l2, int l1Index, int l2Index)
        {
            // a1 is the first usable vertex walking forward from just after l1's index, wrapping
            // around through Concat and stopping before l2's end point. b1 walks backward from
            // l2's index and stops before l1's start point.
            PointD? a1 = FindRefPoint(pt, l2.EndPoint, this.Skip(l1Index + 1).Concat(this).TakeWhile(p => p != l2.EndPoint));
            // A null reference point means every candidate vertex equals pt or lies on the
            // reference line, and the meeting is treated as a touch.
            if (!a1.HasValue)
                return false;
            PointD? b1 = FindRefPoint(pt, a1.Value, this.Take(l2Index + 1).Reverse().Concat(this.Reverse()).TakeWhile(p => p != l1.StartPoint));
            if (!b1.HasValue)
                return false;
            double angle1 = LineD.Angle(new LineD(pt, a1.Value), new LineD(pt, b1.Value));
            PointD? a2 = FindRefPoint(pt, l2.StartPoint, this.Take(l1Index + 1).Reverse().Concat(this.Reverse()).TakeWhile(p => p != l2.StartPoint));
            if (!a2.HasValue)
                return false;
            PointD? b2 = FindRefPoint(pt, a2.Value, this.Skip(l2Index + 1).Concat(this).TakeWhile(p => p != l1.EndPoint));
            if (!b2.HasValue)
                return false;
            double angle2 = LineD.Angle(new LineD(pt, a2.Value), new LineD(pt, b2.Value));

            return angle1 * angle2 > 0d;
        }
        /// <summary>
        /// Returns the first point that is neither start itself nor on the line through start and
        /// reference within Epsilon.Value, or null if the sequence runs out.
        /// </summary>
        private PointD? FindRefPoint(PointD start, PointD reference, IEnumerable<PointD> points)
        {
            foreach (var point in points)
            {
                if (point == start)
                    continue;
                if (new LineD(start, reference).IsPointOnLine(point, Epsilon.Value))
                {
                    continue;
                }
                return point;
            }
            return null;
        }

        public PolygonD Scale(double scale)
        {
            PolygonD polyNew = new PolygonD();
            var pt1 = Centroid;
            foreach (var pt2 in PointList)
            {
                // Each new vertex is Interpolate(scale) on the line from the centroid, computed
                // once before the loop, to the old vertex. The * and / operators also go through
                // here.
                var ptNew = new LineD(pt1, pt2).Interpolate(scale);
                polyNew.Add(ptNew);
            }
            return polyNew;
        }
        /// <summary>
        /// Moves each vertex by Interpolate_Abs(scale_abs) along the bisector of its corner, found
        /// by adding the unit vectors toward the previous and next vertices and normalising the
        /// sum. For a vertex at (0,0) with neighbours (1,0) and (0,1), the sum is (1,1), its length
        /// is √2, and the direction is (0.707, 0.707).
        /// </summary>
        public PolygonD Scale_abs(double scale_abs)
        {
            PolygonD polyNew = new PolygonD();
            for (int i = 0; i < PointList.Count; i++)
            {
                LineD line1 = new LineD(PointList[i], PointList[(i + PointList.Count - 1) % PointList.Count]);
                LineD line2 = new LineD(PointList[i], PointList[(i + 1) % PointList.Count]);
                PointD line1unitvector = line1.UnitVector();
                PointD line2unitvector = line2.UnitVector();
                PointD bisectingpointuv = line1unitvector + line2unitvector;
                // A vertex whose two edges point in exactly opposite directions, as on a straight
                // run, makes the sum the zero vector, so this length is zero.
                PointD bisectingpointuv2 = bisectingpointuv / (new LineD(bisectingpointuv, PointD.Empty)).Length;
                LineD lBisecting = new LineD(PointList[i], bisectingpointuv2 + PointList[i]);

                PointD ptNew = lBisecting.Interpolate_Abs(scale_abs) ;

                polyNew.Add(ptNew);
            }
            return polyNew;
        }

        public PolygonD Translate(double x, double y)
        {
            return Translate(new PointD(x, y));
        }

        /// <summary>
        /// Returns a moved copy and leaves this polygon where it is, unlike Move, which shifts
        /// PointList in place.
        /// </summary>
        public PolygonD Translate(PointD pt)
        {
            PolygonD polyNew = new PolygonD();
            PointList.ForEach(ptRow => polyNew.Add(ptRow + pt));
            return polyNew;
        }

        public I2DGeometry TranslateNative(PointD point)
        {
            return Translate(point);
        }

        /// <summary>
        /// The + and - operators translate through Translate; - passes the offset multiplied by -1.
        /// </summary>
        public static PolygonD operator +(PolygonD pt1, PointD pt2)
        {
            return pt1.Translate(pt2);
        }
        public static PolygonD operator -(PolygonD pt1, PointD pt2)
        {
            return pt1.Translate(-1 * pt2);
        }

        public static PolygonD operator *(PolygonD pt, double scale)
        {
            return pt.Scale(scale);
        }
        public static PolygonD operator *(double scale, PolygonD pt)
        {
            return pt * scale;
        }
        /// <summary>
        /// Divides by multiplying by 1 / scale, so a scale of 0 passes positive infinity on to
        /// Scale.
        /// </summary>
        public static PolygonD operator /(PolygonD pt, double scale)
        {
            return pt * (1 / scale);
        }

        /// <summary>
        /// True when one edge of poly, the closing edge included, holds both points within a fixed
        /// 0.1. GetPointsWithIntersections uses it to reclassify as exits the crossings whose next
        /// loop point lies on the same edge of the other polygon.
        /// </summary>
        private bool LocatedOnSameEdge(PolygonD poly, PointD pt1, PointD pt2)
        {
            int prev = poly.PCount - 1;
            LineD edge;
            for (int i = 0; i < poly.PCount; i++)
            {
                edge = new LineD(poly[prev], poly[i]);
                if (edge.IsPointOnLine(pt1, 0.1, out double pos) && edge.IsPointOnLine(pt2, 0.1, out pos)) return true;
                prev = i;
            }
            return false;
        }

        public I2DGeometry PadNative(double thickness)
        {
            return Pad(thickness);
        }


        /// <summary>
        /// Finds the minimum and maximum in one pass. Top is the largest Y, so the rectangle is
        /// built from its lower-left corner (left, bottom) with width and height. With no vertices,
        /// left stays double.MaxValue and right - left overflows to negative infinity.
        /// </summary>
        public RectangleD RectBound()
        {
            double left = double.MaxValue;
            double right = double.MinValue;
            double top = double.MinValue;
            double bottom = double.MaxValue;
            PointD pt;
            for (int i = 0; i < PointList.Count; i++)
            {
                pt = PointList[i];
                left = Math.Min(left, pt.X);
                right = Math.Max(right, pt.X);
                top = Math.Max(top, pt.Y);
                bottom = Math.Min(bottom, pt.Y);
            }
            return new RectangleD(left, bottom, right - left, top - bottom);
        }

        /// <summary>
        /// Strict interior test: a point on the boundary gives false, where Contains gives true.
        /// </summary>
        public bool ContainsEx(PointD Pt)
        {
            bool boundary;
            if (Contains(Pt, out boundary))
            {
                if (boundary) return false;
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Tests only the vertices of Poly, each of which must be strictly inside; the edges
        /// between them are not examined.
        /// </summary>
        public bool ContainsEx(PolygonD Poly)
        {
            for (int i = 0; i < Poly.PCount; i++)
            {
                if (!ContainsEx(Poly[i])) return false;
            }
            return true;
        }
        public PolygonD Intersect(PolygonD poly)
        {
            return Intersect(poly, Epsilon.Value);
        }
        /// <summary>
        /// Returns the first piece from IntersectEx, or null when it yields none; any further
        /// pieces are dropped.
        /// </summary>
        public PolygonD Intersect(PolygonD poly, double tol)
        {
            var list = IntersectEx(poly, tol);
            if (list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// Clips the segment against the polygon in parametric form: the point at t is
        /// ln.StartPoint + ln.Direction * t, with t starting in [0, 1]. Each edge acts as a
        /// half-plane that either raises lower or lowers upper depending on the sign of n. The
        /// segment misses as soon as lower passes upper.
        /// </summary>
        public bool Intersect(LineD ln, out PointD ipt1, out PointD ipt2)
        {
            ipt1 = PointD.Empty;
            ipt2 = PointD.Empty;
            var lower = 0.0;
            var upper = 1.0;
            int prev, next = PCount - 1;
            double f, n, d;
            PointD t, p;
            for (prev = 0; prev < PCount; next = prev++)
            {
                PointD pt0 = PointList[next];
                PointD pt1 = PointList[prev];
                t = pt1 - pt0;
                d = PointD.Perp(t, ln.StartPoint - pt0);
                n = -PointD.Perp(t, ln.Direction);
                // n near zero means the segment runs parallel to this edge. Then a negative d
                // returns false at once, and otherwise this edge sets no limit.
                if (Math.Abs(n) < Epsilon.Value)
                {
                    if (d < 0)
                        return false;
                    continue;
                }
                f = d / n;
                if (n < 0)
                {
                    if (f > lower)
                    {
                        lower = f;
                        if (lower > upper)
                            return false;
                    }

                }
                else
                {
                    if (f < upper)
                    {
                        upper = f;
                        if (upper < lower)
                            return false;
                    }
                }
            }
            // On success ipt1 and ipt2 are the ends of the clipped piece. If no edge cut the
            // segment, lower and upper keep 0 and 1, and these are the segment's own ends.
            ipt1 = ln.StartPoint + ln.Direction.Multiply(lower);
            ipt2 = ln.StartPoint + ln.Direction.Multiply(upper);
            return true;
        }

        /// <summary>
        /// Besides clipping, requires that the clipped piece not lie on a single edge. If both of
        /// its ends are on one edge, the segment only runs along the boundary and the result is
        /// false.
        /// </summary>
        public bool Intersect(LineD ln)
        {
            PointD ipt1, ipt2;
            if (Intersect(ln, out ipt1, out ipt2))
            {
                PointD prev = this[PCount - 1];
                foreach (var pt in PointList)
                {
                    LineD temp = new LineD(prev, pt);
                    if (temp.IsPointOnLine(ipt1, Epsilon.Value) &&
                        temp.IsPointOnLine(ipt2, Epsilon.Value))
                        return false;
                    prev = pt;
                }
                return true;
            }
            return false;
        }

        public bool IsPolygonCrossing(IPolygonD poly)
        {
            // Uses poly's vertex list, in order, as the points of a polyline and applies
            // IsPolylineCrossing to it.
            return IsPolylineCrossing(new PolyLineD(poly.PointList));
        }

        /// <summary>
        /// Compares every edge of this polygon with every edge of poly, closing edges included.
        /// Parallel pairs are skipped before the intersection test, so edges lying along a shared
        /// line never count.
        /// </summary>
        public bool IsIntersect(IPolygonD poly, double tol)
        {
            for (int i = 0; i < PointList.Count; i++)
            {
                LineD l1 = new LineD(this[i], this[(i + 1) % PCount]);
                for (int j = 0; j < poly.PCount; j++)
                {
                    LineD l2 = new LineD(poly[j], poly[(j + 1) % poly.PCount]);
                    if (l1.IsLineParallel(l2, tol)) continue;
                    PointD interPt;
                    if (l1.IsIntersectWithinLine(l2, out interPt, tol)) return true;
                }
            }
            return false;
        }


        public List<PointD> Intersect2(LineD ld)
        {
            // Goes through the double overload, which asks for OnFirstLine intersections.
            return Intersect(ld, Epsilon.DefaultValue);
        }

        /// <summary>
        /// Finds where l1 meets the edges, keeping a point only if it lies on both the edge and l1.
        /// pos is scaled by the edge length and pos2 by l1's length, so the tolerance is compared
        /// in length units. With tolerance 1e-4, pos = 1.000005 on an edge of length 10 gives
        /// 10.00005, which IsBetweenInclusive accepts for [0, 10].
        /// </summary>
        public List<PointD> IntersectOnSegment(LineD l1, double tolerance)
        {
            var result = new List<PointD>();
            for (int i = 0; i < PCount; i++)
            {
                var l2 = new LineD(this[i], this[(i + 1) % PCount]);
                var eobj = new EpsilonObj(tolerance);
                if (!l2.Intersection(IntersectionType.Anywhere, l1, out PointD interpt, out double pos, out double pos2))
                {
                    continue;
                }
                var onEdge = eobj.IsBetweenInclusive(pos * l2.Length, 0.0, l2.Length);
                var onLine = eobj.IsBetweenInclusive(pos2 * l1.Length, 0.0, l1.Length);
                if (onEdge && onLine)
                {
                    // A point found on two edges, such as a shared vertex, is kept only once. The
                    // list is then ordered by distance from l1's start.
                    if (result.Contains(interpt))
                        continue;
                    result.Add(interpt);
                }
            }
            result.Sort(SortDistanceHelper.SortDistance(l1.StartPoint));
            return result;
        }

        public List<PointD> Intersect(LineD ld, IntersectionType intersectionType)
        {
            var result = new List<PointD>();
            for (int i = 0; i < PCount; i++)
            {
                var l = new LineD(this[i], this[(i + 1) % PCount]);
                // Keeps each exact intersection point once, in whichever IntersectionType the
                // caller chose, and orders the points by distance from ld's start.
                if (l.Intersection(intersectionType, ld, out PointD interpt))
                {
                    if (result.Contains(interpt))
                        continue;
                    result.Add(interpt);
                }
            }
            result.Sort(SortDistanceHelper.SortDistance(ld.StartPoint));
            return result;
        }
        /// <summary>
        /// Orders points by distance from the reference point, treating distances within 1e-7 as
        /// equal. List.Sort is not stable, so points at equal distance can come out in either
        /// order.
        /// </summary>
        private class SortDistanceHelper : IComparer<PointD>
        {
            private PointD pt;
            private double epsilon = 0.0000001;

            public SortDistanceHelper(PointD refpt)
            {
                this.pt = refpt;
            }

            public int Compare(PointD obj1, PointD obj2)
            {
                PointD pt1 = obj1;
                PointD pt2 = obj2;
                var d1 = pt.Distance(pt1);
                var d2 = pt.Distance(pt2);
                if (Math.Abs(d1 - d2) < this.epsilon)
                    return 0;
                else if (d1 > d2 + this.epsilon)
                    return 1;
                else if (d1 < d2 - this.epsilon)
                    return -1;
                else
                    return 0;
            }

            internal static IComparer<PointD> SortDistance(PointD refpt)
            {
                return new SortDistanceHelper(refpt);
            }
        }

        public List<PointD> Intersect(LineD ld, double tol)
        {
            // Delegates to the IntersectionType overload with OnFirstLine.
            return Intersect(ld, IntersectionType.OnFirstLine);
        }

        /// <summary>
        /// Puts the first vertex at CenterPoint + (Radius, 0), then rotates the same
        /// centre-anchored line NumOfEdges - 1 times by 360 / NumOfEdges degrees, each turn
        /// starting from the previous result. NumOfEdges = 4 gives four vertices 90 degrees apart.
        /// NumOfEdges = 0 makes the step infinite and returns only the first vertex.
        /// </summary>
        public static PolygonD CreateFromCircle(PointD CenterPoint, double Radius, int NumOfEdges)
        {
            PolygonD poly = new PolygonD();
            LineD ld = new LineD(CenterPoint, new PointD(CenterPoint.X + Radius, CenterPoint.Y));
            double angleR = 360.0 / NumOfEdges;
            poly.Add(ld.EndPoint);
            PointD pt1;
            for (int i = 0; i < NumOfEdges - 1; i++)
            {
                ld = ld.RotateLine(angleR, out pt1);
                poly.Add(pt1);
            }
            return poly;
        }
        public static PolygonD CreateFromRectangle(double xLeft, double yLeft, double xWidth, double yWidth)
        {
            PolygonD poly = new PolygonD();
            // Corners are added as (x, y), (x + w, y), (x + w, y + h), (x, y + h). With positive
            // sizes SignedArea is negative, so Direction reports CounterClockwise.
            poly.Add(new PointD(xLeft, yLeft));
            poly.Add(new PointD(xLeft + xWidth, yLeft));
            poly.Add(new PointD(xLeft + xWidth, yLeft + yWidth));
            poly.Add(new PointD(xLeft, yLeft + yWidth));

            return poly;
        }

        public void Serialize(BinaryWriter writer)
        {
            // Writes the format version as an int before the points. Deserialize reads it back to
            // choose a reader, so a layout change needs a new number here and a matching case
            // there.
            writer.Write(1);
            SerializeHelper.SerializeWithTypes(PointList, writer);
        }
        public void Deserialize(BinaryReader reader)
        {
            // Versions other than 1 throw. Version 1 replaces PointList with the stored list
            // rather than appending to it.
            var ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Geometry.PolygonD.Deserialize");
            }
        }
        void DeserializeVer1(BinaryReader reader)
        {
            PointList = SerializeHelper.DeserializeListWithTypes<PointD>(reader);
        }
        /// <summary>
        /// Orders polygons by their first vertex only, through PointD.CompareTo. A null or any
        /// non-PolygonD argument throws ArgumentException, and an empty polygon on either side
        /// throws from the indexer.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is PolygonD)
            {
                var p = obj as PolygonD;
                return this[0].CompareTo(p[0]);
            }
            else
                throw new ArgumentException("Object is not a PolygonD");
        }

        public Point3D Normal()
        {
            // Gives unit +Z for a counterclockwise polygon; Clockwise and Undefined both give -Z.
            if (Direction == PolyDirection.CounterClockwise) return new Point3D(0, 0, 1);
            else return new Point3D(0, 0, -1);
        }
        /// <summary>
        /// Looks the line up among the edges of the clockwise copy with
        /// LineUnDirectionEqualityComparerRounded(3) and returns that edge's NormalVector. A line
        /// that matches no edge gives default(PointD).
        /// </summary>
        public PointD EdgeInwardNormal(LineD line)
        {
            var cwPoly = ReturnClockWise();
            var lines = GetEdgeLines(cwPoly);
            var comparer = new LineUnDirectionEqualityComparerRounded(3);
            var res = lines.Where(e => comparer.Equals(e, line));
            if (!res.Any()) return default;
            return res.FirstOrDefault().NormalVector;
        }

        public bool Overlap(LineD l1)
        {
            return Overlap(l1, Epsilon.Value);
        }
        /// <summary>
        /// True as soon as any edge, the closing edge included, overlaps l1 according to
        /// IsLineOverlap with tol.
        /// </summary>
        public bool Overlap(LineD l1, double tol)
        {
            for (int i = 0; i < PointList.Count; i++)
            {
                var l2 = new LineD(PointList[i], PointList[(i + 1) % PointList.Count]);
                if (l1.IsLineOverlap(tol, l2)) return true;
            }
            return false;
        }
        /// <summary>
        /// 리스트의 마지막 점이 시작점과다르면 리스트에 시작점을 추가하여 반환합니다.
        /// </summary>
        /// <returns></returns>
        public List<PointD> GetCloseList()
        {
            // Always returns a new list. A loop that already ends on its first point is copied as
            // is; otherwise the first point is appended once. An empty polygon throws from First.
            if (PointList.First() == PointList.Last()) return PointList.ToList();
            else return PointList.Concat(PointList.First().Yield()).ToList();
        }
        /// <summary>
        /// Close Loop를 구성하는 각각의 포인트를 (prev, post) 쌍으로 반환합니다.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Tuple<PointD, PointD>> CloseLoopPair()
        {
            var list = GetCloseList();
            return list.Pairwise();
        }

        /// <summary>
        /// Polygon 겹침을 판단합니다.
        /// </summary>
        /// <param name="Poly"></param>
        /// <returns></returns>
        public bool IsPolygonInside(PolygonD Poly)
        {
            // Returns Overlap with Epsilon.Value, so it is true for containment in either
            // direction and for any overlap of positive area.
            return Overlap(Epsilon.Value, Poly);
        }
        /// <summary>
        /// Polygon 겹침을 판단합니다.
        /// </summary>
        /// <param name="tol"></param>
        /// <param name="Poly"></param>
        /// <returns></returns>
        public bool Overlap(double tol, PolygonD Poly)
        {
            // Runs the cheapest tests first: disjoint bounding boxes reject, and containment in
            // either direction accepts. Only then does it run the clipping in IntersectEx, whose
            // first piece must have positive area.
            if (!RectangleD.IsBoundOverlap(RectBound(), Poly.RectBound())) return false;
            if (Contains(Poly, tol)) return true;
            if (Poly.Contains(this, tol)) return true;
            var intersection = Intersect(Poly, tol);
            if (intersection != null && intersection.Area > 0.0) return true;
            return false;
        }

        /// <summary>
        /// line 중 다각형 내부에 있는 구간을 반환합니다.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public List<(PointD pt1, PointD pt2)> GetOverlapRegion(LineD line)
        {
            // Pairs the boundary crossings along line, sorted from its start, into inside
            // intervals; ptPre holds an open interval's start, and each crossing either closes it
            // or opens the next. For the square 2..5 × 2..5 and a line from (0,3) to (8,3), the
            // crossings (2,3) and (5,3) give one interval. A line starting at (3,3) instead opens
            // its interval at the start, and (5,3) closes it.
            var pos = IntersectOnSegment(line, 1e-4);
            var resultList = new List<(PointD pt1, PointD pt2)>();
            PointD? ptPre = default;
            // Only a start strictly inside opens an interval, because a start on the boundary
            // already appears among the crossings.
            if (FullContain(line.StartPoint) == 1)
            {
                ptPre = line.StartPoint;
            }
            for (int j = 0; j < pos.Count; j++)
            {
                var ptpos = pos[j];
                if (ptPre.HasValue)
                {
                    resultList.Add((ptPre.Value, ptpos));
                    ptPre = default;
                }
                else if (!ptPre.HasValue)
                {
                    ptPre = ptpos;
                }
            }
            // An interval still open at the end is closed at line's end point only if that point
            // is strictly inside.
            if (ptPre.HasValue && FullContain(line.EndPoint) == 1)
            {
                resultList.Add((ptPre.Value, line.EndPoint));
            }

            return resultList;
        }
        public void CopyTo(PolygonD target)
        {
            target.CopyFrom(this);
        }

        public void CopyFrom(PolygonD source)
        {
            // The copy is made by Copy.CopyObject from source into this instance; CopyTo calls
            // this on the target.
            Copy.CopyObject(source, this);
        }

        public int CompareTo(PolygonD other)
        {
            return this[0].CompareTo(other[0]);
        }
        public bool Overlap(PolygonD poly, double tol, out double area)
        {
            var list = new List<PolygonD>();
            // Forwards to the four-argument Overlap and discards the list of overlap pieces.
            return Overlap(poly, out area, tol, out list);
        }
        public bool Overlap(PolygonD poly, out double area, out List<PolygonD> OverlapPolys)
        {
            return Overlap(poly, out area, 0.01, out OverlapPolys);
        }
        /// <summary>
        /// If one polygon contains the other, the contained one, the instance itself rather than a
        /// copy, is the only piece and its Area is the area. Otherwise area is the summed Area of
        /// IntersectEx's pieces, and the result is true only when that sum is positive. Disjoint
        /// bounding boxes return false with area 0 and an empty list.
        /// </summary>
        public bool Overlap(PolygonD poly, out double area, double tol, out List<PolygonD> OverlapPolys)
        {
            area = 0;
            OverlapPolys = new List<PolygonD>(2);
            if (!RectangleD.IsBoundOverlap(RectBound(), poly.RectBound())) return false;
            if (Contains(poly, tol))
            {
                area = poly.Area;
                OverlapPolys.Add(poly);
                return true;
            }
            if (poly.Contains(this, tol))
            {
                area = Area;
                OverlapPolys.Add(this);
                return true;
            }

            OverlapPolys = IntersectEx(poly, tol);
            foreach (var overlap in OverlapPolys)
                area += overlap.Area;
            if (area > 0.0) return true;
            return false;
        }

        public PolygonD Subtract(PolygonD polygon)
        {
            // Returns the first piece from SubtractEx, or null when nothing remains.
            var list = SubtractEx(polygon);
            if (list.Count == 0) return null;
            return list[0];
        }
        public List<PolygonD> SubtractEx(PolygonD polygon)
        {
            return SubtractEx(polygon, 1E-2);
        }

        public List<PolygonD> SubtractEx(PolygonD polygon, double tol)
        {
            // With no overlap, the result is a list holding this instance itself. An overlap whose
            // area matches this polygon's area within tol means it is fully covered, and an empty
            // list comes back. Otherwise the remaining pieces are traced.
            var area1 = Area;
            if (!Overlap(polygon, tol, out double area2))
            {
                return new List<PolygonD>() { this };
            }
            else
            {
                EpsilonObj eObj = new EpsilonObj(tol);
                if (eObj.IsValueZero(area1 - area2))
                    return new List<PolygonD>();
            }
            PointD pt;
            List<PointD> EntryPoints = new List<PointD>(); //우리 Point와 폴리곤이 만나는, 폴리곤의 내부에 우리의 점이 위치하는 점
            List<PointD> ExitPoints = new List<PointD>(); ;
            List<PolygonD> Polys = new List<PolygonD>();
            PolygonD sub;
            // inter is this polygon's loop with the crossings inserted, split into entries and
            // exits with IsUnion = true, so the same-edge check is not applied. pts2 is polygon's
            // loop, built the same way but without classification.
            var inter = GetPointsWithIntersections(polygon, out EntryPoints, out ExitPoints, true, tol);
            var pts2 = polygon.GetPointsWithIntersections(this, tol);
            // The lists are corrected in three steps before tracing. ModifySubPoints moves some
            // exits that are own vertices to the entries. Concave vertices of polygon on this
            // polygon's edges move from entries to exits while at least two entries remain.
            // RemoveEntryPoints drops the first of two consecutive entry vertices when the vertex
            // after them is on the right of their edge and inside polygon.
            ModifySubPoints(ExitPoints, EntryPoints, this, polygon);
            if (EntryPoints.Count > 1)
            {
                var pointsC = GetConcavePointsOnEdge(this, polygon);
                foreach (var item in pointsC)
                {
                    if (EntryPoints.Count < 2) break;
                    if (EntryPoints.Contains(item) && !ExitPoints.Contains(item))
                    {
                        EntryPoints.Remove(item);
                        ExitPoints.Add(item);
                    }
                }
            }
            RemoveEntryPoints(EntryPoints, this, polygon);

            // Each pass starts a piece at the first remaining exit and traces it with GetSubtract,
            // going forward on inter. Every exit that ended up in the piece is then removed. The
            // starting exit is always among them, so the loop ends.
            while (ExitPoints.Count > 0)
            {
                sub = new PolygonD();
                pt = ExitPoints[0];
                sub.Add(pt);

                GetSubtract(pt, pt, inter, pts2, EntryPoints, ExitPoints, sub, false);
                Polys.Add(sub);
                for (int i = 0; i < sub.PCount; i++)
                {
                    pt = sub[i];
                    if (ExitPoints.Contains(pt)) ExitPoints.Remove(pt);
                }
            }

            if (Polys.Count > 0) return Polys;

            return Polys;
        }

        /// <summary>
        /// Each call steps one point along pts1, backward when clockwise is true and forward
        /// otherwise, and appends it to subtract. An entry point switches to the other loop, swaps
        /// the roles of Entries and Exits and flips the direction. Reaching start ends the piece
        /// without adding start again. Recursion depth grows by one for every point added.
        /// </summary>
        private void GetSubtract(PointD start, PointD present, List<PointD> pts1, List<PointD> pts2, List<PointD> Entries, List<PointD> Exits, PolygonD subtract, bool clockwise)
        {
            int i = pts1.IndexOf(present);
            PointD next;
            if (clockwise)
                next = pts1.GetPreviousPoint(present);
            else
                next = pts1.GetNextPoint(present);

            if (next.Equals(start))  return;
            if (Entries.Contains(next))
            {
                subtract.Add(next);
                GetSubtract(start, next, pts2, pts1, Exits, Entries, subtract, !clockwise);
                return;
            }
            subtract.Add(next);

            GetSubtract(start, next, pts1, pts2, Entries, Exits, subtract, clockwise);
        }
        /// <summary>
        /// Inserts each exit that is not a vertex of boundary at index 0, which reverses their
        /// order. Exits that are vertices of boundary are appended after them in their original
        /// order.
        /// </summary>
        private List<PointD> SortExitPoints(List<PointD> ExitPoints, PolygonD boundary)
        {
            List<PointD> pointsTemp = new List<PointD>(ExitPoints.Count);
            foreach (PointD item in ExitPoints)
            {
                if (boundary.PointList.Contains(item))
                    pointsTemp.Add(item);
                else
                    pointsTemp.Insert(0, item);
            }
            return pointsTemp;
        }
        private void ModifySubPoints(List<PointD> ExitPoints, List<PointD> EntryPoints, PolygonD thispoly, PolygonD thatpoly)
        {
            var listVertexInter = new List<int>(2);
            var prev = thatpoly.PCount - 1;
            for (int i = 0; i < thatpoly.PCount; prev = i++)
            {
                var a = thatpoly[prev]; var b = thatpoly[i]; var line = new LineD(a, b);
                bool edgeHasEntry = false;
                foreach (var item in EntryPoints)
                {

                    if (line.IsPtWithinLine(item))
                    {
                        edgeHasEntry = true;
                        break;
                    }
                }
                // For each edge of thatpoly that carries an entry point, the index of the first
                // exit on the same edge is recorded. Those exits are kept out of the move below.
                if (edgeHasEntry)
                {
                    for (int j = 0; j < ExitPoints.Count; j++)
                    {
                        var item = ExitPoints[j];
                        if (line.IsPtWithinLine(item))
                        {
                            listVertexInter.Add(j);
                            break;
                        }
                    }
                }
            }

            // Walking from the last index down means removing index i only shifts later indices,
            // which are already done, so the recorded indices stay valid. Unrecorded exits that
            // are vertices of thispoly become entries, but once there was an exit at least one is
            // always left.
            for (int i = ExitPoints.Count - 1; i >= 0; --i)
            {
                if (ExitPoints.Count == 1) return;
                if (listVertexInter.Contains(i)) continue;
                PointD item = ExitPoints[i];
                if (thispoly.PointList.Contains(item))
                {

                    ExitPoints.RemoveAt(i);
                    EntryPoints.Add(item);
                }

            }
        }
        /// <summary>
        /// Returns an empty list when poly2 is not concave by IsConCave. Otherwise each concave
        /// vertex of poly2 that lies within an edge of poly1 is added once per matching edge, so
        /// the same point can appear more than once.
        /// </summary>
        private List<PointD> GetConcavePointsOnEdge(PolygonD poly1, PolygonD poly2)
        {
            var l = new List<PointD>(2);
            if (!poly2.IsConCave) return l;
            var edgesPoly1 = GetEdgeLines(poly1);
            var concaveP2 = GetConcavePoints(poly2);
            foreach (var concavePt2 in concaveP2)
            {
                foreach (var edge1 in edgesPoly1)
                {
                    if (edge1.IsPtWithinLine(concavePt2)) l.Add(concavePt2);
                }
            }
            return l;
        }
        /// <summary>
        /// Edge k runs from vertex k - 1 to vertex k, so the closing edge from the last vertex to
        /// vertex 0 comes first. GetPolyLines instead starts edge k at vertex k.
        /// </summary>
        private List<LineD> GetEdgeLines(PolygonD poly)
        {
            var res = new List<LineD>(2);
            var prev = poly[poly.PCount - 1];
            for (int i = 0; i < poly.PCount; ++i)
            {
                var curr = poly[i];
                res.Add(new LineD(prev, curr));
                prev = curr;
            }
            return res;
        }
        /// <summary>
        /// Collects each middle vertex whose following vertex lies on the right of the line into
        /// it. Unlike IsConCave, no counterclockwise copy is made, so which vertices are picked
        /// depends on the polygon's own winding.
        /// </summary>
        private List<PointD> GetConcavePoints(PolygonD poly)
        {
            int cnt = poly.PCount;
            var res = new List<PointD>(2);
            for (int i = 0; i < cnt; i++)
            {
                PointD lineStart = poly[i];
                PointD lineEnd = poly[(i + 1) % cnt];
                PointD rightPoint = poly[(i + 2) % cnt];
                LineD line = new LineD(lineStart, lineEnd);
                if (line.IsPtOnRightSide(rightPoint))
                    res.Add(lineEnd);
            }
            return res;
        }
        /// <summary>
        /// Only EntryPoints is changed while polytest is walked, so removing prev does not disturb
        /// the loop. The test for next uses polysecond.Contains, which counts boundary points as
        /// inside.
        /// </summary>
        private void RemoveEntryPoints(List<PointD> EntryPoints, PolygonD polytest, PolygonD polysecond)
        {
            PointD prev = polytest[polytest.PCount - 1];
            for (int i = 0; i < polytest.PCount; ++i)
            {
                PointD curr = polytest[i];
                if (EntryPoints.Contains(prev) && EntryPoints.Contains(curr))
                {
                    PointD next = polytest[(i + 1) % polytest.PCount];
                    LineD line = new LineD(prev, curr);
                    if (line.IsPtOnRightSide(next) && polysecond.Contains(next)) EntryPoints.Remove(prev);
                }
                prev = curr;
            }
        }

        /// <summary>
        /// Polygon polygon 겹치는 영역 반환
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public List<PolygonD> IntersectEx(PolygonD polygon)
        {
            return IntersectEx(polygon, Epsilon.Value);
        }
        /// <summary>
        /// Polygon polygon 겹치는 영역 반환
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="tol"></param>
        /// <returns></returns>
        public List<PolygonD> IntersectEx(PolygonD polygon, double tol)
        {
            // The whole clip is a lambda run through Epsilon.WithValue with tol, and the list it
            // returns is the result.
            return Epsilon.WithValue(tol, () =>
            {
                List<PolygonD> Polys = new List<PolygonD>();
                int i;
                PointD pt;
                List<PointD> EntryPoints = new List<PointD>();
                List<PointD> pts2 = new List<PointD>();

                // Chooses the loop the tracing starts from. A concave polygon is preferred when
                // the other is convex. Otherwise polygon is chosen unless this one has at least as
                // many vertices and strictly more area. EntryPoints then holds that whole loop
                // with crossings, EntryPoints2 and ExitPoints2 hold the classified crossings, and
                // pts2 holds the other loop.
                bool thisCon = IsConCave;
                bool polyCon = polygon.IsConCave;
                List<PointD> EntryPoints2, ExitPoints2;

                if (thisCon && !polyCon)
                {
                    EntryPoints = GetPointsWithIntersections(polygon,out EntryPoints2,out ExitPoints2, false, tol);
                    pts2 = polygon.GetPointsWithIntersections(this, tol);
                }
                else if (!thisCon & polyCon)
                {
                    EntryPoints = polygon.GetPointsWithIntersections(this, out EntryPoints2, out ExitPoints2, false, tol);
                    pts2 = GetPointsWithIntersections(polygon, tol);
                }
                else
                {
                    if (PCount >= polygon.PCount)
                    {
                        if (Area > polygon.Area)
                        {
                            EntryPoints = GetPointsWithIntersections(polygon, out EntryPoints2,out ExitPoints2, false, tol);
                            pts2 = polygon.GetPointsWithIntersections(this, tol);
                        }
                        else
                        {
                            EntryPoints = polygon.GetPointsWithIntersections(this, out EntryPoints2, out ExitPoints2, false, tol);
                            pts2 = GetPointsWithIntersections(polygon, tol);
                        }
                    }
                    else
                    {
                        EntryPoints = polygon.GetPointsWithIntersections(this, out EntryPoints2, out ExitPoints2, false, tol);
                        pts2 = GetPointsWithIntersections(polygon, tol);
                    }
                }
                // With more than one entry, concave vertices of polygon lying on this polygon's
                // edges turn from entries into exits. The loop stops before only one entry would
                // be left.
                if (EntryPoints2.Count > 1)
                {
                    var pointsC = GetConcavePointsOnEdge(this, polygon);

                    foreach (var item in pointsC)
                    {
                        if (EntryPoints2.Count < 2) break;
                        if (EntryPoints2.Contains(item) && !ExitPoints2.Contains(item))
                        {
                            EntryPoints2.Remove(item);
                            ExitPoints2.Add(item);
                        }
                    }

                }
                // Each piece starts at the first remaining entry and follows GetClip. The starting
                // entry is always in clip, so each pass removes at least one entry and the loop
                // ends.
                while (EntryPoints2.Count > 0)
                {
                    var clip = new PolygonD();
                    pt = EntryPoints2[0];
                    clip.Add(pt);
                    int count = 0;
                    // A trace that fails (more steps than both point lists hold) stops all further
                    // clipping. Pieces already found are still returned.
                    if (!GetClip(pt, pt, EntryPoints, pts2, EntryPoints2, ExitPoints2, clip, ref count))
                        break;

                    // Only traces with at least three points become pieces.
                    if (clip.PCount > 2) Polys.Add(clip);
                    for (i = 0; i < clip.PCount; ++i)
                    {
                        pt = clip[i];
                        if (EntryPoints2.Contains(pt)) EntryPoints2.Remove(pt);
                    }
                    // Trim runs on the same instance already added to Polys, so the returned piece
                    // loses duplicate and near-collinear points. The entry removal above used the
                    // untrimmed points.
                    clip.Trim();
                }


                return Polys;
            });
        }
        /// <summary>
        /// Builds this polygon's loop with every crossing of polygon's edges inserted in order
        /// along each edge, then labels each crossing as an entry or an exit.
        /// </summary>
        private List<PointD> GetPointsWithIntersections(PolygonD polygon,out List<PointD> EntryPoints, out List<PointD> ExitPoints, bool IsUnion, double tol)
        {
            var result = new List<PointD>();        //링크가 그려지는 좌표들
            var inters = new List<PointD>();        //두 폴리곤이 Intersect 되는 Pos
            List<PointD> lines;                     //두 폴리곤이 Intersect 판명된 라인의 b위치 중 Result에 없는 위치
            var interBuffer=new List<PointD>(2);    //두 폴리곤이 Intersect 판명된 라인의 b 위치중 프로그램 속도 향상을 위한 임시변수
            EntryPoints = new List<PointD>();
            ExitPoints = new List<PointD>();
            inters = new List<PointD>(2);

            // curr trails prev, so the first edge runs from the last vertex to vertex 0. Each edge
            // adds its start vertex and then its own crossings, sorted from that start.
            int prev, curr = PCount - 1;
            for (prev = 0; prev < PCount; curr = prev++)
            {
                lines = new List<PointD>(1);
                var line1 = new LineD(this[curr], this[prev]);

                if (!result.Contains(line1.StartPoint))
                    result.Add(line1.StartPoint);

                int a = polygon.PCount - 1, b;
                for (b = 0; b < polygon.PCount; a = b++)
                {
                    var line2 = new LineD(polygon[a], polygon[b]);
                    PointD point;
                    if (line1.IsIntersectOnLine(line2, out point, tol))
                    {
                        // inters records every crossing once, even one already present in result
                        // as a vertex, so a vertex that the other polygon passes through is
                        // classified too.
                        if (!inters.Contains(point))
                            inters.Add(point);
                        if (!result.Contains(point))
                            lines.Add(point);
                    }
                }
                if (lines.Count > 1)
                    lines = lines.Sort(line1.StartPoint);
                for (b = 0; b < lines.Count; b++)
                {
                    PointD point = lines[b];
                    if (!result.Contains(point)) result.Add(point);
                }

            }
            for (prev = 0; prev < result.Count; prev++)
            {
                PointD point = result[prev];
                if (!inters.Contains(point)) continue;
                PointD point2;
                if (prev == result.Count - 1)
                    point2 = result[0];
                else
                    point2 = result[prev + 1];

                // A crossing is an entry when the next loop point, wrapping from last to first, is
                // inside polygon or on its boundary. For this 0..4 square against a 2..6 square,
                // the loop is (0,4),(0,0),(4,0),(4,2),(4,4),(2,4). Here (4,2) is an entry because
                // (4,4) is inside, and (2,4) is an exit because (0,4) is not.
                bool isEntry = polygon.Contains(point2);
                if (isEntry && !IsUnion)
                {
                    // For intersection (IsUnion false), a crossing whose next loop point lies on
                    // the same edge of polygon is turned into an exit.
                    if (LocatedOnSameEdge(polygon, point, point2)) isEntry = false;
                }
                if (isEntry)
                {
                    if (!EntryPoints.Contains(point)) EntryPoints.Add(point);
                }
                else
                {
                    if (!ExitPoints.Contains(point)) ExitPoints.Add(point);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the same loop without classification, for use as pts2 by the tracers. A crossing
        /// already in result, or already found on the current edge, is skipped.
        /// </summary>
        private List<PointD> GetPointsWithIntersections(PolygonD polygon, double tol)
        {
            var result = new List<PointD>();        //링크가 그려지는 좌표들
            List<PointD> lines;                     //두 폴리곤이 Intersect 판명된 라인의 b위치 중 Result에 없는 위치

            int prev, curr = PCount - 1;
            for (prev = 0; prev < PCount; curr = prev++)
            {

                var line1 = new LineD(this[curr], this[prev]);

                if (!result.Contains(line1.StartPoint))
                    result.Add(line1.StartPoint);

                lines = new List<PointD>();

                int a = polygon.PCount - 1, b;
                for (b = 0; b < polygon.PCount; a = b++)
                {
                    var line2 = new LineD(polygon[a], polygon[b]);
                    PointD point;
                    if (line1.IsIntersectOnLine(line2, out point, tol))
                    {
                        if (!result.Contains(point) && !lines.Contains(point))
                            lines.Add(point);
                    }
                }
                if (lines.Count > 0)
                {
                    lines = lines.Sort(line1.StartPoint);
                    for (b = 0; b < lines.Count; b++)
                    {
                        PointD point = lines[b];
                        result.Add(point);
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Like GetSubtract, but only forward. Hitting an exit swaps lists and roles. The counter
        /// stops the recursion once it passes the total point count of both lists, to prevent
        /// endless loops on inputs that don't match up.
        /// </summary>
        private bool GetClip(PointD start, PointD present, List<PointD> pts1, List<PointD> pts2, List<PointD> Entries, List<PointD> Exits, PolygonD clip, ref int count)
        {
            count++;
            // count is shared across the whole recursion through ref. The limit pts1.Count +
            // pts2.Count is the same whichever way round the lists are passed, so any trace longer
            // than both loops together is abandoned with false.
            if (count > pts1.Count + pts2.Count) return false;
            int i = pts1.IndexOf(present);
            PointD next = pts1.GetNextPoint(present);
            if (next.Equals(start)) return true;

            if (Exits.Contains(next))
            {
                clip.Add(next);
                if (!GetClip(start, next, pts2, pts1, Exits, Entries, clip, ref count)) return false;
            }
            else
            {
                clip.Add(next);
                if (!GetClip(start, next, pts1, pts2, Entries, Exits, clip, ref count)) return false;
            }
            return true;
        }

        /// <summary>
        /// Offsets every edge with ParallelLine(distance) and makes each new vertex where the
        /// offset edges before and after it meet, so output vertex k belongs to input vertex k.
        /// shrink only flips the sign of distance.
        /// </summary>
        public PolygonD Resize(double distance, bool shrink)
        {
            if (shrink) distance = -distance;

            int i, j = PointList.Count() - 1;
            PolygonD offset = new PolygonD();

            LineD ln, prevLine = LineD.Empty;
            // A closing vertex equal to vertex 0 is removed from this polygon's own PointList, not
            // from a copy, before the offset is built.
            if (this[j] == this[0])
            {
                PointList.RemoveAt(j);
                j--;
            }
            LineD lastLine = new LineD(this[j], this[0]);
            lastLine = lastLine.ParallelLine(distance);
            ln = lastLine;
            for (i = 0; i < PointList.Count() - 1; i++)
            {
                prevLine = new LineD(this[i], this[i + 1]);
                prevLine = prevLine.ParallelLine(distance);
                // When two consecutive offset edges are parallel and the first ends where the
                // second starts, that shared point is used. If they are neither joined nor meet
                // according to IntersectAny, the vertex is skipped and the result has fewer
                // points.
                if (ln.IsLineParallel(prevLine) && ln.EndPoint.Equals(prevLine.StartPoint))
                    offset.Add(ln.EndPoint);
                else if (ln.IntersectAny(prevLine, out PointD pt))
                    offset.Add(pt);
                ln = prevLine;
                j = i;
            }
            // For a four-vertex square the loop yields vertices 0 to 2 from the pairs (last edge,
            // edge 0), (edge 0, edge 1) and (edge 1, edge 2). This step adds vertex 3 from (edge
            // 2, last edge).
            if (ln.IsLineParallel(lastLine) && ln.EndPoint.Equals(lastLine.StartPoint))
                offset.Add(ln.EndPoint);
            else if (ln.IntersectAny(lastLine, out PointD pt1))
                offset.Add(pt1);
            return offset;
        }
        /// <summary>
        /// In-place version without the shrink flag. Fewer than three vertices are left alone, and
        /// PointList is replaced only at the end, so every offset edge is built from the original
        /// points.
        /// </summary>
        public void Resize(double distance)
        {
            if (PointList.Count < 3) return;
            int i, j = PointList.Count - 1;
            LineD ln, prevLine = LineD.Empty;

            if (this[j] == this[0])
            {
                PointList.RemoveAt(j);
                j--;
            }
            LineD lastLine = new LineD(this[j], this[0]);
            lastLine = lastLine.ParallelLine(distance);
            ln = lastLine;
            PointD pt1;
            var tempList = new List<PointD>();
            for (i = 0; i < PointList.Count - 1; i++)
            {
                prevLine = new LineD(this[i], this[i + 1]);
                prevLine = prevLine.ParallelLine(distance);
                if (ln.IsLineParallel(prevLine) && ln.EndPoint.Equals(prevLine.StartPoint))
                    tempList.Add(ln.EndPoint);
                else if (ln.IntersectAny(prevLine, out pt1))
                    tempList.Add(pt1);
                ln = prevLine;
                j = i;
            }
            if (ln.IsLineParallel(lastLine) && ln.EndPoint.Equals(lastLine.StartPoint))
                tempList.Add(ln.EndPoint);
            else if (ln.IntersectAny(lastLine, out pt1))
                tempList.Add(pt1);
            PointList.Clear();
            PointList.AddRange(tempList);
        }

        /// <summary>
        /// 겹치는 변이 맞닿아 있으면 True 하나의 점만 맞닿아 있으면 False 반환
        /// </summary>
        /// <param name="polygon">target polygon</param>
        /// <returns></returns>
        public bool IsEdgeTouching(PolygonD polygon)
        {
            // Any vertex of either polygon strictly inside the other returns false at once.
            // Otherwise the result is whether both ends of some edge of one polygon lie, within
            // 0.1, on an edge of the other, checked in both directions.
            bool bOverlapEdge = false;
            int prev = PCount - 1;
            PointD p2 = this[prev];
            if (polygon.ContainsEx(p2)) return false;
            for (int i = 0; i < PCount; i++, prev++)
            {
                PointD p = this[i];
                if (polygon.ContainsEx(p)) return false;
                var line = new LineD(p2, p);
                if (!bOverlapEdge)
                {
                    if (EdgeOnLine(line, polygon)) bOverlapEdge = true;
                }
                p2 = p;
            }
            p2 = polygon[polygon.PCount - 1];
            if (ContainsEx(p2)) return false;
            for (int i = 0; i < polygon.PCount; i++, prev++)
            {
                PointD p = polygon[i];
                if (ContainsEx(p)) return false;
                var line = new LineD(p2, p);
                if (!bOverlapEdge)
                {
                    if (EdgeOnLine(line, this)) bOverlapEdge = true;
                }
                p2 = p;
            }
            return bOverlapEdge;
        }
        /// <summary>
        /// True when both ends of one edge of poly lie on line within 0.1, as IsPointOnLine judges.
        /// </summary>
        private bool EdgeOnLine(LineD line, PolygonD poly)
        {
            int prev = poly.PCount - 1;
            double pos;
            PointD p2 = poly[prev];
            for (int i = 0; i < poly.PCount; i++)
            {
                PointD p = poly[i];
                if (line.IsPointOnLine(p2, 0.1, out pos) && line.IsPointOnLine(p, 0.1, out pos)) return true;
                p2 = p;
            }
            return false;
        }

        public IEnumerator<PointD> GetEnumerator()
        {
            // Enumerates PointList directly, so adding or removing vertices during a foreach over
            // the polygon makes the list enumerator throw.
            return PointList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool IsPolylineCrossing(PolyLineD polyLine)
        {
            // contains is a deferred query, so each Contains(1) or Contains(-1) call below runs
            // FullContain over the points again.
            var contains = polyLine.Points.Select(p => FullContain(p));
            // A point strictly inside together with a point strictly outside settles the result at
            // once.
            if (contains.Contains(1) && contains.Contains(-1))
                return true;
            foreach (var ld in polyLine.Lines)
            {
                // With tolerance 0, any segment that meets the boundary, even one that only
                // touches it, also counts as crossing.
                if (IntersectOnSegment(ld, 0.0).Any())
                    return true;
            }
            foreach (var ld in polyLine.Lines)
            {
                // Reached only when no segment meets an edge. A segment contained off the
                // boundary, or one Intersect reports, then counts only if some point lies outside.
                if (Contains(ld, out bool onB) && contains.Contains(-1) && !onB)
                    return true;
            }
            foreach (var ld in polyLine.Lines)
            {
                if (Intersect(ld) && contains.Contains(-1))
                    return true;
            }
            return false;
        }

        public bool IsPolylineInside(PolyLineD polyLine)
        {
            // Applies the same tests as IsPolylineCrossing without requiring an outside point: a
            // point strictly inside, any boundary contact, a segment inside off the boundary, or a
            // clipped piece that is not along one edge returns true.
            if (polyLine.Points.Select(p => FullContain(p)).Any(c => c == 1))
                return true;
            foreach (var ld in polyLine.Lines)
            {
                if (IntersectOnSegment(ld, 0.0).Any())
                    return true;
            }
            foreach (var ld in polyLine.Lines)
            {
                if (Contains(ld, out bool onB) && !onB)
                    return true;
            }
            foreach (var ld in polyLine.Lines)
            {
                if (Intersect(ld))
                    return true;
            }
            return false;
        }

        public PolygonD Rotate(double angleR)
        {
            // Rotates about the centroid, with angleR in radians as in the two-argument overload.
            return Rotate(Centroid, angleR);
        }

        public void Move(PointD offset)
        {
            // Shifts every vertex in place; Translate returns a moved copy instead.
            for (int i = 0; i < PointList.Count; i++)
            {
                PointList[i] += offset;
            }
        }

        public List<int> FindOverlapIndex(LineD lineD)
        {
            // Returns indices into GetPolyLines, where edge i runs from vertex i to vertex i + 1
            // with wrap-around, of the edges that overlap lineD within 0.1.
            List<int> overlaps = new List<int>();
            var polyLineList = GetPolyLines();
            for (int i = 0; i < polyLineList.Count; i++)
            {
                if (polyLineList[i].IsLineOverlap(0.1, lineD))
                {
                    overlaps.Add(i);
                }
            }
            return overlaps;
        }

        public PolyLineD GetPolyLineD()
        {
            var pl = new PolyLineD(PointList);
            // Closes the polyline by adding vertex 0 once more to pl.Points. An empty polygon
            // throws from First.
            pl.Points.Add(PointList.First());
            return pl;
        }

        public List<LineD> GetPolyLines()
        {
            List<LineD> lines = new List<LineD>();
            // Produces one edge per vertex, with the closing edge last. A single vertex gives one
            // zero-length line from itself to itself.
            for(int i = 0; i < PointList.Count; i++)
            {
                var line = new LineD(PointList[i], PointList[(i + 1) % PointList.Count]);
                lines.Add(line);
            }
            return lines;
        }

        public List<PointD[]> BreakIntoTriangles()
        {
            List<PointD[]> list;
            // Fewer than three vertices give no triangles.
            if (PointList.Count < 3) list = new List<PointD[]>();
            else
            {
                // A vertex angle of exactly 0 or a self-intersection sends the polygon straight to
                // the Gpc tristrip route. Otherwise TriangulationAlgo2 is tried first, and any
                // exception it throws falls back to Gpc.
                if (PolyAngleR().Any(a => a == 0) || IsSelfIntersect())
                {
                    list = BreakIntoTriangles2();
                    return list;
                }
                try
                {
                    list = BreakIntoTriangles3();
                }
                catch
                {
                    list = BreakIntoTriangles2();
                }
            }

            return list;
        }
        private List<PointD[]> BreakIntoTriangles3()
        {
            // Hands the vertex array to TriangulationAlgo2 and keeps each triangle's Points array.
            var poly = new TriangulationAlgo2.Polygon(PointList.ToArray());
            var list = poly.Triangulate();
            return list.Select(tri => tri.Points).ToList();
        }
        private List<PointD[]> TriStripToTriangle(VertexList vertexList)
        {
            var res = new List<PointD[]>();
            // Each window of three consecutive strip vertices forms one triangle, so n vertices
            // give n - 2 triangles: five give (0,1,2), (1,2,3) and (2,3,4). Fewer than three give
            // none. The order is kept as is, so consecutive triangles alternate in winding, as is
            // usual for strips.
            for (int i = 0; i < vertexList.NofVertices - 2; i++)
            {
                var v0 = vertexList.Vertex[i];
                var v1 = vertexList.Vertex[i + 1];
                var v2 = vertexList.Vertex[i + 2];
                res.Add(new PointD[] { new PointD(v0.X, v0.Y), new PointD(v1.X, v1.Y), new PointD(v2.X, v2.Y) });
            }
            return res;
        }

        private List<PointD[]> TriStripToTriangle(Tristrip tristrip)
        {
            // Flattens the triangles of every strip in the tristrip into one list.
            return tristrip.Strip.SelectMany(tri => TriStripToTriangle(tri)).ToList();
        }
        private List<PointD[]> BreakIntoTriangles2()
        {
            // Passes this polygon to Gpc as a single non-hole contour and converts the tristrip
            // Gpc returns.
            var poly = GetGpcPoly(this);
            var tristrip = poly.ToTristrip();
            return TriStripToTriangle(tristrip);
        }

        public LineD GetPrevLine(LineD l1)
        {
            // GetPrevLine here names the static two-argument helper, the overload that matches
            // Func<LineD, PolygonD, LineD?>.
            return GetConnectedLine(l1, GetPrevLine);
        }
        public LineD GetNextLine(LineD l1)
        {
            return GetConnectedLine(l1, GetNextLine);
        }
        /// <summary>
        /// Looks the edge up in the counterclockwise copy first and, if that fails, in the
        /// clockwise copy. For a polygon with a defined winding the two copies run in opposite
        /// orders, so l1 can match in either direction as long as LineD == accepts it. The returned
        /// line follows the copy that matched. A line that matches no edge throws.
        /// </summary>
        private LineD GetConnectedLine(LineD l1, Func<LineD, PolygonD, LineD?> connectedLineDefinition)
        {
            var polyCounter = ReturnCounterClockWise();
            var next = connectedLineDefinition(l1, polyCounter);
            if (next != null)
            {
                return next.Value;
            }
            else
            {
                var polyClock = ReturnClockWise();
                var next2 = connectedLineDefinition(l1, polyClock);
                if (next2 != null)
                    return next2.Value;
                else
                    throw new Exception("Line not in polygon");
            }
        }

        /// <summary>
        /// Finds edge i, from vertex i to vertex i + 1, and returns edge i + 1, with both indices
        /// wrapped. On a square with edges e0 to e3, e3 gives e0.
        /// </summary>
        private static LineD? GetNextLine(LineD l1, PolygonD polyCounter)
        {
            for (int i = 0; i < polyCounter.PCount; i++)
            {
                var l = new LineD(polyCounter[i], polyCounter[(i + 1) % polyCounter.PCount]);
                if (l1 == l)
                    return new LineD(polyCounter[(i + 1) % polyCounter.PCount], polyCounter[(i + 2) % polyCounter.PCount]);
            }
            return null;
        }
        /// <summary>
        /// Returns edge i - 1, wrapped by adding PCount before the modulo, so e0 gives the edge
        /// from the last vertex to vertex 0.
        /// </summary>
        private static LineD? GetPrevLine(LineD l1, PolygonD polyCounter)
        {
            for (int i = 0; i < polyCounter.PCount; i++)
            {
                var l = new LineD(polyCounter[i], polyCounter[(i + 1) % polyCounter.PCount]);
                if (l1 == l)
                    return new LineD(polyCounter[(i - 1 + polyCounter.PCount) % polyCounter.PCount], polyCounter[i]);
            }
            return null;
        }


        /// <summary>
        /// The argument's PolyHoles is the receiver and this polygon's is passed in; tolerance is
        /// forwarded unchanged.
        /// </summary>
        public List<PolyHoles> Union(PolygonD polygonD, double tolerance)
        {
            var polyHoles1 = new PolyHoles(polygonD);
            var polyHoles2 = new PolyHoles(this);
            return polyHoles1.Union(polyHoles2, tolerance);
        }

        public List<PolyHoles> SubstractGpc(PolygonD polygonD)
        {
            return SubstractGpc(polygonD, Epsilon.Value);
        }

        /// <summary>
        /// Uses the same order: polygonD's PolyHoles calls SubstractGpc with this polygon's, so
        /// which operand is taken away is decided by PolyHoles.SubstractGpc.
        /// </summary>
        public List<PolyHoles> SubstractGpc(PolygonD polygonD, double tolerance)
        {
            var polyHoles1 = new PolyHoles(polygonD);
            var polyHoles2 = new PolyHoles(this);
            return polyHoles1.SubstractGpc(polyHoles2, tolerance);
        }

        /// <summary>
        /// Clips this polygon as the subject against polygonD, each passed as one non-hole contour.
        /// Every result contour becomes a counterclockwise PolygonD; ContourIsHole of the result is
        /// not consulted.
        /// </summary>
        public List<PolygonD> IntersectGpc(PolygonD polygonD, double tolerance)
        {
            var poly1 = GetGpcPoly(polygonD);
            var poly2 = new Gpc.Polygon()
            {
                ContourIsHole = new bool[] { false },
                Contour = new VertexList[] { new VertexList(PointList) }
            };
            var result = poly2.Clip(GpcOperation.Intersection, poly1, tolerance);
            return result.Contour.Select(vertList => GetPolyD(vertList).ReturnCounterClockWise()).ToList();
        }

        private static Gpc.Polygon GetGpcPoly(PolygonD polygonD)
        {
            return new Gpc.Polygon()
            {
                ContourIsHole = new bool[] { false },
                Contour = new VertexList[] { new VertexList(polygonD.PointList) }
            };
        }

        /// <summary>
        /// Throws unless IsPolygonInside reports an overlap. The union's first contour is taken as
        /// the outer boundary and made counterclockwise, and every later contour becomes a
        /// clockwise hole, all wrapped in one PolyHoles.
        /// </summary>
        private List<PolyHoles> NaiveUnion(PolygonD polygonD, double tolerance)
        {
            if (!IsPolygonInside(polygonD))
                throw new Exception("Must have intersection if want to union");
            var poly1 = new Gpc.Polygon()
            {
                ContourIsHole = new bool[] { true },
                Contour = new VertexList[] { new VertexList(polygonD.PointList) }
            };
            var poly2 = new Gpc.Polygon()
            {
                ContourIsHole = new bool[] { true },
                Contour = new VertexList[] { new VertexList(PointList) }
            };
            var result = poly2.Clip(GpcOperation.Union, poly1, tolerance);
            var polyExt = result.Contour[0];
            var polyExtResult = GetPolyD(polyExt).ReturnCounterClockWise();
            var polyintResult = new List<PolygonD>();
            for (int i = 1; i < result.Contour.Count(); i++)
            {
                VertexList vertList = result.Contour[i];
                var polyt = GetPolyD(vertList);
                polyintResult.Add(polyt.ReturnClockWise());
            }
            return new List<PolyHoles>() { new PolyHoles(polyExtResult, polyintResult) };
        }

        /// <summary>
        /// Copies each Gpc vertex's X and Y into a new PolygonD in contour order.
        /// </summary>
        private static PolygonD GetPolyD(VertexList vertexList)
        {
            var polyD = new PolygonD();
            for (int i = 0; i < vertexList.Vertex.Count(); i++)
            {
                polyD.Add(vertexList.Vertex[i].X, vertexList.Vertex[i].Y);
            }
            return polyD;
        }
    }
}
