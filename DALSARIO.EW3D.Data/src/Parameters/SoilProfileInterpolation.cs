/*
 * Soil profile interpolation modes; the type converter is paired with the Description attribute
 * that each of the two members carries.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.Parameters
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum SoilProfileInterpolation
    {
        [Description("From BoreHole group only")]
        AutoInterpolation,

        [Description("From BoreHole group to with far field soil profile")]
        DefineFarFieldBehavior
    }
}
