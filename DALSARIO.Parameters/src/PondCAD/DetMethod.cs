/*
 * Detention method choice: time-area (0) or rational (1), as named by the Description attributes.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum DetMethod
    {
        [Description("Time-Area Method")]
        _Time_Area_Method = 0,
        [Description("Rational Method")]
        _Rational_Method = 1,
    }
}
