using System;
using System.Globalization;
using System.Windows.Data;
using DALSARIO.MiTS.Common.VM.Various;
using HatchPattern = DALSARIO.Parameters.SolidEnum.HatchPattern;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// Maps between enum member names, which spell '-' as "__dash__", and the displayed pattern
    /// names.
    /// </summary>
    public class HatchPatternConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var hatchValue = value as HatchPatternVM;
            if (hatchValue == null) return value;
            return hatchValue.HatchPattern.ToString().Replace("__dash__", "-");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var hatchValue = value as string;
            if (hatchValue == null) return value;
            // Enum.Parse is case-sensitive and throws ArgumentException when no member matches the
            // name.
            return (HatchPattern) Enum.Parse(typeof(HatchPattern), hatchValue.Replace("-", "__dash__"));
        }
    }
    
}
