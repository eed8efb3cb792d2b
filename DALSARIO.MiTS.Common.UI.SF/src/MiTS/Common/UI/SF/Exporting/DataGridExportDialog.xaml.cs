/*
 * The window code-behind only loads its XAML.
 */
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting;

public partial class DataGridExportDialog : Window
{
	public DataGridExportDialog()
	{
		InitializeComponent();
	}
}
