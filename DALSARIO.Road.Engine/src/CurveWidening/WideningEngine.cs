/*
 * Builds one widening profile for the whole road and spreads it over the carriageways. One
 * SingleCurveWidening is kept per alignment curve. CurveWideningData joins their points between
 * zero-width points at chainage 0 and at road length, then EnsureIncreasingChainage merges points
 * whose chainages overlap. GetWideningOffsets walks requested chainages through that profile,
 * interpolating linearly. It then scales the result by a ratio that depends on the offset's
 * position, the turn direction and the road's spiral widening type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.RenviTra.Engine;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;


namespace DALSARIO.Road.Engine.CurveWidening
{
    public class WideningEngine : CachingObservableObject
    {
        /// <summary>
        /// Holds one SingleCurveWidening per curve, created by the mapping from the alignment's
        /// curve collection.
        /// </summary>
        private readonly IReadOnlyObservableCollectionMapping<SingleCurveWidening> _curveMapping;

        private RoadStringEngine Road { get; }

        /// <summary>
        /// Passed by the short overload so that the median branch gives offsetId 0.
        /// </summary>
        private static readonly Median _dummyMedian = new Median();
        
        public WideningEngine(RoadStringEngine road, HorizontalAlignmentParams param, CurveWideningsData data)
        {
            _curveMapping = ObservableCollectionMapping.Create(ObservableCollectionWrapper.Wrap(road.HorizontalAlignment.Curves), c => new SingleCurveWidening(road, c, data, param));
            Road = road;
            
        }

        private System.Collections.ObjectModel.ReadOnlyObservableCollection<SingleCurveWidening> CurveTransitions => _curveMapping?.Collection;

        [Delegator(nameof(CurveTransitions), "**items**", nameof(SingleCurveWidening.Widening))]
        [Delegator(nameof(Road), nameof(Road.Length))]
        public List<WideningData> CurveWideningData => GetCached(() =>
        {
            // Starting and ending the profile at zero widening ensures the list holds at least two
            // points.
            var res = new List<WideningData> {new WideningData(0, 0)}; // Initial value
            
            res.AddRange(CurveTransitions.SelectMany(c => c.Widening));

            res.Add(new WideningData(Road.Length, 0));
            return EnsureIncreasingChainage(res);
        });

        private static List<WideningData> EnsureIncreasingChainage(List<WideningData> input)
        {
            // Works on a copy, so the input list is not changed.
            var res = new List<WideningData>(input);
            
            
            if (res.Count < 3)
                return res;

            // Gives the widening a sign: negative for left-turning points. Reverse curves then
            // cross zero when their segments are intersected.
            Func<int, double> vd = n => res[n].Widening * (res[n].IsLeftTurning ? -1 : 1);
            
            for (var c = 1; c < res.Count; c++)
            {
                // Whenever a point does not lie after its predecessor, the overlap is resolved and
                // the index steps back to check the new neighbour. The while condition stops at
                // index 0.
                while (c > 0 && res[c].Chainage <= res[c - 1].Chainage)
                {
                    if (c == 1)
                    {
                        // Overlap with the first point: the first point keeps its chainage but
                        // takes the value of the line through points 1 and 2 at that chainage, and
                        // point 1 is dropped. Example: point 1 at -10 with 0 and point 2 at 30
                        // with 0.8 give sc 0.25 and 0.2 at chainage 0.
                        var sc = (res[c - 1].Chainage - res[c].Chainage) / (res[c + 1].Chainage - res[c].Chainage);
                        res[c - 1] = new WideningData(res[c - 1].Chainage, res[c].Widening + sc*(res[c+1].Widening - res[c].Widening), res[c].IsLeftTurning, res[c].IsSpiral);
                        res.RemoveAt(c--);
                    }
                    else if(c >= 2 && c == res.Count - 1)
                    {
                        // Overlap at the last point: the last point takes the value of the line
                        // through the two points before it at its own chainage, and the point
                        // before it is dropped.
                        var sc = (res[c].Chainage - res[c - 2].Chainage) / (res[c - 1].Chainage - res[c - 2].Chainage);
                        res[c] = new WideningData(res[c].Chainage, res[c - 2].Widening + sc*(res[c-1].Widening - res[c-2].Widening), res[c-1].IsLeftTurning, res[c-1].IsSpiral);
                        res.RemoveAt(c-1);
                        --c;
                    }
                    else
                    {

                        // In the middle, the segment before the overlap and the segment after it
                        // are intersected in the chainage/signed-widening plane.
                        var firstLine = new LineD(new PointD(res[c - 2].Chainage, vd(c - 2)), new PointD(res[c - 1].Chainage, vd(c - 1)));
                        
                        var secondLine = new LineD(new PointD(res[c].Chainage, vd(c)), new PointD(res[c + 1].Chainage, vd(c + 1)));

                        var p = new PointD();
                        
                        if (firstLine.IsIntersectOnLine(secondLine, out p))
                        {
                            // The intersection replaces the later point. Width is stored unsigned,
                            // the turn comes from the sign, and the point counts as spiral if
                            // either merged point was.
                            res[c] = new WideningData(p.X, System.Math.Abs(p.Y), p.Y<0, res[c-1].IsSpiral || res[c].IsSpiral);
                            res.RemoveAt(c-1);
                        }
                        else
                        {
                            // Without an intersection both overlapping points are removed.
                            res.RemoveAt(c);
                            c--;
                            res.RemoveAt(c);
                        }
                        c--;
                    }
                }
            }

            return res;
        }

        public SortedSet<double> GetWideningChainages()
        {
            // Distinct profile chainages in ascending order.
            return new SortedSet<double>(CurveWideningData.Select(d => d.Chainage));
        }

        public IList<double> GetWideningOffsets(IList<double> chainages)
        {
            return GetWideningOffsets(chainages, _dummyMedian, RoadOffsetDirection.Right);
        }
        
        public IList<double> GetWideningOffsets(IList<double> chainages, RoadOffsetItem roadOffset, RoadOffsetDirection dir)
        {
            var res = new List<double>();
            var leftLanes = Road.Road.RoadOffsets.Left.Carriageways.ToList();
            var rightLanes = Road.Road.RoadOffsets.Right.Carriageways.ToList();
            var totalLanes = leftLanes.Count + rightLanes.Count;

            // With no carriageways there is nothing to distribute, so every requested chainage
            // gets 0.
            if (totalLanes == 0)
                return Enumerable.Repeat(0.0, chainages.Count).ToList();

            // Median gives 0. A left carriageway gives -(index+1) and a right one index+1. Any
            // other offset takes the outermost number on its side. Example: the second left
            // carriageway gives -2.
            int offsetId;
            if(roadOffset is Median)
            {
                offsetId = 0;
            }
            else if(roadOffset is Carriageway)
            {
                if (dir == RoadOffsetDirection.Left)
                    offsetId = -(leftLanes.IndexOf(roadOffset as Carriageway) + 1);
                else
                    offsetId = rightLanes.IndexOf(roadOffset as Carriageway) + 1;
            }
            else
            {
                if (dir == RoadOffsetDirection.Left)
                    offsetId = -leftLanes.Count;
                else
                    offsetId = rightLanes.Count;
            }

            // This copy is consumed as the walk advances, so the cached profile stays intact.
            var data = new List<WideningData>(CurveWideningData);
            
            // Leading points are dropped as chainages pass them, so chainages are expected in
            // ascending order. A smaller later chainage is extrapolated from the current segment.
            for (var i = 0; i < chainages.Count; i++)
            {
                var ch = chainages[i];
                var val = 0.0;
                if (data.Count > 1)
                {
                    // At least two points are kept. Chainages beyond the last point are
                    // extrapolated from the final segment.
                    while (data.Count > 2 && ch > data[1].Chainage)
                        data.RemoveAt(0);
                    
                    // Example: a segment from 100 to 150 going from 0 to 0.6, at chainage 120,
                    // gives range 0.4 and dval 0.24.
                    var range = (ch - data[0].Chainage) / (data[1].Chainage - data[0].Chainage);
                    var dval = (1 - range) * data[0].Widening + range * data[1].Widening;
                    var ratio = GetRatio(data, range, offsetId, totalLanes, leftLanes, rightLanes);

                    val = dval * ratio;
                }

                res.Add(val);
            }

            return res;
        }

        private double GetRatio(List<WideningData> data, double r,  int offsetId, int totalLanes, List<Carriageway> leftLanes, List<Carriageway> rightLanes)
        {
            // If one end has zero width, the ratio uses the other end's turn direction. The spiral
            // rule applies only when both ends are spiral.
            if (data[0].Widening == 0)
                return GetBaseRatio(offsetId, totalLanes, leftLanes, rightLanes,  data[1].IsSpiral && data[0].IsSpiral, data[1].IsLeftTurning);
            
            if (data[1].Widening == 0)
                return GetBaseRatio(offsetId, totalLanes, leftLanes, rightLanes, data[1].IsSpiral && data[0].IsSpiral, data[0].IsLeftTurning);
            
            // Same turn direction at both ends: one ratio serves the whole segment.
            if (data[1].IsLeftTurning == data[0].IsLeftTurning)
                return GetBaseRatio(offsetId, totalLanes, leftLanes, rightLanes,  data[1].IsSpiral && data[0].IsSpiral, data[1].IsLeftTurning);

            var val0 = GetBaseRatio(offsetId, totalLanes, leftLanes, rightLanes, data[0].IsSpiral, data[0].IsLeftTurning);
            var val1 = GetBaseRatio(offsetId, totalLanes, leftLanes, rightLanes, data[1].IsSpiral, data[1].IsLeftTurning);
            // Reverse curves: the ratio is blended linearly from the start end's ratio to the end
            // end's ratio along the segment.
            return val0 + r * (val1 - val0);
        }

        private double GetBaseRatio(int offsetId, int totalLanes, List<Carriageway> leftLanes, List<Carriageway> rightLanes, bool isSpiral,  bool leftTurning)
        {
            double ret;
            // Without a spiral, or with inside-only spiral widening, the ratio is measured from
            // one road edge. Example: 2 left and 2 right carriageways, right-turning: the left
            // edge (-2) gives 0, the median 0.5 and the right edge 1. Left-turning gives -1, -0.5
            // and 0.
            if (!isSpiral || Road.Road.SpiralWideningType == SpiralWideningType.InsideOnly)
            {
                ret = (double)(offsetId + leftLanes.Count) / totalLanes;
                if (leftTurning)
                    ret = (double) (offsetId - rightLanes.Count) / totalLanes;
            }
            else
            {
                // Spiral widening on both sides scales about the median. Example: with 4
                // carriageways the edges give -0.5 and 0.5.
                ret = (double)offsetId / totalLanes;
            }
            return ret;
        }
    }
}
