/*
 * A user control for batch export that exposes an IValueConverter dependency property, filled once
 * from the "BatchExporterConverter" resource when the control first loads. Pressing Ctrl+A ticks
 * the cbxAll check box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting;

public partial class BatchExportDialog : UserControl
{
	public static readonly DependencyProperty ConverterProperty =
		DependencyProperty.Register("Converter", typeof(IValueConverter), typeof(BatchExportDialog));

	public BatchExportDialog()
	{
		InitializeComponent();
		Loaded += OnLoaded;
	}

	/// <summary>
	/// Unsubscribes before anything else, so later reloads (for example after re-parenting) keep
	/// the converter already set. FindResource throws if no resource with that key is reachable
	/// from this control.
	/// </summary>
	private void OnLoaded(object sender, RoutedEventArgs e)
	{
		Loaded -= OnLoaded;
		Converter = FindResource("BatchExporterConverter") as IValueConverter;
	}

	public IValueConverter Converter
	{
		get { return (IValueConverter) GetValue(ConverterProperty); }
		set { SetValue(ConverterProperty, value); }
	}

	private void UserControl_KeyDown(object sender, KeyEventArgs e)
	{
		// Requires Control alone: with Ctrl+Shift+A, Modifiers is not equal to Control, so nothing
		// happens.
		if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
			cbxAll.IsChecked = true;
	}
}
