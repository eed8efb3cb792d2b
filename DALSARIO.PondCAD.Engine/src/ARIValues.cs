/*
 * Lists the selectable recurrence intervals. Each member's integer value equals its year count
 * (TwentyYears is 20), so casting to int gives the years. The Description holds the display text,
 * such as "2 years", for the attached converter.
 */
using DALSARIO.Utilities.Converter;

namespace DALSARIO.PondCAD.Engine
{
    [System.ComponentModel.TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ARIValues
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
    }
}
