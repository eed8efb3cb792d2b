/*
 * Multi-binding converter that reports whether two bound values are equal; it only converts one
 * way.
 */
using DALSARIO.MiTS.Common.VM.Tabs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.StatusBar
{
	public class IsSelectedConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any count other than two gives false; object.Equals treats two nulls as equal.
			return values.Length == 2 && object.Equals(values[0], values[1]);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
