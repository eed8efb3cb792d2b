/*
 * Computes the cut and fill volumes between the terrain and the design platforms, then separately
 * for their subplatforms, and stores both in a new DtmComparisonResult. When any subplatform
 * exists, each platform is first reduced to the area its subplatforms leave over. Each item is
 * then matched to the boundary zone that holds it, and that zone's topsoil depth becomes its
 * offset. Compute must run before Result is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWReport;
using DALSARIO.Geometry;
using Platform = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.Engine.Volume
{
    public class DtmComparison : IVolumeCalculation
    {

        public DtmComparisonResult Result { get; private set; }
        private readonly IDtmComparisonOption option;
        public DtmComparison(IDtmComparisonOption option)
        {
            this.option = option;
        }

        public void Compute()
        {
            var withSubplatforms = GetPlatformWithSubplatforms(option);
            var platformResult = ComputePlatforms(withSubplatforms);

            // Subplatforms are measured over their whole outlines in a separate pass that does not
            // depend on the platform result.
            var subPlatformResult = ComputeSubplatforms(withSubplatforms);
            Result = new DtmComparisonResult(option)
            {
                Platforms = platformResult,
                SubPlatforms = subPlatformResult
            };
        }

        Dictionary<Platform, List<ISubPlatform>> GetPlatformWithSubplatforms(IDtmComparisonOption computeOption)
        {
            // Cast needs every value to implement ISubPlatform; otherwise enumeration throws
            // InvalidCastException.
            return computeOption.PlatformsWithSubPlatforms
                .ToDictionary(k => k.Key, v => v.Value.Cast<ISubPlatform>().ToList());
        }

        Dictionary<Platform, CondensedMeshWithPlatForm> ComputePlatforms(Dictionary<Platform, List<ISubPlatform>> platformWithSubplatforms)
        {
            Dictionary<Platform, IEnumerable<Polygon3D>> platformRemainingPoly;
            if (platformWithSubplatforms.Values.Any(p => p.Count != 0))//Only consider subplatform if there is
            {
                var algorithm = new ComputeRemainingPlatform2<ISubPlatform>(platformWithSubplatforms);
                platformRemainingPoly = algorithm.Compute();
            }
            else
            {
                // Without subplatforms, each platform is measured over its own outline as one
                // polygon.
                platformRemainingPoly = platformWithSubplatforms.ToDictionary(poly => poly.Key,
                    poly => (IEnumerable<Polygon3D>)new[] { new Polygon3D(poly.Key.PtList) });
            }

            var zoneId = new GroupPlatformByZone<Platform>(platformRemainingPoly.Keys.ToList(), option.Boundaries.Select(b => b.Item2).ToList()).ComputeGroup();
            var platformWithOffset = new Dictionary<Platform, double>();
            foreach (var group in zoneId)
            {
                foreach (var platform in group.Value)
                {
                    // Key -1 holds platforms outside every boundary, which get offset 0. Any other
                    // key is an index into Boundaries, so a platform in group 2 takes the
                    // TopSoilDepth of Boundaries[2], such as 0.3. Add throws if a platform is
                    // listed in two groups.
                    platformWithOffset.Add(platform, group.Key == -1 ? 0 : option.Boundaries[group.Key].Item1.TopSoilDepth);
                }
            }

            // Only platforms that appear in some zone group, -1 included, reach the cut/fill
            // calculation.
            var res = platformWithOffset.Select(p => Tuple.Create(p.Key, platformRemainingPoly[p.Key], platformWithOffset[p.Key])).ToList();
            var pfCalc = new CutFill(option.Terrain)
            {
                CutFillOptions = CutFill.Options.MeshPlatformPolygon | CutFill.Options.HandleOverlappingPolygon
            };

            return pfCalc.Difference(res);
        }

        Dictionary<ISubPlatform, CondensedMeshWithPlatForm> ComputeSubplatforms(Dictionary<Platform, List<ISubPlatform>> platformWithSubplatforms)
        {
            var subPlatforms = (from val in platformWithSubplatforms.Values
                                from val2 in val
                                select val2).ToList();
            var grp = new GroupPlatformByZone<ISubPlatform>(subPlatforms,
                option.Boundaries.Select(b => b.Item2).ToList()).ComputeGroup();
            var platformWithOffset = new Dictionary<ISubPlatform, double>();
            foreach (var group in grp)
            {
                foreach (var platform in group.Value)
                {
                    platformWithOffset.Add(platform, group.Key == -1 ? 0 : option.Boundaries[group.Key].Item1.TopSoilDepth);
                }
            }

            // ToDictionary needs each subplatform to occur only once across all platforms; a
            // repeat throws.
            var platformRemainingPoly = subPlatforms
                .ToDictionary(k => k, v => (IEnumerable<Polygon3D>)new[] { new Polygon3D(v.PtList) });
            // The lookup platformWithOffset[p] throws KeyNotFoundException if grouping left a
            // subplatform out, so every subplatform must fall in some group.
            var platforms = subPlatforms.Select((p, i) => new Tuple<ISubPlatform, IEnumerable<Polygon3D>, double>(p, platformRemainingPoly[p], platformWithOffset[p])).ToList();
            var pfCalc = new CutFill(option.Terrain)
            {
                CutFillOptions = CutFill.Options.MeshPlatformPolygon | CutFill.Options.HandleOverlappingPolygon
            };

            return pfCalc.Difference(platforms);
        }
    }
}
