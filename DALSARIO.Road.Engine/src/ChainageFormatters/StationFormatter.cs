/*
 * Formats a chainage as a thousands count plus a zero-padded remainder, splitting the rounded
 * absolute value on 1000 and prefixing the sign separately.
 */
using System;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.Road.Engine.ChainageFormatters
{
    public class StationFormatter: IChainageFormatter
    {
        private readonly uint _decimals;

        public StationFormatter(uint decimals)
        {
            _decimals = decimals;
        }

        public string Format(double chainage)
        {
            var formatStr = new DecimalFormatHelper().GetFormat(_decimals, false);

            // Math.Round accepts at most 15 digits, hence the cap. Rounding first keeps 999.9996
            // at 3 decimals from printing as 0+1000.000.
            var abs = Math.Round(Math.Abs(chainage), (int)Math.Min(_decimals, 15u), MidpointRounding.AwayFromZero);
            int intPart = (int)(abs / 1000.0);
            double fracPart = abs % 1000;
            return (chainage<0 ? "-": "") + intPart + "+" + fracPart.ToString("000" + formatStr);
        }
    }
}
