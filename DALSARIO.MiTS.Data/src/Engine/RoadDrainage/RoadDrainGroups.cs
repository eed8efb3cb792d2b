/*
 * Splits the drain reserve on both sides of each road into parts bounded by free road ends and
 * T-junction points, then links those parts into connected chains. Compute first builds up to one
 * junction point per side of each junction. It then walks each road side in chainage order,
 * emitting parts between successive junctions. Finally it traces chains by stepping from part to
 * part through shared endpoints until the walk returns to its start or finds no further part. Each
 * chain becomes one RoadDrainParts in Groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Engine.Ranges;
using DALSARIO.Utilities.Extension;
using DrainReserve = DALSARIO.Road.Data.Entities.RoadWidth.DrainReserve;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public class RoadDrainGroups
    {
        #region Fields

        private readonly IEnumerable<RoadStringEngine> _roads;
        private readonly IEnumerable<JunctionTEngine> _junctions;

        #endregion

        #region Constructors

        public RoadDrainGroups(IEnumerable<RoadStringEngine> roads, IEnumerable<JunctionTEngine> junctions)
        {
            _roads = roads;
            _junctions = junctions;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null until Compute runs; each call replaces it with a new list.
        /// </summary>
        public IEnumerable<RoadDrainParts> Groups { get; private set; }

        #endregion

        #region Public Methods

        public void Compute()
        {
            var junctionData = CreateJunctionData();

            var roadParts = CreateRoadParts(junctionData);

            var groupList = new List<RoadDrainParts>();

            while (roadParts.Any())
            {
                var group = new List<RoadDrainPart>();

                // A part touching a free road end is preferred, so an open chain is traced from
                // its end rather than from the middle. Otherwise any remaining part is taken.
                var start = roadParts.FirstOrDefault(p => p.From is RoadEndPoint || p.To is RoadEndPoint) ??
                            roadParts.First();

                var current = start;

                EndPoint currentEnd = null;

                // currentEnd is the node the walk has just come through. A part running from a
                // junction to a road end is entered at its road end, so it will be walked
                // reversed.
                if (current.From is JunctionPoint && current.To is RoadEndPoint)
                    currentEnd = current.To;

                do
                {
                    @group.Add(current);
                    roadParts.Remove(current);
                    // A part is reversed when the walk enters it through its To end, and its other
                    // end becomes the next node. On the first part currentEnd is usually null, so
                    // that part runs forward.
                    current.Reverse = current.To == currentEnd;
                    currentEnd = current.Reverse ? current.From : current.To;
                    // The walk stops when it gets back to start (a loop) or when the node has no
                    // other neighbour (null). Removing each part keeps it in one group only.
                    current = currentEnd.GetNext(current);
                } while (current != start && current != null);

                groupList.Add(new RoadDrainParts(@group));
            }

            Groups = groupList;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds parts for the left and right drain reserves of each road; both sides share one
        /// geometry provider per road. Returning a set lets Compute remove parts as they are
        /// grouped.
        /// </summary>
        private HashSet<RoadDrainPart> CreateRoadParts(
            Dictionary<JunctionTEngine, Dictionary<bool, JunctionPoint>> junctionData)
        {
            var allParts = new HashSet<RoadDrainPart>();

            foreach (var road in _roads)
            {
                var geom = new ConstrainedGeometryProvider(road.Geometries);

                var lane = road.Road.RoadOffsets.Left.DrainReserve;
                allParts.AddRange(CreateRoadSide(junctionData, road, geom, true, lane));

                lane = road.Road.RoadOffsets.Right.DrainReserve;
                allParts.AddRange(CreateRoadSide(junctionData, road, geom, false, lane));
            }

            return allParts;
        }

        /// <summary>
        /// Yields one road side's parts, cut at each junction on that side. A part ends at the
        /// junction's point keyed !left, and the next part resumes at its point keyed left.
        /// </summary>
        private IEnumerable<RoadDrainPart> CreateRoadSide(
            Dictionary<JunctionTEngine, Dictionary<bool, JunctionPoint>> junctionData, RoadStringEngine road,
            ConstrainedGeometryProvider geom, bool left, DrainReserve lane)
        {
            EndPoint startPoint;
            // A road starting at a junction begins at that junction's point keyed !left, if that
            // side has geometry. Otherwise it begins at a free end at chainage 0.
            if (road.JunctionStart != null && junctionData[road.JunctionStart].ContainsKey(!left))
                startPoint = junctionData[road.JunctionStart][!left];
            else
                startPoint = new RoadEndPoint(0);

            var previous = startPoint;

            // For a start junction, the point's ChainageOnMinor is taken as this road's chainage.
            // A free end gives 0.
            var previousCh = previous.ChainageOnMinor;

            // Only junctions on this side of the road with geometry on both sides are taken, in
            // order of chainage along the major road.
            var minorJunctions = _junctions.Where(j => j.MajorRoad == road && (j.Junction.AtLeftOfMajor ^ !left) && junctionData[j].Count == 2)
                .OrderBy(j => j.MajorChainageRange.From)
                .ToArray();

            // A closed alignment with junctions has no free start. The first part begins at the
            // last junction's left-keyed point, and no closing part is added below. For example,
            // junctions at 100 and 900 give a first range of 900 to 100, which GetGeometry wraps.
            if (road.HorizontalAlignment.IsClosed && minorJunctions.Any())
            {
                var lastMinJunc = junctionData[minorJunctions.Last()][left];

                previousCh = lastMinJunc.ChainageOnMajor;

                previous = lastMinJunc;
            }

            foreach (var minor in minorJunctions)
            {
                var mj = junctionData[minor][!left];
                var nextCh = mj.ChainageOnMajor;
                // The part spans from the previous chainage to this junction's chainage on the
                // major road.
                yield return new RoadDrainPart(previous, mj, GetGeometry(geom, lane, new DoubleRange(previousCh, nextCh)))
                {
                    LeftOfRoad = left,
                    DrainType = lane?.Dimensions
                };

                var jp = junctionData[minor][left];
                // The next part starts at the same junction's other-side point, at that point's
                // major chainage, so the stretch inside the junction gets no part.
                previousCh = jp.ChainageOnMajor;
                previous = jp;
            }

            // Open roads, and closed roads without junctions, get a final part. It ends at the end
            // junction's point keyed left, or at a free end at the road's length.
            if (!road.HorizontalAlignment.IsClosed || !minorJunctions.Any())
            {
                EndPoint next;
                if (road.JunctionEnd != null && junctionData[road.JunctionEnd].ContainsKey(left))
                    next = junctionData[road.JunctionEnd][left];
                else
                    next = new RoadEndPoint(road.Length);

                yield return new RoadDrainPart(previous, next,
                    GetGeometry(geom, lane, new DoubleRange(previousCh, next.ChainageOnMinor)))
                {
                    LeftOfRoad = left,
                    DrainType = lane?.Dimensions
                };
            }
        }

        /// <summary>
        /// Maps each junction to up to two points, keyed true for its left geometries and false for
        /// its right. On each side it prefers the one element that passes IsDrainJunctionGeometry
        /// and otherwise falls back to the first element. SingleOrDefault throws if several
        /// elements match, and a side with no geometries gets no key.
        /// </summary>
        private Dictionary<JunctionTEngine, Dictionary<bool, JunctionPoint>> CreateJunctionData()
        {
            var junctionData = new Dictionary<JunctionTEngine, Dictionary<bool, JunctionPoint>>();

            foreach (var junction in _junctions)
            {
                var newJ = new Dictionary<bool, JunctionPoint>();

                var ltGeom = junction.GetLeftGeometries().SingleOrDefault(IsDrainJunctionGeometry);
                if (junction.GetLeftGeometries().Count() != 0)
                    newJ.Add(true, new JunctionPoint(ltGeom ?? junction.GetLeftGeometries().First(), false));

                var rtGeom = junction.GetRightGeometries().SingleOrDefault(IsDrainJunctionGeometry);
                if (junction.GetRightGeometries().Count() != 0)
                    newJ.Add(false, new JunctionPoint(rtGeom ?? junction.GetRightGeometries().First(), true));

                junctionData.Add(junction, newJ);
            }

            return junctionData;
        }

        /// <summary>
        /// Returns the lane's constrained inside geometry over the range, or null when the side has
        /// no drain reserve. A range with From above To wraps around a closed road. For example,
        /// 900 to 100 is joined from 900 to the lane's last offset chainage and from 0 to 100,
        /// skipping the second piece's first point at the seam.
        /// </summary>
        private static RoadGeometry GetGeometry(ConstrainedGeometryProvider geom, RoadOffsetItem lane, DoubleRange range)
        {
            if (lane != null)
            {
                if (range.From <= range.To)
                    return geom.GetConstrainedInsideGeometry(lane, range);
                var a = geom.GetConstrainedInsideGeometry(lane,
                    new DoubleRange(range.From, lane.Offsets.Last().To.Chainage));
                var b = geom.GetConstrainedInsideGeometry(lane, new DoubleRange(0, range.To));
                return new RoadGeometry(a.Concat(b.Skip(1)));
            }

            return null;
        }

        /// <summary>
        /// True when the major item and the minor item are each either absent or have an Outer of
        /// exactly the type DrainReserve. A null Outer or a subclass does not match.
        /// </summary>
        private static bool IsDrainJunctionGeometry(JunctionGeometryElement e)
        {
            return (e.MajorItem == null || e.MajorItem.Outer?.GetType() == typeof(DrainReserve)) &&
                   (e.MinorItem == null || e.MinorItem.Outer?.GetType() == typeof(DrainReserve));
        }

        #endregion
    }
}
