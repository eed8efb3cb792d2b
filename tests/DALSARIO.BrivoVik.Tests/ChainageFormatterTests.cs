using System;
using DALSARIO.Parameters.Road;
using Xunit;

namespace DALSARIO.BrivoVik.Tests
{
    using Parameter = DALSARIO.Parameters.Parameter;

    public class ChainageFormatterTests
    {
        private static ChainageFormatter Formatter(AlignmentLabelFormat format, out Parameter parameter)
        {
            parameter = new Parameter();
            parameter.RoadDesign.AlignmentLabelFormat = format;
            return new ChainageFormatter(parameter);
        }

        [Fact]
        public void ChainagesAreLabelledInMetresOrAsKilometrePlusMetres()
        {
            var metres = Formatter(AlignmentLabelFormat.Chainage, out var parameter);
            // The horizontal form takes its decimals from RoadDetailLayers, so 2 gives "1234.50".
            parameter.RoadDetailLayers.DecimalPoint = 2;
            Assert.Equal("CH 1234.50", metres.FormatForHorizontal(1234.5));

            var station = Formatter(AlignmentLabelFormat.Station, out parameter);
            parameter.RoadCrossSectDetailLayers.DecimalPoint = 1;
            // The vertical form takes its decimals from RoadCrossSectDetailLayers; 1234.5 m splits
            // into 1 km and 234.5 m.
            Assert.Equal("1+234.5", station.FormatForVertical(1234.5));
        }

        [Fact]
        public void TheStationFormPadsTheMetresAndKeepsItsDecimalsWhileMetresMayDropThem()
        {
            var station = Formatter(AlignmentLabelFormat.Station, out _);
            // The metres are padded to three digits, so 5 becomes "005".
            Assert.Equal("1+005", station.Format(1005, 0));
            Assert.Equal("-1+234.500", station.Format(-1234.5, 3));
            // Optional decimals are ignored for stations.
            Assert.Equal("0+012.300", station.Format(12.3, 3, decimalsOptional: true));

            var metres = Formatter(AlignmentLabelFormat.Chainage, out _);
            Assert.Equal("CH 12.3", metres.Format(12.3, 3, decimalsOptional: true));
            // With optional decimals, -12 at two decimals drops ".00" entirely.
            Assert.Equal("CH -12", metres.Format(-12, 2, decimalsOptional: true));
            Assert.Throws<NotSupportedException>(() => Formatter((AlignmentLabelFormat)7, out _).Format(1, 0));
        }

        [Fact]
        public void AStationThatRoundsUpToAWholeKilometreIsLabelledWithTheNextOne()
        {
            // 1999.96 rounds to 2000.0, so the kilometre carries over and the label is never
            // "1+1000.0".
            Assert.Equal("2+000.0", Formatter(AlignmentLabelFormat.Station, out _).Format(1999.96, 1));
        }
    }
}
