/*
 * Moves legacy ESCP soil-loss, sediment-yield and sediment-trapping data into the newer Data
 * model. The rainfall factor is copied first, and the storm values are taken from the first yield
 * zone. A single list of phase conditions, one for each distinct site-condition name, then drives
 * both steps that follow. For every zone named in either legacy source, a SoilZoneCondition is
 * built with one SoilData per phase. One trapping is built per phase, the EW controlled trapping
 * takes the old trapping values, and every trapping includes every zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Data.Parameters.ESCP;

namespace DALSARIO.PondCAD.Data.Entities.ESCP.Legacy
{
    public class Converter
    {
        public void Convert(SoilLosses soilLossesSource, SedimenYields sedimenYieldsSource, SedimentTrapping sedimentTrapping, Data target)
        {
            // Rainfall values
            target.RainfallInfo.R = soilLossesSource.R;
            // When there are no yield zones, the target keeps its current storm duration and
            // rainfall depth.
            if (sedimenYieldsSource.Zones.Count() > 0)
            {
                target.RainfallInfo.StormDuration = sedimenYieldsSource.Zones.First().StormDuration;
                target.RainfallInfo.RainfallDepth = sedimenYieldsSource.Zones.First().RainfallDepth;
            }

            // Zone conditions
            var zonesFlat = soilLossesSource.SoilLossConditions.SelectMany(ss => ss.Zones.Select(sss => sss.ZoneName))
                .Concat(sedimenYieldsSource.Zones.Select(zz => zz.ZoneName)).Distinct();
            // One PhaseCondition object per distinct site-condition name; the same list is used
            // for the zone data and the trappings, so both come out in the same phase order.
            var phaseConditions = soilLossesSource.SoilLossConditions.Select(ss => ss.SiteCondition).Distinct()
                .Select(ph => new PhaseCondition(ph)).ToList();
            // Zone names are the distinct union of soil-loss zone names followed by yield zone
            // names, in first-seen order; for example A, B and B, C give A, B, C.
            foreach (var zone in zonesFlat)
            {
                var soilZoneCondition = SoilZoneCondition(zone, phaseConditions, soilLossesSource, sedimenYieldsSource);
                target.FullSiteData.Data.Add(soilZoneCondition);
            }

            // Trapping info            
            foreach (var phaseCondition in phaseConditions)
            {
                // One trapping per phase, created in the phaseConditions order.
                var trapping = new SedimentTrapping(phaseCondition);
                target.Trappings.Data.Add(trapping);
            }

            // - Copy values from old sediment trapping for the ARI, BulkDensity, DesignedSedimentZoneCapacity, IncludeInDesign and TrappingEfficiency under Ewcontrolled
            var ewControlTrapping = target.Trappings.Data.FirstOrDefault(dt => dt.PhaseCondition.Name == PhaseConditionStr.EWControlled);
            if (ewControlTrapping != null)
            {
                ewControlTrapping.ARI = sedimentTrapping.ARI;
                ewControlTrapping.BulkDensity = sedimentTrapping.BulkDensity;
                ewControlTrapping.DesignedSedimentZoneCapacity = sedimentTrapping.DesignedSedimentZoneCapacity;
                ewControlTrapping.IncludeInDesign = sedimentTrapping.IncludeInDesign;
                ewControlTrapping.TrappingEfficiency = sedimentTrapping.TrappingEfficiency;
            }

            // - Selection of zones - no UI for it so just do all
            foreach (var trapping in target.Trappings.Data)
            {
                // Every trapping receives an included row for every zone, so the list holds
                // trappings times zones entries.
                foreach (var zone in target.FullSiteData.Data)
                {
                    trapping.ZoneInclusion.Add(new ZoneRowInclude(zone.Zone, true));
                }
            }
        }

        /// <summary>
        /// Builds the per-phase soil data for one zone from whichever legacy source has entries for
        /// that name.
        /// </summary>
        private static SoilZoneCondition SoilZoneCondition(string zone, List<PhaseCondition> phaseConditions, SoilLosses soilLossesSource, SedimenYields sedimenYieldsSource)
        {
            // Sums A over every yield row with this zone name, giving 0 when there are none; the
            // sum is the second constructor argument.
            var tc = sedimenYieldsSource.Zones.Where(zz => zz.ZoneName == zone).Sum(zz => zz.A);
            var soilZoneCondition = new SoilZoneCondition(new Zone(zone), tc);
            // Only the first yield row with this name supplies factors, and the same values are
            // copied into every phase.
            var zoneSedimentYield = sedimenYieldsSource.Zones.FirstOrDefault(zz => zz.ZoneName == zone);
            foreach (var phaseCondition in phaseConditions)
            {
                var conditionSoilData = new SoilData(phaseCondition);
                // - Soil Loss Data
                if (zoneSedimentYield != null)
                {
                    conditionSoilData.CFactor = zoneSedimentYield.CFactor;
                    conditionSoilData.K = zoneSedimentYield.K;
                    conditionSoilData.PFactor = zoneSedimentYield.PFactor;
                    conditionSoilData.RunoffCoefficient = zoneSedimentYield.C;
                    conditionSoilData.SurfaceCondition = zoneSedimentYield.SoilLoss.SurfaceCondition;
                    conditionSoilData.Tc = zoneSedimentYield.Tc;
                }

                // The null-conditional makes this null when no soil-loss condition carries the
                // phase name, as well as when the condition lacks the zone.
                var conditionZonesSedimentYield = soilLossesSource.SoilLossConditions
                    .FirstOrDefault(ss => ss.SiteCondition == phaseCondition.Name)?
                    .Zones.FirstOrDefault(sld => sld.ZoneName == zone);
                if (conditionZonesSedimentYield != null)
                {
                    // The LS entries are appended, and LS itself is then copied explicitly rather
                    // than derived from them.
                    conditionSoilData.LSes.AddRange(conditionZonesSedimentYield.LSes);
                    conditionSoilData.LS = conditionZonesSedimentYield.LS;
                    conditionSoilData.Composition = conditionZonesSedimentYield.Composition;
                    conditionSoilData.LandUse = conditionZonesSedimentYield.LandUse;
                    conditionSoilData.SoilTexture = conditionZonesSedimentYield.SoilTexture;
                }

                // Each phase gets a SoilData even when neither source has data for this zone,
                // leaving it at its constructor values.
                soilZoneCondition.Data.Add(conditionSoilData);
            }
            return soilZoneCondition;
        }
    }
}
