/*
 * Builds a road cross-section at one chainage and derives areas from it. GetProfile takes the
 * road's dimension ranges, clips them to the X window given to the constructor, and adds side
 * slopes and toe drains where a platform edge lies inside that window. GetCutFillAreas flattens
 * that profile into points and replaces its platform span with the outline built from the verge,
 * shoulder and carriageway thickness data. It then walks those points against the stripped terrain
 * segments, cutting a closed polygon at each crossing. Nothing is cached, so each public call
 * recomputes from the constructor state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Report.CutSection.Slope;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.RenviTra.Report.CutSection
{
    public class RoadProfile
    {
        private readonly IRoadString _road;
        private readonly double _chainage;
        private readonly ISlopeShape _slope;
        /// <summary>
        /// Terrain segments are walked by GetCutFillAreas in list order, with X expected to
        /// increase; each contributes its StrippedOGL line.
        /// </summary>
        private readonly List<TerrainProfileCut2D> _terrain;
        /// <summary>
        /// X window that each range's Clip, GetThicknessShape and GetThicknessShape2 cut the
        /// section to.
        /// </summary>
        private readonly double _minX, _maxX;
        public RoadProfile(IRoadString rs, double chainage, ISlopeShape slope, List<TerrainProfileCut2D> terrain, double minX, double maxX)
        {
            _road = rs;
            _chainage = chainage;
            _minX = minX;
            _maxX = maxX;
            _slope = slope;

            _terrain = terrain;
        }

        public IEnumerable<DimensionRange> GetProfile()
        {
            // Drops the warning flag that the other overload reports.
            return GetProfile(out var _);
        }

        private void AddSlopeToeDrain(List<DimensionRange> platformPts, PointD reference, bool isLeft, out bool isExceeded)
        {
            var (listPointDs, slopeType) = _slope.DrawAutoSlope(reference, isLeft);
            // Duplicate points are removed first and a left slope is reversed; both sides are
            // inserted at index 0, and GetProfile's final sort restores X order.
            var slopeDR = isLeft ? listPointDs.Distinct().Reverse().ToList().ToDimRange("Slope") : listPointDs.Distinct().ToList().ToDimRange("Slope");
            if (slopeDR.AllPoints.Count >= 2)
            {
                platformPts.Insert(0, slopeDR);
            }

            // Read after DrawAutoSlope, so it reflects the slope just drawn; GetProfile ORs it
            // into that side's out flag.
            isExceeded = _slope.ExceedsTerrain;
            if (slopeType == SlopeType.Fill && !_slope.ExceedsTerrain)
            {
                // The toe drain starts from the last point of the slope as drawn, before any
                // left-side reversal.
                var slopeLast = listPointDs.Last();
                var drain = _road.GenerateTOEDrain(slopeLast, isLeft);
                if (drain.Count > 0) platformPts.Insert(0, drain.ToDimRange("TOE Drain"));
            }
        }

        public IEnumerable<DimensionRange> GetProfile(out bool warning)
        {
            warning = false;
            // Sorting by From.X makes the first range the leftmost, which the leftOut capture in
            // the loop depends on.
            var platformPts = _road.GetDimensions(_chainage).OrderBy(dr => dr.From.X).ToList();
            var filtered = new List<DimensionRange>();
            // rightOut starts true so that, when no platform range exists, the right slope is not
            // attempted. leftOut is taken from the leftmost range and rightOut from the last one.
            bool leftOut=false, rightOut=true;
            var isFirstRange = true;
            foreach (var dr in platformPts)
            {
                // rightOut is overwritten on every pass, so only the last range's right-clip flag
                // survives the loop.
                var dr1 = dr.Clip(_minX, _maxX, out var rangeLeftOut, out rightOut);
                if (isFirstRange) leftOut = rangeLeftOut;
                isFirstRange = false;
                if (dr1.AllPoints.Count >= 2)
                {
                    filtered.Add(dr1);
                }
            }

            // This is tested after the clipping loop, so an empty platform, or one whose ranges all
            // clip to fewer than two points, returns the empty list.
            if (filtered.Count == 0) return filtered;
            bool isExceeded = false;
            if (!leftOut)
            {
                AddSlopeToeDrain(filtered, filtered.First().From, true, out isExceeded);
            }
            // A slope that exceeds the terrain marks its side as out, so the warning is raised
            // even though that slope was added.
            leftOut |= isExceeded;
            isExceeded = false;
            if (!rightOut)
            {
                AddSlopeToeDrain(filtered, filtered.Last().To, false,out isExceeded);
            }
            rightOut |= isExceeded;
            // True when either platform edge was clipped by the window or its slope exceeded the
            // terrain.
            warning = leftOut || rightOut;
            filtered.Sort(new DimensionRangeComparer());
            return filtered;
        }

        /// <summary>
        /// Orders by From.X only; ranges with equal From.X compare as 0, and because List.Sort is
        /// unstable their relative order is not kept.
        /// </summary>
        private class DimensionRangeComparer : IComparer<DimensionRange>
        {
            public int Compare(DimensionRange x, DimensionRange y)
            {
                if (x.From.X == y.From.X) return 0;
                if (x.From.X > y.From.X) return 1;
                return -1;
            }
        }

        /// <summary>
        /// Scans ewShapes in order and returns the cutFillPoints index of the first one found, or
        /// -1; FindLastIndex does the same scanning from the back. Matching uses PointD equality
        /// through IndexOf, and both are called inside the Epsilon.WithValue(0.1, ...) block.
        /// </summary>
        private int FindFirstIndex(List<PointD> cutFillPoints, List<PointD> ewShapes)
        {
            foreach (var t in ewShapes)
            {
                var index = cutFillPoints.IndexOf(t);
                if (index != -1) return index;
            }

            return -1;
        }

        private int FindLastIndex(List<PointD> cutFillPoints, List<PointD> ewShapes)
        {
            for (var i = ewShapes.Count - 1; i >= 0; i--)
            {
                var index = cutFillPoints.IndexOf(ewShapes[i]);
                if (index != -1) return index;
            }

            return -1;
        }

        /// <summary>
        /// Each segment's band between OGL and StrippedOGL, built lazily on every enumeration.
        /// </summary>
        public IEnumerable<PolygonD> GetTopSoil()
        {
            return _terrain.Select(profileCut2D => profileCut2D.Profile);
        }

        /// <summary>
        /// Chain A runs along the stripped terrain and chain B along the profile, and each polygon
        /// is A followed by B reversed. Pieces with area of 1000 or less are not yielded. The bool
        /// is IsPtOnRightSide for the profile point where that piece starts.
        /// </summary>
        public IEnumerable<Tuple<PolygonD, bool>> GetCutFillAreas()
        {
            if (!_terrain.Any()) yield break;

            var cutFillPoints = GetProfile().SelectMany(dr => dr.AllPoints).ToList();
            if (!cutFillPoints.Any()) yield break;

            var terrainIndex = 0;

            int elevationIndex;
            // elevationIndex stays 0 here. The loop only advances terrainIndex to the first
            // segment whose stripped end reaches the leftmost profile point's X, and stops
            // yielding if no segment does.
            for (elevationIndex = 0; elevationIndex < cutFillPoints.Count;)
            {
                if (_terrain[terrainIndex].StrippedOGL.EndPoint.X >= cutFillPoints[elevationIndex].X)
                    break;
                terrainIndex++;
                if (terrainIndex >= _terrain.Count) yield break;
            }


            var onRightSideOfTerrain = _terrain[terrainIndex].StrippedOGL.IsPtOnRightSide(cutFillPoints[elevationIndex]);

            //first intersect point :- interpolate
            var firstIntersectPointA = new List<PointD>
            {
                _terrain[terrainIndex].StrippedOGL.Interpolate(
                    (cutFillPoints[elevationIndex].X - _terrain[terrainIndex].StrippedOGL.StartPoint.X) /
                    (_terrain[terrainIndex].StrippedOGL.EndPoint.X - _terrain[terrainIndex].StrippedOGL.StartPoint.X))
            };

            // Chain A opens at the terrain point at the first profile point's X, with the fraction
            // taken along X: a segment from X 10 to 30 and a point at X 15 give 0.25. Chain B
            // opens at that profile point.
            var firstIntersectPointB = new List<PointD> { cutFillPoints[elevationIndex] };

            var platformShape = new List<PointD>();
            PointD lastCorrectEnd = PointD.Empty;
            //EW shape
            var thicknessShape = new Dictionary<PointD, PointD>[]
            {
                _road.GetVergePoints(_chainage, true), 
                _road.GetShoulderPoints(_chainage, true),
                _road.GetCarriageWayPoints(_chainage),
                _road.GetShoulderPoints(_chainage, false), 
                _road.GetVergePoints(_chainage, false), 
            };
            foreach (var shape in thicknessShape)
            {
                // Each shape comes back as its first key, its values left to right and its last
                // key, all clipped to the window.
                var relevantPoints = GetThicknessShape(shape.OrderBy(m => m.Key.X));

                if (!relevantPoints.Any()) continue;
                // The first contributing shape has no skip and loses its last point, while later
                // shapes lose their first point and keep the rest. lastCorrectEnd is appended
                // after the loop; for a single shape a0..a3 the result is a0, a1, a2 and then a3.
                var skip = platformShape.Any() ? 1 : 0;
                platformShape.AddRange(relevantPoints.Skip(skip).Take(relevantPoints.Count - 1));
                lastCorrectEnd = relevantPoints.Last();
            }

            if (platformShape.Any()) platformShape.Add(lastCorrectEnd);

            Epsilon.WithValue(0.1, () =>
            {
                // The span of profile points from the first to the last one matching an outline
                // point is replaced by the whole outline, so areas are measured to that outline
                // there.
                var first = FindFirstIndex(cutFillPoints, platformShape);
                var last = FindLastIndex(cutFillPoints, platformShape);

                cutFillPoints.RemoveRange(first, last - first + 1);
                cutFillPoints.InsertRange(first, platformShape);
            });

            // Drops the second and the second-to-last point when either lies on a vertical line
            // with both neighbours; for example, (0,5),(0,3),(0,1) loses (0,3). The second call
            // uses the count left after the first removal.
            CleanDuplicateXValues(cutFillPoints, 1);
            CleanDuplicateXValues(cutFillPoints, cutFillPoints.Count - 2);

            for (elevationIndex = 0; elevationIndex < cutFillPoints.Count - 1; elevationIndex++)
            {
                onRightSideOfTerrain = _terrain[terrainIndex].StrippedOGL.IsPtOnRightSide(cutFillPoints[elevationIndex]);
                var edge = new LineD(cutFillPoints[elevationIndex], cutFillPoints[elevationIndex + 1]);

                // Every terrain segment that starts left of this edge's end is tested for a
                // crossing.
                while (_terrain[terrainIndex].StrippedOGL.StartPoint.X < cutFillPoints[elevationIndex + 1].X)
                {
                    // A crossing closes the current piece, and the crossing point opens the next
                    // chain A while chain B restarts empty. The side flag for the next piece is
                    // taken against the following segment, clamped to the last one.
                    if (edge.Intersect(_terrain[terrainIndex].StrippedOGL, out var point, 0.0))
                    {
                        firstIntersectPointA.Add(point);

                        var polygonD = new PolygonD(firstIntersectPointA.Concat(firstIntersectPointB.AsEnumerable().Reverse()).ToList());
                        if (polygonD.Area > 1000) yield return new Tuple<PolygonD, bool>(polygonD, onRightSideOfTerrain);

                        firstIntersectPointA = new List<PointD> { point };
                        firstIntersectPointB = new List<PointD>();

                        onRightSideOfTerrain =
                            _terrain[Math.Min(terrainIndex + 1, _terrain.Count - 1)].StrippedOGL.IsPtOnRightSide(
                                cutFillPoints[elevationIndex + 1]);
                    }

                    // Terrain end points passed over are added to chain A, unless one is already
                    // its last point.
                    if (firstIntersectPointA.Any() && firstIntersectPointA.Last() != _terrain[terrainIndex].StrippedOGL.EndPoint)
                        firstIntersectPointA.Add(_terrain[terrainIndex].StrippedOGL.EndPoint);
                    terrainIndex++;
                    // This leaves terrainIndex at Count; the decrement after the loop brings it
                    // back to a valid index for the final interpolation.
                    if (terrainIndex == _terrain.Count) break;
                }

                firstIntersectPointB.Add(cutFillPoints[elevationIndex + 1]);
                // The last end point added belongs to the segment holding the next profile point's
                // X and may lie past it. It is taken off, and terrainIndex steps back so that the
                // next edge revisits that segment and re-adds the end point when passed.
                if (firstIntersectPointA.Skip(1).Any()) firstIntersectPointA.RemoveAt(firstIntersectPointA.Count - 1);
                if (terrainIndex > 0) terrainIndex--;
            }

            // elevationIndex is now Count-1, so the last piece closes at the terrain point under
            // the final profile point, interpolated as at the start.
            var intersect =
                _terrain[terrainIndex].StrippedOGL.Interpolate(
                    (cutFillPoints[elevationIndex].X - _terrain[terrainIndex].StrippedOGL.StartPoint.X) /
                    (_terrain[terrainIndex].StrippedOGL.EndPoint.X - _terrain[terrainIndex].StrippedOGL.StartPoint.X));

            firstIntersectPointA.Add(intersect);

            var pdA = new PolygonD(firstIntersectPointA
                .Concat(firstIntersectPointB.AsEnumerable().Reverse()).ToList());
            
            if (pdA.Area > 1000) yield return new Tuple<PolygonD, bool>(pdA, onRightSideOfTerrain);
        }

        private static void CleanDuplicateXValues(List<PointD> points, int index)
        {
            // Ends and lists of fewer than three points are left alone; otherwise the point is
            // removed only when it shares its X with both neighbours.
            if (index == 0 || index == points.Count - 1 || points.Count < 3) return;
            if (points[index].X == points[index + 1].X && points[index].X == points[index - 1].X) points.RemoveAt(index);
        }

        public IEnumerable<List<PointD>> GetEartworksVolumes()
        {
            // Uses the same five shapes in the same order as GetCutFillAreas, yielding only the
            // non-empty clipped outlines.
            var thicknessShape = new Dictionary<PointD, PointD>[]
            {
                _road.GetVergePoints(_chainage, true), 
                _road.GetShoulderPoints(_chainage, true),
                _road.GetCarriageWayPoints(_chainage),
                _road.GetShoulderPoints(_chainage, false), 
                _road.GetVergePoints(_chainage, false), 
            };

            foreach (var shape in thicknessShape)
            {
                var relevantPoints = GetThicknessShape2(shape.OrderBy(m=>m.Key.X));
                if(relevantPoints.Any()) yield return relevantPoints;
            }
        }

        /// <summary>
        /// Clips value segments left to right, then key segments right to left, adding both ends of
        /// each kept segment, so interior points appear twice. For example, values (0,0),(10,-1)
        /// with window 2..8 give (2,-0.2) and (8,-0.8).
        /// </summary>
        private List<PointD> GetThicknessShape2(IEnumerable<KeyValuePair<PointD,PointD>> input)
        {
            var rslt = new List<PointD>();
            var inputV = input.Select(item => item.Value);
            foreach (var t in inputV.Pairwise())
            {
                if (t.Item2.X < _minX || t.Item1.X > _maxX) continue;
                var interpStartX = Math.Max(_minX, t.Item1.X);
                var interpStartAt = (interpStartX - t.Item1.X) / (t.Item2.X - t.Item1.X);
                var interpStartY = t.Item1.Y + interpStartAt * (t.Item2.Y - t.Item1.Y);
                rslt.Add(new PointD(interpStartX, interpStartY));

                var interpEndX = Math.Min(_maxX, t.Item2.X);
                var interpEndAt = (interpEndX - t.Item1.X) / (t.Item2.X - t.Item1.X);
                var interpEndY = t.Item1.Y + interpEndAt * (t.Item2.Y - t.Item1.Y);
                rslt.Add(new PointD(interpEndX, interpEndY));
            }

            var inputRev = input.Select(item => item.Key).Reverse();
            foreach (var t in inputRev.Pairwise())
            {
                // Keys were ordered by X and then reversed, so Item1 is the right end; a segment
                // is skipped when it lies wholly left of _minX or wholly right of _maxX.
                if (t.Item1.X < _minX || t.Item2.X > _maxX) continue;
                var interpStartX = Math.Min(_maxX, t.Item1.X);
                var interpStartAt = (interpStartX - t.Item1.X) / (t.Item2.X - t.Item1.X);
                var interpStartY = t.Item1.Y + interpStartAt * (t.Item2.Y - t.Item1.Y);
                rslt.Add(new PointD(interpStartX, interpStartY));

                var interpEndX = Math.Max(_minX, t.Item2.X);
                var interpEndAt = (interpEndX - t.Item1.X) / (t.Item2.X - t.Item1.X);
                var interpEndY = t.Item1.Y + interpEndAt * (t.Item2.Y - t.Item1.Y);
                rslt.Add(new PointD(interpEndX, interpEndY));
            }

            return rslt;
        }
        /// <summary>
        /// Walks consecutive entries to build first key, values, last key, clipped to the window. A
        /// pair straddling _minX adds the key and value interpolated at _minX, and one straddling
        /// _maxX adds the value and then the key there. A pair wholly inside adds end.Value.
        /// </summary>
        private List<PointD> GetThicknessShape(IEnumerable<KeyValuePair<PointD, PointD>> input)
        {
            var rslt = new List<PointD>();
            foreach (var (oglPair, thickPair) in input.Pairwise())
            {
                var start = oglPair;
                var end = thickPair;
                if (start.Key.X < _minX)
                {

                    if (end.Key.X > _minX)
                    {
                        var at = (_minX - start.Key.X) / (end.Key.X - start.Key.X);
                        var point1 = new LineD(start.Key, end.Key).Interpolate(at);
                        var point2 = new LineD(start.Value, end.Value).Interpolate(at);
                        rslt.Add(point1);
                        rslt.Add(point2);
                    }
                    if (end.Key.X >= _minX && end.Key.X <= _maxX)
                    {
                        rslt.Add(end.Value);
                        // An end key exactly at _maxX closes the outline here, since the _maxX
                        // branch below needs end.Key.X > _maxX.
                        if(end.Key.X == _maxX) rslt.Add(end.Key);
                    }
                }

                
                if (end.Key.X > _maxX)
                {
                    if (!rslt.Any())
                    {
                        rslt.Add(start.Key);
                        rslt.Add(start.Value);
                    }
                    if(start.Key.X<_maxX)
                    {
                        var at =(_maxX - start.Key.X)/(end.Key.X - start.Key.X);
                        var point1 = new LineD(start.Key, end.Key).Interpolate(at);
                        var point2 = new LineD(start.Value, end.Value).Interpolate(at);
                        rslt.Add(point2);
                        rslt.Add(point1);
                    }

                }

                if (start.Key.X >= _minX && end.Key.X <= _maxX)
                {
                    if (!rslt.Any())
                    {
                        rslt.Add(start.Key);
                        rslt.Add(start.Value);
                    }
                    rslt.Add(end.Value);
                    // input is the ordered sequence, so Last() reruns the ordering; only the final
                    // entry adds its key.
                    if(end.Equals(input.Last()))
                        rslt.Add(end.Key);
                }
            }

            return rslt;
        }
    }

    /// <summary>
    /// One terrain segment, made of an OGL line and a topsoil thickness. StrippedOGL moves both
    /// ends down by TopSoil and is rebuilt on each access; for example, OGL (0,10)-(20,12) with
    /// TopSoil 0.3 gives (0,9.7)-(20,11.7).
    /// </summary>
    public readonly struct TerrainProfileCut2D
    {
        public LineD OGL { get; }
        public double TopSoil { get; }
        public LineD StrippedOGL => new LineD(OGL.StartPoint.X, OGL.StartPoint.Y - TopSoil, OGL.EndPoint.X,
            OGL.EndPoint.Y - TopSoil);

        /// <summary>
        /// Goes along OGL and then back along the stripped line, so its edges do not cross.
        /// </summary>
        public PolygonD Profile => new PolygonD(OGL.StartPoint, OGL.EndPoint, StrippedOGL.EndPoint, StrippedOGL.StartPoint);
        
        public TerrainProfileCut2D(PointD oglStart, PointD oglEnd, double topSoil):this(new LineD(oglStart,oglEnd), topSoil) { }

        public TerrainProfileCut2D(LineD ogl, double topSoil)
        {
            OGL = ogl;
            TopSoil = topSoil;
        }
    }
}
