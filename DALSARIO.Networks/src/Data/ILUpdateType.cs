/*
 * Chooses whether IL updates adjust from the current IL or from GL; Description gives the display
 * text.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ILUpdateType
    {
        [Description("Adjust from current IL")]
        Adjustment,

        [Description("Adjust from GL")]
        FollowGL
    }
}
