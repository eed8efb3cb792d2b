/*
 * Ignores its input and yields null in both directions, so any binding that uses it always
 * receives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.DefaultResources;

public class DefaultConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }
}
