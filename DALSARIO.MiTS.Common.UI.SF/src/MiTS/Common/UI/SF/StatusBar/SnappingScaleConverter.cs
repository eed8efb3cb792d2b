/*
 * Shows an integer snapping step as text in metres by dividing it by 1000; null passes through and
 * any other type throws.
 */
using System;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.StatusBar
{
	public class SnappingScaleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null) return null;
			if (!(value is int)) throw new NotSupportedException();
			int power = (int)value;

			// Decimal division keeps the result exact, so 250 becomes "0.25m".
			var roundedValue = ((decimal)power / 1000) + "m";
			return roundedValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
