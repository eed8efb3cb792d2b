/*
 * Formats a chainage as text with a "CH " prefix, at least one integer digit and a decimal part
 * built by DecimalFormatHelper from the constructor's settings.
 */
namespace DALSARIO.Road.Engine.ChainageFormatters
{
    public class ChainageFormatter : IChainageFormatter
    {
        private readonly uint _decimals;
        private readonly bool _decimalsOptional;

        public ChainageFormatter(uint decimals, bool decimalsOptional)
        {
            _decimals = decimals;
            _decimalsOptional = decimalsOptional;
        }

        public string Format(double chainage)
        {
            var decimalFormatHelper = new DecimalFormatHelper();
            var decimalsFormatString = decimalFormatHelper.GetFormat(_decimals, _decimalsOptional);
            // With 2 decimals this gives "0.00", so 12.5 becomes "CH 12.50". With decimals
            // optional it gives "0.##", so 12.5 becomes "CH 12.5". The separator follows the
            // current culture.
            return "CH " + chainage.ToString("0" + decimalsFormatString);
        }
    }
}
