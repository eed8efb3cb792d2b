using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    /// <summary>Turns true into false and back; anything that is not a boolean passes through.</summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool b ? !b : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value, targetType, parameter, culture);
    }

    /// <summary>Shows a length held in millimetres in metres: 1500 becomes 1.5, and back.</summary>
    public class MillimeterToMeterConverter : IValueConverter
    {
        private const double MillimetresPerMetre = 1000.0;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value == null ? null : System.Convert.ToDouble(value, CultureInfo.InvariantCulture) / MillimetresPerMetre;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            value == null ? null : System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * MillimetresPerMetre;
    }

    /// <summary>Finds the application resource that a key names; a value that is not a key passes through.</summary>
    public class ResourceKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || targetType.IsInstanceOfType(value)) return value;
            return Application.Current?.TryFindResource(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
