/*
 * Models one planar slope face between a top and a bottom 3D line, and tracks the part of that
 * face still present as a list of 2D plan polygons. The constructors fit the plane and the initial
 * quadrilateral, and InitAllowedTopLines can rebuild the area from allowed top segments and clip
 * it against neighbouring bounds. RemovePoly and RemoveLine carve areas out: each removed top
 * segment sweeps a strip down to the extended bottom line, subtracts it from the polygons and
 * raises BottomLineRemoved with the matching bottom segment. A part built from a previous part
 * uses that part's bottom line as its top and subscribes to its event, so removals cascade down a
 * chain of faces. GetResultPolies lifts whatever remains back onto the plane.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    partial class PlanePart
    {
        private readonly Line3D _topLine;
        private readonly Line3D _bottomLine;
        private readonly Line3D _slopeLine;

        public readonly Plane3D Plane;
        public readonly bool IsCutSlope;

        /// <summary>
        /// Remaining face area in plan (XY). Every removal method rewrites this list, and
        /// GetResultPolies reads it.
        /// </summary>
        internal List<IPolygonD> _polies;
        private readonly PlanePartBounds _bounds;

        public readonly SlopeDirection SlopeDir;

        /// <summary>
        /// The top line's endpoints dropped to 2D.
        /// </summary>
        public (PointD, PointD) TopPts => (_topLine.StartPoint.ToPointD(), _topLine.EndPoint.ToPointD());
        /// <summary>
        /// The vectors from the top line to the bottom line at the start end and at the finish end.
        /// </summary>
        public Point3D StartDirection => _bottomLine.StartPoint - _topLine.StartPoint;
        public Point3D EndDirection => _bottomLine.EndPoint - _topLine.EndPoint;

        /// <summary>
        /// Holds only the given polygons. Plane, the lines and _bounds keep their default values.
        /// </summary>
        public PlanePart(List<PolygonD> polies)
        {
            _polies = new List<IPolygonD>(polies);
        }

        /// <summary>
        /// Builds the plane and bounds as usual, then replaces the default quadrilateral with the
        /// supplied polygons.
        /// </summary>
        public PlanePart(Line3D top, Line3D bottom, bool isCutSlope, SlopeDirection dir, List<PolygonD> polies) : this(top, bottom, isCutSlope, dir)
        {
            _polies = new List<IPolygonD>(polies);
        }

        /// <summary>
        /// Chains faces: the previous face's bottom line becomes this top line. Each bottom segment
        /// removed from prev is then removed here as a top segment, and that removal fires this
        /// face's own event in turn.
        /// </summary>
        public PlanePart(PlanePart prev, Line3D bottom, bool isCutSlope, SlopeDirection dir) : this(prev._bottomLine, bottom, isCutSlope, dir)
        {
            prev.BottomLineRemoved += OnPrevBottomRemoved;
        }

        public PlanePart(Line3D top, Line3D bottom, bool isCutSlope, SlopeDirection dir)
        {
            // A degenerate top line (a triangle whose apex is on the top) cannot give two plane
            // points, so the plane uses both bottom ends plus the top point.
            if (top.Length < 1e-5)
            {
                Plane = new Plane3D(bottom.StartPoint, bottom.EndPoint, top.StartPoint);
            }
            else if (bottom.Length < 1e-5)
            {
                Plane = new Plane3D(bottom.StartPoint, top.EndPoint, top.StartPoint);
            }
            else
            {
                // Projects the top start onto the bottom line to get a third, non-collinear point.
                // The triangle is flipped when it is clockwise, so the plane is always built from
                // a counterclockwise triple.
                var pt = bottom.MapPointToLine(top.StartPoint);
                this._slopeLine = new Line3D(top.StartPoint, pt);

                var poly = new Polygon3D(new List<Point3D> { top.StartPoint, pt, top.EndPoint });
                if (poly.Direction == PolyDirection.Clockwise)
                {
                    poly = new Polygon3D(new List<Point3D> { top.StartPoint, top.EndPoint, pt });
                }

                Plane = new Plane3D(poly.PtList[0], poly.PtList[1], poly.PtList[2]);
            }

            var plan = new PolygonD((PointD)top.StartPoint, (PointD)top.EndPoint, (PointD)bottom.EndPoint, (PointD)bottom.StartPoint)
                .ReturnCounterClockWise();
            // When the plan quad is concave, two opposite edges cross. If that crossing is not on
            // the left of the top line, the bottom line collapses to the crossing point (lifted
            // onto the plane), and the face becomes a triangle.
            if (plan.IsConCave)
            {
                plan.GetPolyLines()[1].IntersectAny(plan.GetPolyLines()[3], out PointD ep);
                var epz = Plane.GetZ(ep);
                var pt = new Point3D(ep, epz);
                if (Epsilon.WithValue(1e-20, () => !((LineD)top).IsPtOnLeftSide((PointD)pt)))
                {
                    bottom = new Line3D(pt, pt);
                }
            }

            _topLine = top;
            _bottomLine = bottom;
            _bounds = new PlanePartBounds(top, bottom);
            IsCutSlope = isCutSlope;
            SlopeDir = dir;
            // Distinct drops repeated corners, so a face with a zero-length top or bottom line
            // starts as a triangle, not a quad.
            this._polies = new List<IPolygonD>()
            {
               (PolygonD)new Polygon3D(new List<Point3D>
               {
                    top.StartPoint, bottom.StartPoint, bottom.EndPoint, top.EndPoint
               }.Distinct().ToList())
            };
        }

        /// <summary>
        /// Used both as the epsilon for comparisons and as the minimum polygon area that is kept.
        /// </summary>
        private static double PolyAreaTol => 0.01;

        /// <summary>
        /// Rebuilds the face area from the given top segments and returns the bottom segments under
        /// them. Each segment's ends drop to the bottom line: an end equal to a top-line endpoint
        /// snaps to the bottom endpoint on the opposite end, because the segments run against the
        /// top line. Other ends are projected onto the bottom segment. If the two drop lines cross,
        /// the piece is a triangle and yields no bottom line. Bounds then trim the area and the
        /// bottom lines, and only bottom lines longer than 50 are returned.
        /// </summary>
        public List<LineD> InitAllowedTopLines(List<LineD> lines, BoundedCompositePlane bounds)
        {
            _polies = new List<IPolygonD>();
            var bottomLines = new List<LineD>();
            foreach (var part in lines)
            {
                Epsilon.WithValue(PolyAreaTol, () =>
                {
                    PointD ep1;
                    if (part.StartPoint == (PointD)_topLine.EndPoint)
                    {
                        ep1 = (PointD)_bottomLine.EndPoint;
                    }
                    else if (_bottomLine.Length > 0)
                    {
                        ep1 = ((LineD)_bottomLine).MapPointToLineSegment(part.StartPoint);
                    }
                    else
                    {
                        ep1 = (PointD)_bottomLine.StartPoint;
                    }

                    PointD ep2;
                    if (part.EndPoint == (PointD)_topLine.StartPoint)
                    {
                        ep2 = (PointD)_bottomLine.StartPoint;
                    }
                    else if (_bottomLine.Length > 0)
                    {
                        ep2 = ((LineD)_bottomLine).MapPointToLineSegment(part.EndPoint);
                    }
                    else
                    {
                        ep2 = (PointD)_bottomLine.StartPoint;
                    }

                    if (new LineD(part.StartPoint, ep1).Intersect(new LineD(part.EndPoint, ep2), out PointD intPt)
                        && part.StartPoint != part.EndPoint)
                    {
                        var poly =
                            new PolygonD(new List<PointD>
                            {
                                part.EndPoint, part.StartPoint, intPt
                            });
                        if (poly.Area > PolyAreaTol)
                        {
                            _polies.Add(poly.ReturnCounterClockWise());
                        }
                    }
                    else
                    {
                        // A zero-length segment adds only one top point, so the area becomes a
                        // triangle.
                        List<PointD> allPts = new List<PointD> { part.StartPoint, ep1, ep2 };
                        if (part.StartPoint != part.EndPoint)
                        {
                            allPts.Add(part.EndPoint);
                        }

                        var polyArea = new PolygonD(allPts).ReturnCounterClockWise();
                        if (polyArea.Area > PolyAreaTol)
                        {
                            _polies.Add(polyArea);
                        }
                        bottomLines.Add(new LineD(ep1, ep2));
                    }
                });
                
            }

            if (bounds != null)
            {
                Epsilon.WithValue(PolyAreaTol, () =>
                {
                    // Start and end are swapped here because the segments run opposite to the top
                    // line.
                    var startBound = bounds.EndBound;
                    var endBound = bounds.StartBound;
                    var bl = (LineD)_bottomLine;
                    // A zero-length bottom line has no direction. It is replaced by a top-parallel
                    // line through that point, so the intersection and dot tests below can work.
                    if (bl.Length == 0)
                    {
                        var top = (LineD)_topLine;
                        bl = top.ParallelLine(top.PendDistToLine(bl.StartPoint));
                    }

                    // Clips only when the bottom line meets the bound ahead of the bound's start,
                    // more than 1 unit from the bottom end, and on the bottom start's side of that
                    // end. The dot test checks the last condition.
                    if (bl.Intersection(IntersectionType.Anywhere, startBound, out var startClipPoint) 
                        && startBound.MapPointToLinePos(startClipPoint) >= 0
                        && startClipPoint.Distance(bl.EndPoint) > 1
                        && PointD.Dot(startClipPoint - bl.EndPoint, bl.StartPoint - bl.EndPoint) > 0)
                    {
                        // Takes a point 10% farther along the bound than the clip point. For
                        // example, a clip at position 0.5 gives 0.55, so the removed polygon fully
                        // covers the crossing.
                        var end = startBound.Interpolate(startBound.MapPointToLinePos(startClipPoint) * 1.1);
                        var poly = PolygonSanitizer.Sanitize(new PolygonD(end, startBound.StartPoint, ((LineD)_topLine).EndPoint, bl.EndPoint)).SingleOrDefault();
                        if (poly != null)
                        {
                            PolygonSanitizer.SplitOnSelfIntersections(poly, true).ToList().ForEach(p => RemovePolyInternal(p.ReturnCounterClockWise()));
                            // Drops bottom lines that end past the bound and trims those that
                            // start past it to the clip point. The bound is stored so that later
                            // RemoveLine calls respect it.
                            bottomLines = bottomLines.Where(l => startBound.IsPtOnRightSide(l.EndPoint)).Select(l => startBound.IsPtOnLeftSide(l.StartPoint) ? new LineD(startClipPoint, l.EndPoint) : l).ToList();
                            _bounds.AdditionalStartBound = startBound;
                        }
                    }
                    
                    // Mirror of the start-side clip, applied at the other end of the bottom line.
                    if (bl.Intersection(IntersectionType.Anywhere, endBound, out var endClipPoint) 
                        && endBound.MapPointToLinePos(endClipPoint) >= 0
                        && endClipPoint.Distance(bl.StartPoint) > 1
                        && PointD.Dot(endClipPoint - bl.StartPoint, bl.EndPoint - bl.StartPoint) > 0)
                    {
                        var end = endBound.Interpolate(endBound.MapPointToLinePos(endClipPoint) * 1.1);
                        var poly = PolygonSanitizer.Sanitize(new PolygonD(end, bl.StartPoint, ((LineD)_topLine).StartPoint, endBound.StartPoint)).SingleOrDefault();
                        if (poly != null)
                        {
                            PolygonSanitizer.SplitOnSelfIntersections(poly, true).ToList().ForEach(p => RemovePolyInternal(p.ReturnCounterClockWise()));
                            bottomLines = bottomLines.Where(l => endBound.IsPtOnLeftSide(l.StartPoint)).Select(l => endBound.IsPtOnRightSide(l.EndPoint) ? new LineD(l.StartPoint, endClipPoint) : l).ToList();
                            _bounds.AdditionalEndBound = endBound;
                        }

                    }
                });
            }

            // Bottom lines of 50 units or shorter are discarded.
            return bottomLines.Where(l => l.Length > 50).ToList();
        }

        public delegate void BottomLineRemovedHandler(LineD removed);

        public event BottomLineRemovedHandler BottomLineRemoved;
        private void OnPrevBottomRemoved(LineD removed) => RemoveLine(removed, bottomLineOnly: false);

        /// <summary>
        /// Removes the strip between a top segment and the extended bottom line, then announces the
        /// matching bottom segment. Positions along the top line (or along the bottom line when the
        /// top is a point) orient the segment the same way as that line. A segment whose ends map
        /// to the same position, such as one perpendicular to the line, removes nothing.
        /// </summary>
        public void RemoveLine(LineD line, bool bottomLineOnly = false)
        {
            double t0;
            double t1;
            if (_topLine.Length > 0)
            {
                t0 = ((LineD)_topLine).MapPointToLinePos(line.StartPoint);
                t1 = ((LineD)_topLine).MapPointToLinePos(line.EndPoint);
            }
            else
            {
                t0 = ((LineD)_bottomLine).MapPointToLinePos(line.StartPoint);
                t1 = ((LineD)_bottomLine).MapPointToLinePos(line.EndPoint);
            }
            if (t0 > t1)
                line = new LineD(line.EndPoint, line.StartPoint);

            if (t0 == t1) return;

            var bottomLine = default(LineD);
            var bottomLineEx = default(LineD);
            var firstLine = _bounds.FirstLine;
            var lastLine = _bounds.LastLine;
            var exBottom = _bounds.ExtendedBottomLine;
            // With a tolerance of 10, a start that lies left of the first bound line or beyond the
            // extra start bound is projected onto the bottom lines. Otherwise the start snaps to
            // the bottom line's own start. The end point set here is only a placeholder; the next
            // block fills it in.
            if (!Epsilon.WithValue(10d, () => ((LineD)firstLine).IsPtOnLeftSide(line.StartPoint) || ViolatesAdditionalBound(_bounds.AdditionalStartBound, line.EndPoint, true)))
            {
                bottomLine = new LineD((PointD)_bottomLine.StartPoint, bottomLine.EndPoint);
                bottomLineEx = new LineD(exBottom.StartPoint, bottomLineEx.EndPoint);
            }
            else
            {
                bottomLine = _bottomLine.Length > 0 ? new LineD(((LineD)_bottomLine).MapPointToLine(line.StartPoint), bottomLine.EndPoint) : (LineD)_bottomLine;
                bottomLineEx = new LineD(exBottom.MapPointToLine(line.StartPoint), bottomLineEx.EndPoint);
            }

            // Same rule for the end, using the right side of the last bound line and the extra end
            // bound.
            if (!Epsilon.WithValue(10d, () => ((LineD)lastLine).IsPtOnRightSide(line.EndPoint) || ViolatesAdditionalBound(_bounds.AdditionalEndBound, line.StartPoint, false)))
            {
                bottomLine = new LineD(bottomLine.StartPoint, (PointD)_bottomLine.EndPoint);
                bottomLineEx = new LineD(bottomLineEx.StartPoint, exBottom.EndPoint);
            }
            else
            {
                bottomLine = _bottomLine.Length > 0 ? new LineD(bottomLine.StartPoint, ((LineD)_bottomLine).MapPointToLine(line.EndPoint)) : (LineD)_bottomLine;
                bottomLineEx = new LineD(bottomLineEx.StartPoint, exBottom.MapPointToLine(line.EndPoint));
            }

            // Nothing is swept when the segment is already the bottom line or the extended bottom
            // piece is degenerate.
            if (line == bottomLine || bottomLineEx.Length < 1e-6) return;

            // Exact duplicate removal (tolerance 0) plus zero-angle removal drops coincident
            // corners. An all-collinear strip ends with an undefined direction and is skipped.
            var poly = new PolygonD(new List<PointD>{ line.StartPoint, bottomLineEx.StartPoint, bottomLineEx.EndPoint, line.EndPoint }.Distinct(new PointDEqualityComparer(0)).ToList());
            poly = PolygonSanitizer.RemoveZeroAngles(poly);
            if (poly.Direction != PolyDirection.Undefined)
            {
                Epsilon.WithValue(1e-20, () =>
                {
                    // A bow-tie strip, whose sides cross, is replaced by the triangle between the
                    // segment and the crossing point.
                    if (poly.IsSelfIntersect())
                    {
                        if (new LineD(line.StartPoint, bottomLineEx.StartPoint).Intersect(new LineD(line.EndPoint, bottomLineEx.EndPoint), out var intpt))
                        {
                            poly = new PolygonD(new List<PointD>
                            {
                                line.StartPoint, line.EndPoint, intpt
                            });
                        }
                        else
                        {
                            return;
                        }
                    }
                });
                // bottomLineOnly skips changing this face but still propagates the bottom segment
                // to the next face.
                if (!bottomLineOnly) RemovePolyInternal(poly);
                if (bottomLine.Length > 1e-06) RemoveBottomLine(bottomLine);
            }
        }

        /// <summary>
        /// A bound that is absent, or a point that lies behind the bound's start, never counts as a
        /// violation. Otherwise the check is a side test: left for the start bound, right for the
        /// end bound.
        /// </summary>
        private static bool ViolatesAdditionalBound(LineD? bound, PointD point, bool leftSide)
        {
            if (!bound.HasValue) return false;
            if (bound.Value.MapPointToLinePos(point) < 0) return false;
            if (leftSide) return bound.Value.IsPtOnLeftSide(point);
            return bound.Value.IsPtOnRightSide(point);
        }

        /// <summary>
        /// Pushes the polygon 10000 units along the extended bottom line's normal, on the side away
        /// from the first bound line's start. If the extended bottom line is degenerate, the
        /// polygon is returned unchanged.
        /// </summary>
        private PolygonD Extrude(PolygonD poly)
        {
            var exBottom = _bounds.ExtendedBottomLine;
            if (exBottom.Length > 1e-10)
            {
                exBottom = _bounds.ExtendedBottomLine;
                var sign = -Math.Sign(exBottom.PendDistToLine(_bounds.FirstLine.StartPoint.ToPointD()));
                exBottom = _bounds.ExtendedBottomLine;
                var pt = exBottom.NormalVector.Normalized() * 10000d * sign;
                var extrude = new PolygonExtrude(poly, _bounds.ExtendedBottomLine, pt);
                return extrude.Compute();
            }
            return poly;
        }

        /// <summary>
        /// Entry point for removing a plan polygon. Input that is null or that sanitizes to nothing
        /// is ignored. The polygon is clipped by the top line and sanitized, and each
        /// counterclockwise piece larger than 0.001 is handled separately.
        /// </summary>
        public void RemovePoly(PolygonD projected, bool bottomLineOnly = false)
        {
            if (projected == null) return;
            if (PolygonSanitizer.Sanitize(projected).Count() == 0) return;

            var toProcess = ClipByTopline(projected)
                .SelectMany(p => Sanitized(p))
                .Select(p => p.ReturnCounterClockWise());

            foreach (var poly in toProcess)
            {
                if (poly.Area <= 0.001) continue;
                RemoveSanitizedPoly(poly, bottomLineOnly);
            }
        }

        private void RemoveSanitizedPoly(PolygonD projected, bool bottomLineOnly)
        {
            // A face whose top is a single point disappears entirely once that apex is covered,
            // and its whole bottom line is announced as removed.
            if (_topLine.Length == 0)
            {
                if (projected.Contains((PointD)_topLine.StartPoint, 1e-20))
                {
                    _polies.Clear();
                    RaiseBottomLineRemoved((LineD)_bottomLine);
                    return;
                }
            }

            // Iterates over a copy because RemoveLine changes _polies. Each edge of the overlap
            // sweeps its own strip down to the bottom, so the removed area extends below the
            // overlap.
            foreach (var poly in new List<IPolygonD>(_polies))
            {
                foreach (var remain in CGAPIInteropWrapper.PolygonBoolean(new PolyHoles(poly), new PolyHoles(projected), PolyOp.Intersection).Select(p => p.Exterior))
                {
                    if (remain != null && remain.Area > 1e-5)
                    {
                        foreach (var line in remain.GetPolyLines())
                        {
                            RemoveLine(line, bottomLineOnly);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Subtracts an area from every polygon it overlaps. An area that does not end up
        /// counterclockwise after reorientation (degenerate) is ignored. Overlapped parts are
        /// replaced by their sanitized differences, and pieces at or below PolyAreaTol are
        /// discarded.
        /// </summary>
        private void RemovePolyInternal(PolygonD area)
        {
            var sanArea = area.ReturnCounterClockWise();
            if (sanArea.Direction != PolyDirection.CounterClockwise) return;
            foreach (var part in new List<IPolygonD>(_polies))
            {
                if (sanArea.PCount >= 3 && sanArea.Area != 0)
                {
                    var isect = CGAPIInteropWrapper.PolygonBoolean(new PolyHoles(part), new PolyHoles(sanArea), PolyOp.Intersection);
                    if (isect.Any())
                    {
                        _polies.Remove(part);
                        foreach (var poly in CGAPIInteropWrapper.PolygonBoolean(new PolyHoles(part), new PolyHoles(sanArea), PolyOp.Difference).Select(r => r.Exterior.ReturnCounterClockWise()))
                        {
                            foreach (var san in Sanitized(poly))
                            {
                                if (san.Direction == PolyDirection.CounterClockwise && san.Area > PolyAreaTol)
                                {
                                    _polies.Add(new ImmutablePolygonD(san));
                                }
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<PolygonD> Sanitized(PolygonD poly)
        {
            // The ToList calls force each step to run while its epsilon is set. Deferred LINQ
            // would otherwise run later under a different tolerance.
            IEnumerable<PolygonD> sanitizedPolies = PolygonSanitizer.SplitOnSelfIntersections(poly, true);
            sanitizedPolies = Epsilon.WithValue(10, () => sanitizedPolies.SelectMany(s => PolygonSanitizer.SplitOnDuplicatePoints(s)).ToList());
            sanitizedPolies = Epsilon.WithValue(1, () => sanitizedPolies.SelectMany(s => PolygonSanitizer.Sanitize(s)).ToList());
            return sanitizedPolies;
        }

        private void RaiseBottomLineRemoved(LineD removed) => BottomLineRemoved?.Invoke(removed);
        private void RemoveBottomLine(LineD line) => RaiseBottomLineRemoved(line);

        /// <summary>
        /// Gives each remaining plan vertex the height of the face's plane at that point.
        /// </summary>
        public IEnumerable<Polygon3D> GetResultPolies()
        {
            return
                _polies.Select(p => new Polygon3D(p.PointList.Select(pt => new Point3D(pt, Plane.GetZ(pt))).ToList()));
        }

        /// <summary>
        /// True if the segment crosses any remaining polygon's boundary (tolerance 1e-8) or if
        /// either end lies inside a polygon.
        /// </summary>
        public bool IntersectsWithWall(PointD pt, PointD pt2)
        {
            foreach (var poly in _polies)
            {
                if (poly.IntersectOnSegment(new LineD(pt, pt2), 1e-08).Any() || poly.Contains(pt) || poly.Contains(pt2))
                {
                    return true;
                }
            }

            return false;
        }

    }
}
