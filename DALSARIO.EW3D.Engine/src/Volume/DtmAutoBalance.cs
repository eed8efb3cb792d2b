using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Platform = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.Engine.Volume
{
    /// <summary>
    /// Repeatedly runs the platform comparison and shifts the free platforms of each selected zone
    /// until its fill minus cut is within tolerance of the zone's target.
    /// </summary>
    public class DtmAutoBalance
    {
        /// <summary>
        /// Accumulated vertical shift per platform, keyed by InputIndexReference; repeated passes
        /// add to the same entry.
        /// </summary>
        public Dictionary<int, double> PlatformOffsets { get; } = new Dictionary<int, double>();

        private readonly DtmComparison _inner;
        private readonly AutoBalanceOptions _option;

        public DtmAutoBalance(AutoBalanceOptions option)
        {
            _option = option;
            _inner = new DtmComparison(option.AnalysisOptions);
        }

        public void Compute()
        {
            if (_option.BalanceZones.Any())
            {
                var ploygons = _option.AnalysisOptions.Boundaries.Select(b => b.Item2).ToList();
                var grp = new GroupPlatformByZone<Platform>(_option.AnalysisOptions.PlatformsWithSubPlatforms.Select(p => p.Key).ToList(), ploygons).ComputeGroup();
                // Key -1 holds platforms outside every boundary; those are never balanced.
                grp.Remove(-1);
                for (int i = 0; i < _option.AnalysisOptions.Boundaries.Count; i++)
                {
                    // Group keys are boundary indices, so a zone is dropped by its position in
                    // Boundaries when its boundary is not listed for balancing.
                    if (!_option.BalanceZones.Contains(_option.AnalysisOptions.Boundaries[i].Item1))
                    {
                        grp.Remove(i);
                    }
                }

                while (grp.Any())
                {
                    // The comparison is rerun each pass because the previous pass moved the
                    // platform points.
                    _inner.Compute();
                    var currentResult = _inner.Result;

                    foreach (var group in grp.ToArray())
                    {
                        // The target is scaled by 1,000,000,000 before comparing with the computed
                        // volumes, and the 100,000 tolerance below is in the same scaled units.
                        var diff = ChangePlatformHeight(currentResult.Platforms, group.Value, _option.AnalysisOptions.Boundaries[group.Key].Item1.DesiredCutFill * 1000000000);
                        if (Math.Abs(diff) < 100000)
                        {
                            grp.Remove(group.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves every non-fixed platform in the group by the same height, equal to the volume
        /// excess divided by their combined area: down for excess fill, up for excess cut. Example:
        /// a fill excess of 500 over 250 of area lowers them by 2. Returns the excess measured
        /// before the move, or 0 when no platform of the group is free to move.
        /// </summary>
        private decimal ChangePlatformHeight(Dictionary<Platform, CondensedMeshWithPlatForm> result, List<Platform> platforms, double desiredCutFill)
        {
            var flPl = platforms.Where(pl => !pl.FixHeight).ToList();
            var fill = GetVolume(result, platforms, PlatFormCondition.FillType);
            var cut = GetVolume(result, platforms, PlatFormCondition.CutType);
            // Positive when fill exceeds cut plus the target.
            var totalVolDiff = fill - cut - (decimal)desiredCutFill;
            var footPrint = flPl.Sum(pl => (decimal)pl.PlatformArea);
            // A group whose platforms are all FixHeight has a zero footprint and nothing to move:
            // it reports no excess, so it leaves the balance.
            if (footPrint == 0)
                return 0;
            decimal determinedHeight = -totalVolDiff / footPrint;
            foreach (var pl in flPl)
            {
                var pts = pl.PtList.Select(pt => new Point3D(pt.X, pt.Y, pt.Z + (double)determinedHeight)).ToList();
                // The list is replaced rather than edited in place, so the platform keeps a new
                // point list.
                pl.PtList = pts;
                RegisterPlatformOffset(pl, (double)determinedHeight);
            }

            return totalVolDiff;
        }

        private void RegisterPlatformOffset(Platform platform, double change)
        {
            var id = platform.InputIndexReference;
            if (PlatformOffsets.ContainsKey(id))
            {
                PlatformOffsets[id] += change;
            }
            else
            {
                PlatformOffsets.Add(id, change);
            }
        }

        /// <summary>
        /// Sums one condition's volume over the result entries whose platform is in the given list.
        /// </summary>
        decimal GetVolume(Dictionary<Platform, CondensedMeshWithPlatForm> result, List<Platform> platforms, PlatFormCondition type)
        {
            return result.Where(plR => platforms.Contains(plR.Key))
                .Sum(mshPlatform => (decimal)mshPlatform.Value.CutFillVolume[type]);
        }
    }
}
