/*
 * Converts the new top-soil removal setting back into the old OglArea value with an extension
 * method.
 */
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public static class ConverterHelper
    {
        /// <summary>
        /// Parameters.EW3D.OglArea Changed to EW3D.Data.Parameters.TopSoilRemovalArea
        /// </summary>
        public static DALSARIO.Parameters.EW3D.OglArea ToOglArea(this DALSARIO.EW3D.Data.Parameters.TopSoilRemovalArea topSoilRemovalArea)
        {
            // This is a direct cast, not the member-by-member mapping used in the other direction,
            // so both types must line up value for value.
            return (DALSARIO.Parameters.EW3D.OglArea)topSoilRemovalArea;
        }
    }
}
