/*
 * Shows a ConstLineWeight in millimetres by reading its underlying value as hundredths of a
 * millimetre. It turns such text back into the member named "LW_" plus that hundredths value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using static DALSARIO.Parameters.LineEnum;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.Layers
{
	public class LineWeightsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is ConstLineWeight)) return value;
			double weight = (int)(value) / 100d;
			return string.Format("{0:0.##}mm", weight);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var lwstring = (string)value;
			// Drops the trailing "mm", so "0.5mm" gives 50 and the name "LW_50"; going forward, 50
			// / 100 shows as "0.5mm".
			double weight = double.Parse(lwstring.Substring(0, lwstring.Length - 2)) * 100;
			string lw = "LW_" + weight.ToString();
			return Enum.Parse(typeof(ConstLineWeight), lw);
		}
	}
}
