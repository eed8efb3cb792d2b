/*
 * Shows a DateTimeOffset as its date part alone, in the short date pattern and wrapped in
 * parentheses. The reverse conversion is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Converters;

public class DateTimeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value or a value of any other type makes this cast throw.
        var val = (DateTimeOffset)value;
        return "(" + val.Date.ToString("d") + ")";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
