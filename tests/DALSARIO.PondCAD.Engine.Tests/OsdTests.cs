using System;
using System.Linq;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Engine.OSD_Simplified;
using Xunit;

namespace DALSARIO.PondCAD.Engine.Tests
{
    public class OsdTests
    {
        [Fact]
        public void OsdSizingGivesStoragePermittedDischargeAndOutletByHand()
        {
            // Q = 0.5 ha x 180 mm/h = 250 l/s; c = 0.875 x 50 (1 - 0.459 x 0.2) = 39.734,
            // d = 0.214 x 50^2 / 250 = 2.14; SSR = 0.06 x 10 x (250 - 39.734 - 2.14).
            var ssr = new AboveGroundSSRCalc();
            Assert.Equal(124.8758, ssr.Calculate(50, 0.5, 180, 10), 3);
            Assert.Equal(250, ssr.Q, 6);

            // a = 20 (0.333 x 16 + 15 + 3.75) = 481.56, b = 32000: smaller root of x^2 - a x + b.
            Assert.Equal(79.6124, new AboveGroudStoragePSDCalc().Calculate(20, 15, 100, 80), 3);

            // Ao = 0.1 / (0.6 sqrt(2 g)) = 0.037627 m2, a 0.2189 m circle.
            double area;
            Assert.Equal(0.21888, new OutletCalculator().PrimaryOutlet(0.1, 0.6, 1, 1, out area), 4);
            Assert.Equal(0.037627, area, 5);
        }

        [Fact]
        public void SlopedPondDepthIsTheSmallestRealRootOfItsVolume()
        {
            // 10 x 8 top, 1 m deep, 1:1 sides: (80 + 4 x 63 + 48) / 6 = 63.333 m3.
            var sloped = new AboveGroundRectangularPondVolume(10, 8, 1, 1);
            Assert.Equal(63.3333, sloped.GetVolume(), 4);
            // 4/3 d^3 - 18 d^2 + 80 d = 63.333 has d = 1 as its only real root.
            Assert.Equal(1, sloped.GetDepthOfWater(63.3333333333), 6);
            Assert.Equal(0.5, new AboveGroundRectangularPondVolume(10, 8, 1, 0).GetDepthOfWater(40), 6);
        }

        [Fact]
        public void IrregularPondDepthFillsItsSlicesFromTheInvertUp()
        {
            // Levels 11 and 10, 100 m2 at both: 50 m3 stands 0.5 m deep.
            var pond = new IrregularPondVolume(new double[] { 1, 2, 11, 10, 100, 100 });
            Assert.Equal(100, pond.GetVolume(), 6);
            Assert.Equal(0.5, pond.GetDepthOfWater(50), 6);
        }

        [Fact]
        public void SimplifiedOsdTakesRegionAndDistrictTablesInterpolatedOnImperviousShare()
        {
            var table = new TerrainSlopeConditionList();
            var kl = CitiesInMalaysia.KualaLumpur;

            Assert.Equal(RegionInMalaysia.Region1, RegionInMalaysia.ContainsCity(kl));
            // Halfway between the 40 % and 50 % rows: Region 1 mild, then Kuala Lumpur's own table.
            Assert.Equal(77.7, table.getPSD(kl, Terrain.Mild, 45), 6);
            Assert.Equal(353.6, table.getSSR(kl, Terrain.Mild, 45), 6);
            Assert.Equal(72.2, table.getPSD2(kl, Terrain.Mild, 45), 6);
            Assert.Equal(342.95, table.getSSR2(kl, Terrain.Mild, 45), 6);
            Assert.Equal(181.5, table.getInlet(kl, Terrain.Mild, 45), 6);
            // Below the first row the 25 % row holds; a district without its own table has no SSR2.
            Assert.Equal(305.2, table.getSSR2(kl, Terrain.Lowlying, 10), 6);
            Assert.True(double.IsNaN(table.getPSD2(CitiesInMalaysia.SelangorSepang, Terrain.Mild, 45)));
            Assert.Equal(77.7, table.getPSD(CitiesInMalaysia.SelangorSepang, Terrain.Mild, 45), 6);
        }

