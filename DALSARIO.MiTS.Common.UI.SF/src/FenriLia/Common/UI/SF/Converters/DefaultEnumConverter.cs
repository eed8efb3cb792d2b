/*
 * Turns enum values into their EnumUtils description text for display; conversion runs one way
 * only.
 */
using System;
using System.Windows.Data;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.MiTS.Common.UI.SF.Converters;

public class DefaultEnumConverter : IValueConverter
{
    /// <summary>
    /// The culture argument is not passed on, so the text depends only on the enum value.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Non-enum values pass through; enums show their EnumUtils description.
        if (!(value is Enum val))
            return value;

        return EnumUtils.Description(val);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // A binding that writes a value back through this converter throws here.
        throw new NotImplementedException();
    }
}
