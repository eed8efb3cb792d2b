/*
 * Runs one grid export without user input. It shows a DataGridExportDialog on the UI dispatcher
 * and waits for the view model to publish an Exporter. That exporter gets the formats from
 * Initialize and writes the file, and then the dialog closes. Initialize must come before Export,
 * because _formats is read only inside the handler.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting;

public class DataGridBatchExporter : IBatchExporter
{
	private readonly DataGridExportable _exportable;
	private readonly Dispatcher _dispatcher;
	private ExportFormats _formats;

	public DataGridBatchExporter(DataGridExportable exportable, Dispatcher dispatcher)
	{
		_exportable = exportable;
		_dispatcher = dispatcher;
	}

	public void Export(string file)
	{
		// Export blocks the calling thread until the handler sets this event, so the dispatcher
		// thread must stay free to show the dialog and raise PropertyChanged.
		var signal = new AutoResetEvent(false);
		_dispatcher.Invoke(() =>
		{
			var vm = _exportable.ViewModel;
			var dialog = new DataGridExportDialog {DataContext = vm};
			((INotifyPropertyChanged) vm).PropertyChanged += (o, e) =>
			{
				// Property changes that leave Exporter null are ignored, so the wait continues
				// until a non-null exporter appears.
				if (e.PropertyName == "Exporter" && vm.Exporter != null)
				{
					((IBatchExporter) vm.Exporter).Initialize(_formats);
					((IBatchExporter) vm.Exporter).Export(file);
					dialog.Close();
					signal.Set();
				}
			};
			dialog.Show();
		});
		signal.WaitOne();
	}

	public void Initialize(ExportFormats formats)
	{
		_formats = formats;
	}
}
