/*
 * Picks which part of an edge is drawn: the centre line, the inner profile, the outer profile or
 * both profiles. Description gives the display text.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum EdgeDisplay
    {
        [Description("Center Line")]
        CenterLine,

        [Description("Inner Profile")]
        InnerProfile,

        [Description("Outer Profile")]
        OuterProfile,

        [Description("Both Profiles")]
        BothProfiles
    }
}
