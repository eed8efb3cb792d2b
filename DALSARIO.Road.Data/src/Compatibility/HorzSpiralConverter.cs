/*
 * Copies a legacy spiral's defined length into the new spiral's run-off length; nothing else is
 * carried over.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.Horizontal;

namespace DALSARIO.Road.Data.Compatibility
{
    public class HorzSpiralConverter
    {
        public void Convert(HorzSpiral source, HorizontalSpiral target)
        {
            target.SpiralRunoffLength = source.DefinedLength;
        }
    }
}
