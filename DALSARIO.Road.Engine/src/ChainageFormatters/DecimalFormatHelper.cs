/*
 * Builds the fractional part of a numeric format string: a point, then one "0" (fixed) or "#"
 * (optional) per decimal, or nothing for zero decimals.
 */
namespace DALSARIO.Road.Engine.ChainageFormatters
{
    public class DecimalFormatHelper
    {
        public string GetFormat(uint decimals, bool decimalsOptional = false)
        {
            var ret = decimals > 0 ? "." : "";
            for (int i = 0; i < decimals; i++)
            {
                ret += decimalsOptional ? "#" : "0";
            }
            return ret;
        }
    }
}
