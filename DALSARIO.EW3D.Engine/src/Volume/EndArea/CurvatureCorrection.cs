/*
 * Computes a curvature correction to end-area volumes for a segment whose two cross-section lines
 * meet when extended. Their intersection serves as the centre of curvature, and every cut and fill
 * polygon of both sections gets a radial range of plan distances from it. Calculate sweeps both
 * sorted ranges together in strips and clips each current polygon between two vertical planes. For
 * each piece it adds segment length over twice the mean radius, times area, times the centroid's
 * offset from that radius, to the fill or cut total. FindIntersection must run first, because
 * Radius and GetEccentricity read the intersection and lines it stores.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Volume.EndArea
{
    public class CurvatureCorrection
    {
        private readonly EndAreaSegment _segment;
        private readonly CutLineAreaData _from;
        private readonly CutLineAreaData _to;
        private readonly string _bMark;
        /// <summary>
        /// Set by FindIntersection and reoriented by Calculate; _line1 pairs with the _from section
        /// and _line2 with the _to section.
        /// </summary>
        private LineD _line1;
        private LineD _line2;
        private PointD _intersection;

        public CurvatureCorrection(EndAreaSegment segment, CutLineAreaData a1, CutLineAreaData a2, string boundaryMark)
        {
            _bMark = boundaryMark;
            _segment = segment;
            _from = a1;
            _to = a2;
        }


        /// <summary>
        /// Intersects the two section lines as unbounded lines. If the distance from the
        /// intersection to the first line's segment is 1e+100 or more, it is treated as no usable
        /// intersection, and Calculate then returns zero areas.
        /// </summary>
        private bool FindIntersection()
        {
            _line1 = _segment.From.Line;
            _line2 = _segment.To.Line;

            if (!_line1.IntersectAny(_line2, out _intersection))
            {
                return false;
            }

            var dist = _line1.DistToLineSegment(_intersection);
            if (dist >= 1e+100)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mean of the plan distances from the intersection to each line's midpoint, e.g. 10 and 14
        /// give 12. Reversing a line in Calculate leaves its midpoint, and so this value,
        /// unchanged.
        /// </summary>
        double Radius
        {
            get
            {
                var r1 = _intersection.Distance(_line1.MidPoint);
                var r2 = _intersection.Distance(_line2.MidPoint);
                return (r1 + r2) / 2;
            }
        }

        public CutLineAreas Calculate()
        {
            if (!FindIntersection())
            {
                return new CutLineAreas(_bMark, 0, 0, 0);
            }

            // Reverses any line whose mapped intersection position is past 0.5, so its start is
            // the end nearer the intersection. UnitVector then points away from the intersection,
            // and the positive distances passed to GetSplitPlane run outward along the line.
            if (_line1.MapPointToLinePos(_intersection) > 0.5)
            {
                _line1 = _line1.Reverse();
            }

            if (_line2.MapPointToLinePos(_intersection) > 0.5)
            {
                _line2 = _line2.Reverse();
            }

            var d1 = GetDistances(_from, _intersection);
            var d2 = GetDistances(_to, _intersection);

            // An index of -1 means the sweep has not yet reached that list's first polygon. Only
            // the list whose first Near is smaller starts at 0, and both do on a tie.
            int i = -1;
            int j = -1;

            // First() below and d1[0] or d2[0] in the loop need both lists non-empty, so a section
            // with no cut or fill shape yields zero.
            if (d1.Count == 0 || d2.Count == 0)
            {
                return new CutLineAreas(_bMark, 0, 0, 0);
            }

            if (d1.First().Near <= d2.First().Near)
            {
                i++;
            }

            if (d1.First().Near >= d2.First().Near)
            {
                j++;
            }

            double totalCut = 0;
            double totalFill = 0;

            // Each pass handles one radial strip from..to in which the current polygon of each
            // list stays the same. It then advances any index whose polygon ends at to, or starts
            // a list once to reaches its first Near.
            while (i < d1.Count || j < d2.Count)
            {
                PolyContainer p1 = null;
                PolyContainer p2 = null;

                if (i >= 0 && i < d1.Count)
                {
                    p1 = d1[i];
                }

                if (j >= 0 && j < d2.Count)
                {
                    p2 = d2[j];
                }

                // When neither list has a current polygon, the whole calculation returns zero and
                // totals already accumulated are dropped.
                if (p1 == null && p2 == null)
                {
                    return new CutLineAreas(_bMark, 0, 0, 0);
                }

                var from = GetLowerBound(d1, d2, i, j, p1, p2);
                var to = GetUpperBound(d1, d2, i, j, p1, p2);

                // Strips of 0.1 or less add no volume, but the indices below still advance past
                // them.
                if (Math.Abs(to - from) > 0.1)
                {
                    double area1 = 0;
                    double area2 = 0;
                    double ecc1 = 0;
                    double ecc2 = 0;

                    if (p1 != null)
                    {
                        var poly = ClipPoly(_line1, p1, to, from);
                        if (poly != null && !poly.IsDenegerated())
                        {
                            area1 = poly.Area();

                            if (area1 != 0)
                            {
                                ecc1 = GetEccentricity(poly);
                            }
                        }
                    }

                    if (p2 != null)
                    {
                        var poly = ClipPoly(_line2, p2, to, from);
                        if (poly != null && !poly.IsDenegerated())
                        {
                            area2 = poly.Area();

                            if (area2 != 0)
                            {
                                ecc2 = GetEccentricity(poly);
                            }
                        }
                    }

                    // areaRatio is the share of the strip's volume booked as fill. If p1 is
                    // missing, or is fill with no area on the p2 side, or is cut with no area of
                    // its own, everything goes to the kind of p1 (or p2). A cut paired with a fill
                    // splits by fill area over cut area, e.g. fill 2 and cut 4 give 0.5, and two
                    // of the same kind go wholly to that kind.
                    double areaRatio;
                    if (p1 == null ||
                        (area2 == 0 && !p1.IsCut) ||
                        (area1 == 0 && p1.IsCut))
                    {
                        areaRatio = (p1 ?? p2).IsCut ? 0 : 1;
                    }
                    else if (p1 != null && p2 != null && p1.IsCut != p2.IsCut)
                    {
                        var ratio = area1 / area2;
                        areaRatio = p1.IsCut ? 1 / ratio : ratio;
                    }
                    else
                    {
                        areaRatio = p1.IsCut ? 0 : 1;
                    }

                    // Example: length 6 and radius 12 give 0.25, so a piece of area 8 whose
                    // centroid lies 1.5 beyond the mean radius adds 0.25 × 8 × 1.5 = 3. Pieces
                    // inside the mean radius have negative eccentricity and lower the total.
                    double ratio2 = _segment.Length / (2 * Radius);
                    var volume = ratio2 * (area1 * ecc1 + area2 * ecc2);
                    totalFill += areaRatio * volume;
                    totalCut += (1 - areaRatio) * volume;
                }

                // An index moves on only when the strip ended exactly at its polygon's Far. The
                // exact comparison holds because GetUpperBound took to from that same Far value.
                if (i >= 0)
                {
                    if (to == p1?.Far)
                    {
                        i++;
                    }
                }

                // A list not yet started joins once the strip reaches its first Near, which
                // GetUpperBound used as the cap.
                if (i < 0 && to >= d1[0].Near)
                {
                    i++;
                }

                if (j >= 0)
                {
                    if (to == p2?.Far)
                    {
                        j++;
                    }
                }

                if (j < 0 && to >= d2[0].Near)
                {
                    j++;
                }
            }

            return new CutLineAreas(_bMark, totalCut, totalFill, 0);
        }

        /// <summary>
        /// Plan distance of the clipped piece's centroid from the intersection, minus the mean
        /// radius. For example, a centroid at 13.5 with radius 12 gives 1.5, and the result is
        /// negative when the centroid lies inside the radius.
        /// </summary>
        private double GetEccentricity(Polygon3D poly)
        {
            var centroid = poly.Centroid();
            var dist = centroid.ToPointD().Distance(_intersection);
            return dist - Radius;

        }

        /// <summary>
        /// Splits by the vertical plane at distance from and keeps the second piece Split returns,
        /// then splits that by the plane at to and keeps the first piece. Calculate uses the result
        /// as the polygon's part within the strip. A null piece after the first split returns null,
        /// which Calculate counts as no area.
        /// </summary>
        private Polygon3D ClipPoly(LineD line, PolyContainer container, double to, double from)
        {
            var plane = GetSplitPlane(line, _intersection, from);
            if (double.IsNaN(plane.D))
            {
                GetSplitPlane(line, _intersection, from);
            }
            var other = container.Poly.Split(plane).Item2;

            if (other == null)
            {
                return null;
            }

            var plane2 = GetSplitPlane(line, _intersection, to);
            other = other.Split(plane2).Item1;
            return other;
        }

        /// <summary>
        /// The strip starts at the larger Near of the current polygons. A list already past its end
        /// contributes its last Far instead, so the strip never begins before that list's last
        /// polygon ends.
        /// </summary>
        private static double GetLowerBound(List<PolyContainer> d1, List<PolyContainer> d2, int i, int j, PolyContainer one, PolyContainer two)
        {
            var ret = Math.Max(one?.Near ?? double.NegativeInfinity, two?.Near ?? double.NegativeInfinity);

            if (i == d1.Count)
            {
                ret = Math.Max(ret, d1.Last().Far);
            }

            if (j == d2.Count)
            {
                ret = Math.Max(ret, d2.Last().Far);
            }

            return ret;
        }

        /// <summary>
        /// The strip ends at the smaller Far of the current polygons, capped by the first Near of
        /// any list not yet started. Example: a current Far of 20 and the other list's first Near
        /// of 15 give 15.
        /// </summary>
        private static double GetUpperBound(List<PolyContainer> d1, List<PolyContainer> d2, int i, int j, PolyContainer one, PolyContainer two)
        {
            var ret = Math.Min(one?.Far ?? double.PositiveInfinity, two?.Far ?? double.PositiveInfinity);

            if (i == -1)
            {
                ret = Math.Min(ret, d1[0].Near);
            }

            if (j == -1)
            {
                ret = Math.Min(ret, d2[0].Near);
            }

            return ret;
        }

        /// <summary>
        /// Places a point at distance from along the line, measured from the intersection, at
        /// height zero. It builds the plane through that point, the direction of the line returned
        /// by PerpendicularLine, and straight up, which gives a vertical plane. Distances to the
        /// line start under 0.001 are snapped to 0 before being passed to PerpendicularLine.
        /// </summary>
        private static Plane3D GetSplitPlane(LineD line1, PointD intersection, double from)
        {
            var zero = new Point3D(intersection + (line1.UnitVector() * from), 0);

            var distStart = line1.StartPoint.Distance(zero.ToPointD());

            if (distStart < 0.001)
            {
                distStart = 0;
            }

            var one = zero + new Point3D(line1.PerpendicularLine(distStart, 1).UnitVector(), 0);
            var two = zero + new Point3D(0, 0, 1);

            return new Plane3D(zero, one, two);
        }

        /// <summary>
        /// Wraps every cut shape, then every fill shape, with the least and greatest plan distance
        /// of its vertices from reference, and sorts them by Near. OrderBy is stable, so on equal
        /// Near a cut stays before a fill. Each shape must be a Polygon3D with at least one vertex,
        /// or the cast or Min throws.
        /// </summary>
        private List<PolyContainer> GetDistances(CutLineAreaData data, PointD reference)
        {
            var ret = new List<PolyContainer>();

            foreach (var cut in data.CutShapes)
            {
                var p3d = (Polygon3D)cut;
                var intermediate = p3d.PtList.Select(p => p.ToPointD().Distance(reference));
                ret.Add(new PolyContainer(p3d, intermediate.Min(), intermediate.Max(), true));
            }

            foreach (var fill in data.FillShapes)
            {
                var p3d = (Polygon3D)fill;
                var intermediate = p3d.PtList.Select(p => p.ToPointD().Distance(reference));
                ret.Add(new PolyContainer(p3d, intermediate.Min(), intermediate.Max(), false));
            }

            return ret.OrderBy(d => d.Near).ToList();
        }

        /// <summary>
        /// Near and Far bound the shape's vertices radially from the intersection, and IsCut
        /// separates cut shapes from fill shapes.
        /// </summary>
        class PolyContainer
        {
            public Polygon3D Poly { get; }
            public double Near { get; }
            public double Far { get; }
            public bool IsCut { get; }

            public PolyContainer(Polygon3D poly, double near, double far, bool isCut)
            {
                Poly = poly;
                Near = near;
                Far = far;
                IsCut = isCut;
            }
        }
    }
}
