/*
 * Topsoil removal areas; only Boundary and Platform carry Description attributes, and the other
 * two have none.
 */
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.Parameters
{
    public enum TopSoilRemovalArea
    {
        [Description("Within Boundary")]
        Boundary,

        [Description("Within Platform Only")]
        Platform,
        CustomTopSoil,
        Original,
    }
}
