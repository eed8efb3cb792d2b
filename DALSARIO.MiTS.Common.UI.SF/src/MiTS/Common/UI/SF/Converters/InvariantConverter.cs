using System;
using System.Globalization;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Converters
{
    /// <summary>
    /// Shows numbers with the invariant culture, whatever the user's culture: 153.23 stays
    /// "153.23" with a comma-decimal culture too. Text typed back that reads as an invariant number
    /// becomes that number; other text stays text.
    /// </summary>
    public class InvariantConverter : IValueConverter
    {
        public static InvariantConverter Default { get; } = new InvariantConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) && value is IFormattable formattable)
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string text)) return value;
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type == typeof(string)) return text;
            if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
            return text;
        }
    }

    public static class EnumHelper
    {
        /// <summary>The values of an enum type, in declaration order.</summary>
        public static Array GetValues(Type enumType) => Enum.GetValues(enumType);
    }
}
