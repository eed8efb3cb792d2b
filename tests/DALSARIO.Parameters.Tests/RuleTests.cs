/*
 * Checks the rules that the setters, lookups and converters of the parameter groups apply: coupled
 * length limits, presets that override values set by hand, height bands for retaining structures,
 * gradient bands, manhole part rules, footer text, water demand units, property grid texts, road
 * drain and kerb names, and curve widening. Each test sets values on a new group and reads back
 * what the group kept or returned. The expected numbers therefore record the group's current rules
 * and defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.LoopWin;
using DALSARIO.Parameters.Road;
using DALSARIO.Parameters.SewNet;
using Xunit;

namespace DALSARIO.Parameters.Tests
{
    /// <summary>
    /// The rules that the parameter groups apply to the values set on them.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void DrainLengthLimitsKeepMinimumBelowMaximum()
        {
            // The limit groups are taken from a new DraNet.InputLimit, so they start from its
            // defaults.
            var limit = new DraNet.InputLimit();

            limit.MinDrainLength = 100;
            // A maximum of 0.5, set below the minimum of 100, ends with the minimum at 1 and the
            // maximum at 100, not at 100 and 0.5.
            limit.MaxDrainLength = 0.5;
            Assert.Equal(new[] { 1.0, 100 }, new[] { limit.MinDrainLength, limit.MaxDrainLength });

            // The maximum is raised first, so the minimum of 150 is already below it when it is
            // set.
            limit.MaxDrainLength = 300;
            limit.MinDrainLength = 150;
            Assert.Equal(new[] { 150.0, 300 }, new[] { limit.MinDrainLength, limit.MaxDrainLength });
        }

        [Fact]
        public void SuDrainTypeHasTheShortCodeOfItsDrains()
        {
            // The short code for SUDrain is the same as its enum name.
            Assert.Equal("SUDrain", DraNet.Drain.DrainTypeStringConverter.ToShortString(DraNet.Drain.DrainType.SUDrain));
        }

        [Fact]
        public void PlatformGridSizePresetSetsTheSizeAndUserDefinedKeepsIt()
        {
            // Choosing the High preset sets the grid size to 15.
            var analysis = new EW3D.Analysis { PlatformGridSizeType = PlatformGridSizeEnum.High };
            Assert.Equal(15, analysis.PlatformGridSize);

            // While a preset is selected, setting the size directly to 3 is ignored and 15 stays.
            analysis.PlatformGridSize = 3;
            Assert.Equal(15, analysis.PlatformGridSize);

            analysis.PlatformGridSizeType = PlatformGridSizeEnum.UserDefined;
            // Only under UserDefined does a size of 3 stay.
            analysis.PlatformGridSize = 3;
            Assert.Equal(3, analysis.PlatformGridSize);
        }

        [Theory]
        [InlineData(3.0, null)]
        [InlineData(9.001, "Gabion Wall")]
        [InlineData(9.002, "Reinforced Concrete Wall")]
        [InlineData(30.001, "Reinforced Earth Wall")]
        [InlineData(30.002, null)]
        public void RetainingStructureIsPickedByWallHeight(double height, string expected)
        {
            // Neighbouring bands are told apart at the third decimal: 9.001 still picks the gabion
            // wall and 9.002 already picks the concrete wall, while 3.0 and 30.002 match no band,
            // so ?.Name gives null.
            Assert.Equal(expected, new RetainingStructures().GetStructure(height)?.Name);
        }

        [Fact]
        public void RetainingStructureOverlappingAnotherIsNotAdded()
        {
            var structures = new RetainingStructures();

            // The range 10 to 11 lies inside an existing band, so Add returns false; 30.001 to 40
            // starts at a height that still picks the reinforced earth wall, yet it is accepted,
            // so sharing that boundary value is not an overlap.
            Assert.False(structures.Add(new RetainingStructure("Sheet Pile", 10, 11, Color.Blue, LineEnum.ConstLineWeight.LW_50)));
            Assert.True(structures.Add(new RetainingStructure("Sheet Pile", 30.001, 40, Color.Blue, LineEnum.ConstLineWeight.LW_50)));
        }

        [Fact]
        public void SlopeAngleFindsItsGradientBand()
        {
            var manMade = new GradientCategories().ManMadeSlope;

            // The angle -5 still finds the 1(V):2(H) band, while 80 lies beyond every band of the
            // man-made slope.
            Assert.Equal("1(V):2(H)", manMade.FindProfile(-5).Comment);
            Assert.Equal("1(V):1(H)", manMade.FindProfile(45).Comment);
            Assert.Null(manMade.FindProfile(80));
        }

        [Fact]
        public void ManholeShaftPartsStayEqualAndInnerDiameterStaysBelowOuter()
        {
            var parts = new ManholeDimensionParts(1200);
            // Part B is set to 1200 with the true flag before the rules below are checked against
            // it.
            parts.SetPart('B', 1200, true);

            // Lower-case 'a' is accepted for part A, and setting it to 900 also sets D and N,
            // which keeps the shaft parts equal.
            Assert.True(parts.SetPart('a', 900));
            Assert.Equal(new[] { 900, 900, 900 }, new[] { parts['A'], parts['D'], parts['N'] });
            // With B at 1200, an A of 1200 is refused, because the inner diameter must stay below
            // the outer one.
            Assert.False(parts.SetPart('A', 1200));
            // A value of 0 does not pass validation for part C.
            Assert.False(parts.Validate('C', 0));
        }

        [Fact]
        public void FooterDropsADateThatTheHeaderAlreadyPrints()
        {
            var report = new ParaReport { HeaderString = "Printed [DATE]", FooterString = "[DATE]Page 1" };

            // The header already prints [DATE], so the footer's [DATE] token is dropped and only
            // Page 1 is left.
            Assert.Equal("Page 1", report.ConvertedFooter());
        }

        [Fact]
        public void WaterDemandConvertsThroughLitres()
        {
            // 330 imperial gallons at 4.54609188 litres each give the litre figure.
            Assert.Equal(330 * 4.54609188, WaterDemandUnit.ImperialGallonPerDay.ConvertTo(WaterDemandUnit.LiterPerDay, 330), 9);
            // Between two gallon units the value goes through litres: 100 × 4.54609188 ÷
            // 3.78541178 gives about 120.095 US gallons, checked to 9 decimals.
            Assert.Equal(100 * 4.54609188 / 3.78541178, WaterDemandUnit.ImperialGallonPerDay.ConvertTo(WaterDemandUnit.USGallonPerDay, 100), 9);
        }

        [Fact]
        public void PropertyGridTextsMapBackToTheirValues()
        {
            // The converters map the texts shown in a property grid back to values, so the text No
            // gives false.
            Assert.Equal(false, new Converter.YesNoConverter().ConvertFrom("No"));
            // Any text that is not a slope symbol name falls back to Arc.
            Assert.Equal(SlopeSymbolType.StandardLine, new SlopeSymbolTypeConverter().ConvertFrom("Standard Line"));
            Assert.Equal(SlopeSymbolType.Arc, new SlopeSymbolTypeConverter().ConvertFrom("Wave"));
            // TypeDescriptor finds the enum's converter, which shows the member VdTextVerCen as
            // the text Center.
            Assert.Equal("Center", TypeDescriptor.GetConverter(typeof(TextEnum.ConstVerJust)).ConvertToString(TextEnum.ConstVerJust.VdTextVerCen));
            // The converter is read from the PlatformMark property rather than from its enum type,
            // so it is the converter that the property grid uses.
            var platformMark = TypeDescriptor.GetProperties(typeof(EW3D.Analysis))[nameof(EW3D.Analysis.PlatformMark)].Converter;
            Assert.Equal(PlatformMarkEnum.FollowIndex, platformMark.ConvertFrom("Follow Index"));
        }

        [Fact]
        public void RoadDrainAndKerbNamesRoundTripAndUnknownNamesThrow()
        {
            // Every road drain type must come back unchanged after ToString and then FromString.
            foreach (Road.Drain.DrainType type in Enum.GetValues(typeof(Road.Drain.DrainType)))
            {
                Assert.Equal(type, Road.Drain.DrainTypeStringConverter.FromString(Road.Drain.DrainTypeStringConverter.ToString(type)));
            }
            // Kerb names are parsed by Road.Kerb's own converter, so Kerb Type B gives TypeB.
            Assert.Equal(Road.Kerb.KerbType.TypeB, Road.Kerb.DrainTypeStringConverter.FromString("Kerb Type B"));
            // Assert.Throws matches the exact type, so an unknown name must throw a plain
            // Exception and not a subclass of it.
            Assert.Throws<Exception>(() => Road.Drain.DrainTypeStringConverter.FromString("half round"));
            // 9 is not a drain type, so GetDimension throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new Road.Drain.DrainTypes().GetDimension((Road.Drain.DrainType)9));
        }

        [Fact]
        public void CurveWideningGrowsAsTheCurveTightensAndWithTheLaneCount()
        {
            // The lookups use the defaults that a new ParaRoad carries.
            var widening = new ParaRoad().CurveWideningData;
            var vehicle = CurveWideningData.VehicleType.B12m;

            // The second argument is the lane count, 2 or 4, and the last one sets how tight the
            // curve is, 75 against 1500; 3.0 and 60 stay the same in every call.
            double tight = widening.LookUp(vehicle, 2, 3.0, 60, 75);
            double wide = widening.LookUp(vehicle, 2, 3.0, 60, 1500);

            Assert.True(tight > wide);
            // Four lanes must give exactly twice the widening of two lanes, checked to 9 decimals.
            Assert.Equal(tight * 2, widening.LookUp(vehicle, 4, 3.0, 60, 75), 9);
            // A long articulated vehicle needs more room than a single unit truck.
            Assert.True(widening.LookUp(CurveWideningData.VehicleType.WB15, 2, 3.0, 60, 75) > widening.LookUp(CurveWideningData.VehicleType.SU, 2, 3.0, 60, 75));
        }
    }
}
