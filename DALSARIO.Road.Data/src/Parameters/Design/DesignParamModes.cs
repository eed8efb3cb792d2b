using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.Road.Data.Parameters.Design
{
    /// <summary>
    /// Median gradient modes.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum MedianGradientOption
    {
        /// <summary>
        /// Flat.
        /// </summary>
        [Description("Flat")]
        Flat,

        /// <summary>
        /// Follow Super Elevation.
        /// </summary>
        [Description("Follow Super Elevation")]
        FollowSuperElevation
    }

    /// <summary>
    /// Traveler calculation methods.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum SpiralRunoffCalculation
    {
        /// <summary>
        /// Fixed mode with adjustment factor.
        /// </summary>
        [Description("Fixed Mode with Adjustment Factor")]
        Fixed,

        /// <summary>
        /// Calculate by max. relative gradient.
        /// </summary>
        [Description("Max. Relative Gradient")]
        MaxRelativeGradient,

        /// <summary>
        /// Travel distance is user defined and will not be altered by the road design engine.
        /// </summary>
        [Description("User Defined")]
        UserDefinedUnaltered
    }
}
