/*
 * Picks which node profile is drawn: inner, outer or both. Unlike EdgeDisplay, it has no centre
 * line choice.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum NodeDisplay
    {
        [Description("Inner Profile")]
        InnerProfile,

        [Description("Outer Profile")]
        OuterProfile,

        [Description("Both Profiles")]
        BothProfiles
    }
}
