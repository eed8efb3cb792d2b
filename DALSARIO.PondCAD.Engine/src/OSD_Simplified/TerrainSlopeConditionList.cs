using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    /// <summary>
    /// The PSD and SSR tables of the simplified OSD method: one table per rainfall region (Region1
    /// to Region5) and one per district that has its own (with an inlet column). SSR and PSD come
    /// from the district's region, SSR2, PSD2 and the inlet from the district's own table, NaN where
    /// it has none. Values are interpolated on the impervious percentage and held at the first and
    /// last rows outside them.
    /// </summary>
    public class TerrainSlopeConditionList
    {
        /// <summary>
        /// Region 5 must stay last, because regionTable falls back to Regions.Last().
        /// </summary>
        public List<TerrainslopeConditionListItem> Regions { get; } = new List<TerrainslopeConditionListItem>
        {
            new TerrainslopeConditionListItem(RegionInMalaysia.Region1, new Region1().List),
            new TerrainslopeConditionListItem(RegionInMalaysia.Region2, new Region2().List),
            new TerrainslopeConditionListItem(RegionInMalaysia.Region3, new Region3().List),
            new TerrainslopeConditionListItem(RegionInMalaysia.Region4, new Region4().List),
            new TerrainslopeConditionListItem(RegionInMalaysia.Region5, new Region5().List),
        };

        public List<TerrainslopeConditionListItem> Locations { get; } = new List<TerrainslopeConditionListItem>
        {
            new TerrainslopeConditionListItem(CitiesInMalaysia.JohorJohorBahru, new RegionJohorBahru().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.JohorBatuPahat, new RegionJohorBatuPahat().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.JohorSegamat, new RegionJohorSegamat().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.KedahAlorStar, new RegionKedahAlorSetar().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.KelantanKotaBahru, new RegionKelantanKotaBahru().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.KualaLumpur, new RegionKualaLumpur().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.MelakaBandarMelaka, new RegionMelakaBandarMelaka().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.NegeriSembilanKualaPilah, new RegionNegeriSembilanKualaPilah().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.NegeriSembilanSeremban, new RegionNegeriSembilanSeremban().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.PahangCameronHighlands, new RegionPahangCameronHighland().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.PahangKuantan, new RegionPahangKuantan().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.PahangRaub, new RegionPahangRaub().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.PerakKualaKangar, new RegionPerakKualaKangar().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.PerakTelukIntan, new RegionPerakTelukIntan().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.PerakIpoh, new RegionPerakIpoh().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.SelangorKualaKubuBahru, new RegionSelangorKualaKubuBahru().List),
            new TerrainslopeConditionListItem(CitiesInMalaysia.TerengganuKualaTerengganu, new RegionTerengganuKualaTerengganu().List),
        };

        public double getSSR(string location, Terrain terrainType, double percentage) => lookup(regionTable(location), terrainType, percentage, c => c.SSR);

        public double getPSD(string location, Terrain terrainType, double percentage) => lookup(regionTable(location), terrainType, percentage, c => c.PSD);

        public double getSSR2(string location, Terrain terrainType, double percentage) => lookup(locationTable(location), terrainType, percentage, c => c.SSR);

        public double getPSD2(string location, Terrain terrainType, double percentage) => lookup(locationTable(location), terrainType, percentage, c => c.PSD);

        public double getInlet(string location, Terrain terrainType, double percentage) => lookup(locationTable(location), terrainType, percentage, c => c.Inlet);

        /// <summary>
        /// A district that matches no region takes the Region 5 table, as table5A3RegionItem does.
        /// </summary>
        private List<TerrainSlopeCondition> regionTable(string location)
        {
            var region = RegionInMalaysia.ContainsCity(location);
            return (Regions.FirstOrDefault(r => r.Region == region) ?? Regions.Last()).List;
        }

        private List<TerrainSlopeCondition> locationTable(string location)
        {
            // Null for a district without its own table. lookup turns that into NaN.
            return Locations.FirstOrDefault(l => l.Region == location)?.List;
        }

        private static double lookup(List<TerrainSlopeCondition> table, Terrain terrainType, double percentage, System.Func<TerrainSlopeCondition, double> value)
        {
            // Rows are sorted on every call, so the order of a table's entries does not matter.
            var rows = table?.Where(c => c.TerrainType == terrainType).OrderBy(c => c.Percentage).ToList();
            if (rows == null || rows.Count == 0)
                return double.NaN;
            if (percentage <= rows[0].Percentage)
                return value(rows[0]);
            // Here percentage is above rows[0].Percentage, so any match has upper of at least 1
            // and rows[upper - 1] exists.
            var upper = rows.FindIndex(c => c.Percentage >= percentage);
            if (upper < 0)
                return value(rows[rows.Count - 1]);
            var lo = rows[upper - 1];
            var hi = rows[upper];
            // lo.Percentage < percentage <= hi.Percentage, so the divisor is never zero. For
            // example, rows at 50 giving 0.4 and 70 giving 0.6 with percentage 60 give 0.4 + 10 /
            // 20 * 0.2 = 0.5.
            return value(lo) + (percentage - lo.Percentage) / (hi.Percentage - lo.Percentage) * (value(hi) - value(lo));
        }
    }
}
