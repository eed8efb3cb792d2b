/*
 * Selects whether edge reorientation follows GL or IL, with Description text for display.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum EdgeReorientationEnum
    {
        [Description("Follow GL")]
        FollowGL,

        [Description("Follow IL")]
        FollowIL
    }
}