        [Fact]
        public void AlorStarMildStorageRisesWithTheImperviousShareAsInItsRegion()
        {
            var table = new TerrainSlopeConditionList();
            var alorStar = CitiesInMalaysia.KedahAlorStar;

            // The town's own table gives Region 3's mild figures, one for each row.
            Assert.Equal(new[] { 295.5, 328.3, 360.3, 454.0, 521.6 }, new[] { 25, 40, 50, 75, 90 }.Select(p => table.getSSR2(alorStar, Terrain.Mild, p)));
        }

        [Fact]
        public void AlorStarSteepDischargeRisesWithTheImperviousShareAsInItsRegion()
        {
            var table = new TerrainSlopeConditionList();
            var alorStar = CitiesInMalaysia.KedahAlorStar;

            Assert.Equal(new[] { 77.3, 78.2, 78.6, 79.5, 79.8 }, new[] { 25, 40, 50, 75, 90 }.Select(p => table.getPSD2(alorStar, Terrain.Steep, p)));
        }

        [Fact]
        public void Table5A3InterpolatesBetweenAreasAndPercentagesAndClampsTheDischargeTable()
        {
            var table = new table5A3RegionItem();
            double volume, inlet, outlet, weir;

            // Region 1 low-lying rows (1 ha, 50 %) and (2 ha, 50 %), halfway between.
            table.getData(CitiesInMalaysia.KualaLumpur, Terrain.Lowlying, 50, 1.5, out volume, out inlet, out outlet, out weir);
            Assert.Equal((394 + 950) / 2.0, volume, 6);
            Assert.Equal((465 + 505) / 2.0, inlet, 6);
            Assert.Equal((195 + 276) / 2.0, outlet, 6);
            Assert.Equal((0.1698 + 0.2003) / 2, weir, 6);

            // Mild discharge table: 0.05 lies between the 0.04 and 0.06 rows; 2.0 is past the last.
            table.getDataDischargeMethod(Terrain.Mild, 0.05, 2.0, out inlet, out outlet, out weir);
            Assert.Equal(292.5, inlet, 6);
            Assert.Equal(0.0673, weir, 6);
            Assert.Equal(1114, outlet, 6);
        }

        [Fact]
        public void Table5A3AtNinetyPercentInterpolatesBetweenAreas()
        {
            double volume, inlet, outlet, weir;

            // Region 1 low-lying rows (1 ha, 90 %) and (2 ha, 90 %), halfway between.
            new table5A3RegionItem().getData(CitiesInMalaysia.KualaLumpur, Terrain.Lowlying, 90, 1.5, out volume, out inlet, out outlet, out weir);
            Assert.Equal((540 + 1360) / 2.0, volume, 6);
            Assert.Equal((195 + 276) / 2.0, outlet, 6);
        }

        [Fact]
        public void Table5A3AboveNinetyPercentOnTheLargestSiteGivesNaN()
        {
            double volume, inlet, outlet, weir;

            // 95 % lies above the last row, and a 6 ha site is held at the 5 ha rows.
            new table5A3RegionItem().getData(CitiesInMalaysia.KualaLumpur, Terrain.Lowlying, 95, 6, out volume, out inlet, out outlet, out weir);
            Assert.True(double.IsNaN(volume) && double.IsNaN(inlet) && double.IsNaN(outlet) && double.IsNaN(weir));
        }

        [Fact]
        public void DischargeMethodOnATerrainWithoutRowsGivesNaN()
        {
            double inlet, outlet, weir;

            // The low-lying discharge table has no rows.
            new table5A3RegionItem().getDataDischargeMethod(Terrain.Lowlying, 0.05, 0.02, out inlet, out outlet, out weir);
            Assert.True(double.IsNaN(inlet) && double.IsNaN(outlet) && double.IsNaN(weir));
        }

        [Fact]
        public void NearestDistrictToAPositionIsFoundWithItsDistance()
        {
            var site = new NearestGaugeLocation(3, 8, 24, 101, 41, 24);
            site.calculate();

            Assert.Equal(CitiesInMalaysia.KualaLumpur, new FC4UrbanCentre().List[site.NearestLocation]);
            Assert.True(site.distance < 1);
        }
    }
}
