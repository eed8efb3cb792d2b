/*
 * Formats a MousePosition for display by dividing its millimetre values by 1000 and showing them
 * in metres with three decimals, then appends any named coordinates; other values pass through
 * unchanged.
 */
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.Linq;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.StatusBar
{
	/// <summary>
	/// Converter to format MousePosition.
	/// </summary>
	public class MousePositionConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is MousePosition)
			{
				var val = (MousePosition)value;

				// X 1500 and Y 250 give "{1.500m, 0.250m}"; the doubled braces print literal
				// braces.
				string pos = string.Format("{{{0:n3}m, {1:n3}m}}", val.Position.X / 1000.0,
															 val.Position.Y / 1000.0);

				if (val.Coordinates == null || !val.Coordinates.Any())
					return pos;

				// Each entry becomes text like "Key: 1.000m", and the entries are joined by " - ".
				string coords = string.Join(" - ", val.Coordinates.Select(c => string.Format("{0}: {1:n3}m", c.Key, c.Value / 1000.0)));

				return pos + " [" + coords + "]";
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
