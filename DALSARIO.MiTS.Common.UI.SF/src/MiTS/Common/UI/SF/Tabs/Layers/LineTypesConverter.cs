/*
 * Converts a PenStyleConstant to its member name for display and parses the name back; non-enum
 * values pass through, and an unknown name makes Enum.Parse throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using static DALSARIO.Parameters.LineEnum;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.Layers
{
	public class LineTypesConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is PenStyleConstant)) return value;
			return value.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Enum.Parse(typeof(PenStyleConstant), value.ToString());
		}
	}
}
