/*
 * Holds the volume and time units for water demand; both enums name EnumDescriptionTypeConverter
 * as their TypeConverter and give each member Description text.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.WaterDemand
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum WaterVolume
    {
        [Description("US Gallon")]
        USGallon,
        [Description("Imperial Gallone")]
        ImperialGallon,
        /// <summary>
        /// The explicit 2 equals the value Litre would take anyway, after USGallon at 0 and
        /// ImperialGallon at 1.
        /// </summary>
        [Description("Litre")]
        Litre = 2,
    }
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum WaterDemandTimeUnit
    {
        [Description("Second")]
        Second,
        [Description("Minute")]
        Minute,
        [Description("Hour")]
        Hour,
        [Description("Day")]
        Day
    }

}
