/*
 * Converts between HatchPattern enum names and their displayed names, and lets the user pick a
 * hatch from a VectorDraw dialog. Button_Click opens a fresh document and scales a fixed set of
 * patterns for the preview. It then shows the dialog with the current text preselected. After that
 * it undoes the scaling and writes the chosen name back into TextBlock.
 */
using static DALSARIO.Parameters.SolidEnum;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.Layers
{
	public class HatchPatternConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is HatchPattern)) return value;
			// A member name containing "__dash__" is shown with "-" in its place, so "A__dash__B"
			// becomes "A-B"; ConvertBack reverses this before Enum.Parse.
			return value.ToString().Replace("__dash__", "-");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Enum.Parse(typeof(HatchPattern), value.ToString().Replace("-", "__dash__"));
		}
	}

	/// <summary>
	/// Interaction logic for HatchPatternEditor.xaml
	/// </summary>
	public partial class HatchPatternEditor : UserControl
	{
		private readonly List<string> _scaledHatches = new List<string> {"AR-B816", "AR-B816C","AR-B88","AR-BRELM","AR-BRSTD","AR-CONC","AR-HBONE","AR-PARQ1","AR-RROOF","AR-RSHKE","AR-SAND"};

		public HatchPatternEditor()
		{
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			using (var doccomp = new VectorDraw.Professional.Components.vdDocumentComponent())
			{
				var selectedHatch = doccomp.Document.HatchPatterns.FindName(TextBlock.Text);

				//Scale hatchs before showing them to the right scalebar
				foreach (var hatchName in _scaledHatches)
					doccomp.Document.HatchPatterns.FindName(hatchName).Transform(0, 0.1);

				VectorDraw.Professional.Dialogs.GetHatchPatternsDialog getHatchPatternsDialog_Form = VectorDraw.Professional.Dialogs.GetHatchPatternsDialog.Show(doccomp.Document, null, selectedHatch);

				
				// Multiplying by 10 reverses the earlier 0.1 factor, so these patterns end at
				// their starting scale once the dialog has returned.
				foreach(var hatchName in _scaledHatches)
					doccomp.Document.HatchPatterns.FindName(hatchName).Transform(0, 10);
				
				if (getHatchPatternsDialog_Form.finalSelected != null)
					this.TextBlock.Text = getHatchPatternsDialog_Form.finalSelected.Name;
			}
		}
	}
}
