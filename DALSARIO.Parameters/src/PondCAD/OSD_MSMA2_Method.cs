/*
 * OSD method under MSMA2: Swinburne (0) or simplified (1), as named by the Description attributes.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum OSD_MSMA2_Method
    {
        [Description("Swinburne Method")]
        _Swinburne_Method = 0, 
        [Description("Simplified Method")]
        _Simplified_Method = 1,

    }
}
