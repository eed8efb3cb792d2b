/*
 * Lists the DWG and DXF output format versions, newest first within each family. Each member's
 * Description holds its display label, for example "DXF 12" for Dxf12.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters
{
    public enum DrawingFormatVersion
    {
        [Description("DWG 2013")]
        Dwg2013,
        [Description("DWG 2010")]
        Dwg2010,
        [Description("DWG 2007")]
        Dwg2007,
        [Description("DWG 2004")]
        Dwg2004,
        [Description("DWG 2000")]
        Dwg2000,
        [Description("DWG 12")]
        Dwg12,
        [Description("DXF 2013")]
        Dxf2013,
        [Description("DXF 2010")]
        Dxf2010,
        [Description("DXF 2004")]
        Dxf2004,
        [Description("DXF 2000")]
        Dxf2000,
        [Description("DXF 12")]
        Dxf12
    }
}
