/*
 * The same recurrence intervals as ARIValues, with each value equal to its year count, plus All
 * for choosing every interval at once.
 */
using DALSARIO.Utilities.Converter;

namespace DALSARIO.PondCAD.Engine
{
    [System.ComponentModel.TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum IDFARIValues
    {
        [System.ComponentModel.Description("2 years")]
        TwoYears = 2,
        [System.ComponentModel.Description("5 years")]
        FiveYears = 5,
        [System.ComponentModel.Description("10 years")]
        TenYears = 10,
        [System.ComponentModel.Description("20 years")]
        TwentyYears = 20,
        [System.ComponentModel.Description("50 years")]
        FiftyYears = 50,
        [System.ComponentModel.Description("100 years")]
        OneHundredYears = 100,
        [System.ComponentModel.Description("200 years")]
        TwoHundredYears = 200,
        /// <summary>
        /// The value 201 matches none of the year counts above, so All never collides with a real
        /// interval.
        /// </summary>
        [System.ComponentModel.Description("All")]
        All = 201
    }
}
