/*
 * Maps a boolean to text that appears only when the boolean is false. False returns the converter
 * parameter string and true returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.DefaultResources;

public class FalseToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Both checks must hold. A non-bool value, or a missing or non-string parameter, throws
        // InvalidOperationException.
        if (value is bool boolValue && parameter is string paramValue) 
            return boolValue ? null : paramValue;

        throw new InvalidOperationException("The value must be a boolean and parameter must be a string");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
