/*
 * MSMA edition choices, tagged with EnumDescriptionTypeConverter and Description texts. The 2nd
 * edition is value 0 and so is the enum's default value. MSMA1 holds the two edition strings as
 * constants.
 */
using System;
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(Utilities.Converter.EnumDescriptionTypeConverter))]
    public enum MSMA
    {
        [Description("2nd Edition (SUStoM)")]
        _2nd_Edition = 0,
        [Description("1st Edition")]
        _1st_Edition = 1,
    }
    public struct MSMA1
    {
        public const string Edition1 = "1st Edition";
        public const string Edition2 = "2nd Edition";
    }
}
