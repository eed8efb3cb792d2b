/*
 * Chooses between following a global parameter and an individual setting; Description gives the
 * display text.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ConstraintType
    {
        [Description("Follow Global Parameter")]
        UseGlobal,
        [Description("Follow Individual Setting")]
        Customize
    }
}
