/*
 * Wraps another formatter and adds a fixed offset to every chainage before delegating. For
 * example, offset 1000 turns input 250 into a formatted 1250.
 */
namespace DALSARIO.Road.Engine.ChainageFormatters
{
    public class OffsetFormatter: IChainageFormatter
    {
        private readonly IChainageFormatter _internal;
        private readonly double _offset;

        public OffsetFormatter(IChainageFormatter formatter, double offset)
        {
            _internal = formatter;
            _offset = offset;
        }

        public string Format(double chainage)
        {
            return _internal.Format(chainage + _offset);
        }
    }
}
