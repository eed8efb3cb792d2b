/*
 * Builds the 3D platform surfaces of a road cross-section (median, carriageway, shoulder, verge
 * and drain reserve) from a RoadString's offset definitions. Generate runs the five band builders
 * in a fixed order. Each builder handles the left side and then the right side, and appends its
 * results to the shared _geoCache list, which Generate returns at the end. For each band, the
 * outer edge is the geometry of the last offset of that band's type on the side. The inner edge is
 * the outer edge of the nearest band inside it that exists, or the road's own geometry if none
 * does. PlatformsGenHelper turns each inner/outer pair into polygons, scaled by factor and
 * factorZ.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// The advance platform generator.
    /// </summary>
    public sealed class AdvancePlatformGenerator : IPlatformGenerator
    {
        /// <summary>
        /// Collects the platforms of one Generate call. It is replaced with a new list at the start
        /// of each call, so a list returned earlier is not changed by later calls.
        /// </summary>
        private List<RoadPlatform> _geoCache = new List<RoadPlatform>();

        public AdvancePlatformGenerator()
        {
        }

        public bool InMeter { get; set; }

        public bool ZinMeter { get; set; }

        /// <summary>
        /// Multiplier applied to the plan coordinates of generated polygons: 1 when InMeter is
        /// true, otherwise 1000, so an X of 2.5 becomes 2500.
        /// </summary>
        private double factor => InMeter ? 1 : 1000;

        /// <summary>
        /// Same rule as factor, but for elevations and controlled by ZinMeter.
        /// </summary>
        private double factorZ => ZinMeter ? 1 : 1000;

        public double CWThickness { get; set; }

        public double ShoulderThickness { get; set; }

        /// <summary>
        /// Returns the id.
        /// </summary>
        public string ID => "Advance";

        /// <summary>
        /// Returns null when the road string has no offsets or no superelevations. Otherwise it
        /// returns the platforms in build order, medians first and drain reserves last; the list is
        /// empty if no band offsets exist.
        /// </summary>
        public IList<RoadPlatform> Generate(RoadString rs)
        {
            // The reset happens before the null checks, so even a call that returns null discards
            // the earlier results.
            this._geoCache = new List<RoadPlatform>();
            if (rs.RoadOffsets2 == null || rs.SuperElevations == null)
                return null;
            this.genMedianPlatforms(rs);
            this.genLanePlatforms(rs);
            this.genShoulderPlatforms(rs);
            this.genVergePlatforms(rs);
            this.genDrainReservePlatforms(rs);
            return this._geoCache;
        }

        private void genMedianPlatforms(RoadString rs)
        {
            IList<RoadPlatform> left = this.genMedianPlatform(RoadOffsetDirection.Left, rs);
            IList<RoadPlatform> right = this.genMedianPlatform(RoadOffsetDirection.Right, rs);
            // Left and right median pieces are joined into single platforms before being stored.
            this._geoCache.AddRange(mergeMedianPlatforms(left, right));
        }

        /// <summary>
        /// When both sides produced the same number of pieces, piece i of each side is fused into
        /// one median polygon; otherwise the two lists are returned one after the other without
        /// merging.
        /// </summary>
        private IEnumerable<RoadPlatform> mergeMedianPlatforms(IList<RoadPlatform> left, IList<RoadPlatform> right)
        {
            if (left.Count != right.Count)
                return left.Concat(right);
            var plfs = new List<RoadPlatform>();
            for (int i = 0; i < left.Count; i++)
            {
                // The right piece loses its last vertex, and the left piece loses its first two
                // vertices but gets its first vertex appended at the end; Union then drops
                // repeated points, so a point present in both pieces is kept once.
                var r = right[i].Polygon.Take(right[i].Polygon.Count() - 1);
                var l = left[i].Polygon.Skip(2).Append(left[i].Polygon[0]);

                var union = r.Union(l);

                // The merged median takes the left piece's thickness.
                plfs.Add(new RoadPlatform(new Polygon3D(union.ToList()), RoadPlatform.Type.Median, left[i].Thickness));
            }
            return plfs;
        }

        private IList<RoadPlatform> genMedianPlatform(RoadOffsetDirection direction, RoadString rs)
        {
            IEnumerable<RoadOffsetBaseEx> source = direction == RoadOffsetDirection.Left ? rs.RoadOffsets2.GetLeftOffsets() : rs.RoadOffsets2.GetRightOffsets();
            RoadGeometry geometry1 = rs.GetGeometry(true);
            // With no Median2 offset on this side there is no median; otherwise it spans from the
            // road geometry to the last Median2 offset in the side's list.
            if (!source.Any(o => o is Median2))
                return new List<RoadPlatform>();
            RoadGeometry geometry2 = rs.GetCWGeometry(direction, source.Last(o => o is Median2));
            // Median platforms use the carriageway thickness.
            return new PlatformsGenHelper(factor, factorZ).GeneratePlatformBetween(geometry1, geometry2, rs, RoadPlatform.Type.Median, this.CWThickness);
        }

        private void genLanePlatforms(RoadString rs)
        {
            this._geoCache.AddRange(this.GenLanePlatform(RoadOffsetDirection.Left, rs));
            this._geoCache.AddRange(this.GenLanePlatform(RoadOffsetDirection.Right, rs));
        }

        private IList<RoadPlatform> GenLanePlatform(RoadOffsetDirection direction, RoadString rs)
        {
            IEnumerable<RoadOffsetBaseEx> source = direction == RoadOffsetDirection.Left ? rs.RoadOffsets2.GetLeftOffsets() : rs.RoadOffsets2.GetRightOffsets();
            RoadGeometry inner = rs.GetGeometry(true);
            // The carriageway starts at the last median edge if this side has a median, otherwise
            // at the road geometry.
            if (source.Any(o => o is Median2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is Median2));
            if (!source.Any(o => o is CarriageWay2))
                return new List<RoadPlatform>();
            RoadGeometry outer = rs.GetCWGeometry(direction, source.Last(o => o is CarriageWay2));
            return new PlatformsGenHelper(factor, factorZ).GeneratePlatformBetween(inner, outer, rs, RoadPlatform.Type.CarriageWay, this.CWThickness);
        }

        private void genShoulderPlatforms(RoadString rs)
        {
            this._geoCache.AddRange(this.GenShoulderPlatform(RoadOffsetDirection.Left, rs));
            this._geoCache.AddRange(this.GenShoulderPlatform(RoadOffsetDirection.Right, rs));
        }

        private IList<RoadPlatform> GenShoulderPlatform(RoadOffsetDirection direction, RoadString rs)
        {
            IEnumerable<RoadOffsetBaseEx> source = direction == RoadOffsetDirection.Left ? rs.RoadOffsets2.GetLeftOffsets() : rs.RoadOffsets2.GetRightOffsets();
            RoadGeometry inner;
            // The inner edge comes from the nearest inner band present, checked in the order
            // carriageway, then median, then the road geometry.
            if (source.Any(o => o is CarriageWay2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is CarriageWay2));
            else if (source.Any(o => o is Median2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is Median2));
            else
                inner = rs.GetGeometry(true);
            if (!source.Any(o => o is Shoulder2))
                return new List<RoadPlatform>();
            RoadGeometry outer = rs.GetCWGeometry(direction, source.Last(o => o is Shoulder2));
            // Only shoulders use ShoulderThickness.
            return new PlatformsGenHelper(factor, factorZ).GeneratePlatformBetween(inner, outer, rs, RoadPlatform.Type.Shoulder, this.ShoulderThickness);
        }

        private void genVergePlatforms(RoadString rs)
        {
            this._geoCache.AddRange(this.GenVergePlatform(RoadOffsetDirection.Left, rs));
            this._geoCache.AddRange(this.GenVergePlatform(RoadOffsetDirection.Right, rs));
        }

        private IList<RoadPlatform> GenVergePlatform(RoadOffsetDirection direction, RoadString rs)
        {
            IEnumerable<RoadOffsetBaseEx> source = direction == RoadOffsetDirection.Left ? rs.RoadOffsets2.GetLeftOffsets() : rs.RoadOffsets2.GetRightOffsets();
            RoadGeometry inner;
            // The fallback chain is extended by shoulder; verges and drain reserves are generated
            // with zero thickness.
            if (source.Any(o => o is Shoulder2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is Shoulder2));
            else if (source.Any(o => o is CarriageWay2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is CarriageWay2));
            else if (source.Any(o => o is Median2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is Median2));
            else
                inner = rs.GetGeometry(true);
            if (!source.Any(o => o is Verge2))
                return new List<RoadPlatform>();
            RoadGeometry outer = rs.GetCWGeometry(direction, source.Last(o => o is Verge2));
            return new PlatformsGenHelper(factor, factorZ).GeneratePlatformBetween(inner, outer, rs, RoadPlatform.Type.Verge, 0.0);
        }

        private void genDrainReservePlatforms(RoadString rs)
        {
            this._geoCache.AddRange(this.GenDrainReservePlatform(RoadOffsetDirection.Left, rs));
            this._geoCache.AddRange(this.GenDrainReservePlatform(RoadOffsetDirection.Right, rs));
        }

        private IList<RoadPlatform> GenDrainReservePlatform(RoadOffsetDirection direction, RoadString rs)
        {
            IEnumerable<RoadOffsetBaseEx> source = direction == RoadOffsetDirection.Left ? rs.RoadOffsets2.GetLeftOffsets() : rs.RoadOffsets2.GetRightOffsets();
            RoadGeometry inner;
            // Drain reserves start at the last verge, shoulder, carriageway or median edge,
            // checked in that order, or else at the road geometry.
            if (source.Any(o => o is Verge2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is Verge2));
            else if (source.Any(o => o is Shoulder2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is Shoulder2));
            else if (source.Any(o => o is CarriageWay2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is CarriageWay2));
            else if (source.Any(o => o is Median2))
                inner = rs.GetCWGeometry(direction, source.Last(o => o is Median2));
            else
                inner = rs.GetGeometry(true);
            if (!source.Any(o => o is DrainReserve))
                return new List<RoadPlatform>();
            RoadGeometry outer = rs.GetCWGeometry(direction, source.Last(o => o is DrainReserve));
            return new PlatformsGenHelper(factor, factorZ).GeneratePlatformBetween(inner, outer, rs, RoadPlatform.Type.DrainReserve, 0.0);
        }
    }
}
