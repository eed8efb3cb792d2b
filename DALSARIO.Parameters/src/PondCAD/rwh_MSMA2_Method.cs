/*
 * rwh method under MSMA2: water balance (0) or simplified (1), as named by the Description
 * attributes.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum rwh_MSMA2_Method
    {
        [Description("Water Balance Method")]
        _Water_Balance_Method = 0,
    [Description("Simplified Method")]
        _Simplified_Method = 1,
    }
}
