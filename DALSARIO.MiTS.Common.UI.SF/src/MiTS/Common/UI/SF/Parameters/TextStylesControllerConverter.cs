/*
 * Binds a TextStylesVM to a new TextStylesController. A null value gives null, and any other
 * non-TextStylesVM value throws on the cast. The converter only works one way, so ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DALSARIO.MiTS.Common.VM.Parameters;

namespace DALSARIO.MiTS.Common.UI.SF.Parameters;

public class TextStylesControllerConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
		if (value == null) return null;
        return new TextStylesController((TextStylesVM) value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
