/*
 * Builds the label formatter for a road from three sources: the road's chainage offset, the
 * alignment label format in the general parameters, and the decimal places setting. Each read of
 * Formatter creates a new formatter, so callers get the current settings rather than a cached
 * object. The getter dereferences all three sources, so the constructor must not receive null.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Parameters;

namespace DALSARIO.Road.Engine.ChainageFormatters
{
    public class FormatterProvider: ObservableObject
    {

        private RoadString Road { get; set; }

        private RoadGeneralParams GeneralParams { get; set; }

        private IDecimalPlacesProvider DecimalPlacesParams { get; set; }
        
        public FormatterProvider(RoadString road, RoadGeneralParams param, IDecimalPlacesProvider decimalsParams)
        {
            Road = road;
            RaisePropertyChanged(nameof(Road));
            GeneralParams = param;
            RaisePropertyChanged(nameof(GeneralParams));
            DecimalPlacesParams = decimalsParams;
            RaisePropertyChanged(nameof(DecimalPlacesParams));
        }

        [Delegator(nameof(Road), nameof(Data.Entities.RoadString.ChainageOffset))]
        [Delegator(nameof(GeneralParams), nameof(Data.Parameters.RoadGeneralParams.AlignmentLabelFormat))]
        [Delegator(nameof(DecimalPlacesParams), nameof(IDecimalPlacesProvider.DecimalPlaces))]
        public IChainageFormatter Formatter
        {
            get
            {
                var offset = Road.ChainageOffset;
                // Any label format other than Chainage falls back to the station style, which
                // splits the value into a thousands part and a remainder around a plus sign.
                IChainageFormatter formatter = GeneralParams.AlignmentLabelFormat == AlignmentLabelFormat.Chainage
                    ? new ChainageFormatter(DecimalPlacesParams.DecimalPlaces, false)
                    : new StationFormatter(DecimalPlacesParams.DecimalPlaces);

                // The offset is applied before either style formats the value, so a zero-based
                // chainage is always labelled shifted by the road's offset.
                return new OffsetFormatter(formatter, offset);
            }
        }
    }
}
