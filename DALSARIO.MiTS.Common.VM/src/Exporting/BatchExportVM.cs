/*
 * Drives the batch export dialog: it holds the tree of exportable items, a three-state select-all
 * over that tree, the target folder and the OK command that starts the export. OK creates the
 * folder and hands this object to the progress service, which calls Execute. Execute initializes
 * and processes each selected top-level item while handlers update the progress text, report
 * failures and turn export requests into exporter calls through ExportableConverter.
 * PropertyChanged handlers attached in the constructor are detached in RequestClose, so closing
 * goes through that method.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Logs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
	public class BatchExportVM : ObservableObject, IDialogVM, IProgressMonitored
	{
		private readonly IFileDialogProvider _dialogProvider;
		private readonly MessageBoxService _msgBox;
		private readonly IProgress _progress;
		private readonly ILogger _logger;
		private readonly ProjectState _state;

		public BatchExportVM(IEnumerable<IBatchExportable> exportables, ProjectState state, IFileDialogProvider dialogProvider, MessageBoxService msgBox, IProgress progress, ILogger logger)
		{
			this._state = state;
			this._dialogProvider = dialogProvider;
			// Materialized once so every later enumeration sees the same item instances.
			this.Exportables = exportables.ToList();
			this._msgBox = msgBox;
			this._progress = progress;
			this._logger = logger;

			// Nested items are subscribed too, so a DoExport change anywhere in the tree refreshes
			// the select-all checkbox.
			foreach (var c in AllExportables.OfType<INotifyPropertyChanged>())
				c.PropertyChanged += OnExportableChanged;
		}

		private void OnExportableChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IBatchExportable.DoExport))
				RaisePropertyChanged(nameof(SelectAll));
		}

		public string Folder { get => Get<string>(); set => Set(value); }
		public IValueConverter ExportableConverter { get => Get<IValueConverter>(); set => Set(value); }


		/// <summary>
		/// Walks the whole tree lazily from the top-level items: each step takes an item from a
		/// pending set, yields it and adds its SubItems, with null counted as none. The HashSet
		/// merges duplicates pending at the same time and has no defined order, so callers must not
		/// rely on visit order.
		/// </summary>
		private IEnumerable<IBatchExportable> AllExportables
		{
			get
			{
				var set = new HashSet<IBatchExportable>(Exportables);
				while (set.Any())
				{
					var e = set.First();
					set.Remove(e);
					yield return e;
					set.AddRange(e.SubItems ?? Enumerable.Empty<IBatchExportable>());
				}
			}
		}

		public bool? SelectAll
		{
			get
			{
				// Only available items count: one distinct value is returned, several or none give
				// null, so [true, true] is true, [true, false] is null and an empty tree is null.
				var x = AllExportables
					.Where(e => e.IsAvailable)
					.Select(e => e.DoExport)
					.Distinct();

				if (x.Count() == 1) return x.Single();
				else return null;
			}
			set
			{
				// Null, the indeterminate state, is ignored so that cycling a three-state checkbox
				// leaves the items unchanged.
				if (value == null) return;

				// Applies to nested items as well as the top level.
				foreach (var e in AllExportables.Where(e => e.IsAvailable))
					e.DoExport = value;
			}
		}

		public IEnumerable<IBatchExportable> Exportables { get; }

		public ICommand SelectFolder =>
			new SimpleCommand(() => Folder = _dialogProvider.ShowDirectoryDialog(Folder) ?? Folder);

		public ICommand Cancel =>
			new SimpleCommand(() => RequestClose(false));

		public ICommand OK => new SimpleCommand(() =>
		{
			// Both true and null count as selected, so a partly selected group still starts an
			// export.
			if (Exportables.Any(e => e.DoExport != false))
			{
				try
				{
					// Creating the folder also validates it: a null or invalid Folder throws,
					// which shows a message and keeps the dialog open.
					Directory.CreateDirectory(Folder);
				}
				catch (Exception)
				{
					_msgBox.Show("Path not available. Do you specify your directory correctly?", "");
					return;
				}

				// The continuation runs on the caller's synchronization context whether the
				// monitored task ended normally or not, then shows the completion message and
				// closes with true.
				_progress.Monitor(this).ContinueWith((t) =>
				{
					_msgBox.Show("Batch Export complete!", "");
					RequestClose(true);
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}
			else
			{
				// Nothing selected: close as accepted without exporting.
				RequestClose(true);
			}
		});

		private int GetNumberToExport(IEnumerable<IBatchExportable> exportables)
		{
			return exportables.Sum(e => e.NumberToExport);
		}

		/// <summary>
		/// Called by the progress service; exports the selected top-level items in order, with the
		/// total taken from NumberToExport, so two items counting 3 and 2 give a total of 5.
		/// </summary>
		void IProgressMonitored.Execute(CalculationContext context)
		{
			var toExport = Exportables.Where(e => e.DoExport != false).ToList();
			int counter = 0;
			var total = GetNumberToExport(toExport);

			foreach (var e in toExport)
			{
				// Every ExportStarted, including those forwarded from nested items, bumps the
				// counter, so the text reads like "Exporting [Group > Table] (2/5)".
				EventHandler<ExportArgs> h = (o, a) => context.Description = $"Exporting [{a.Source}] ({++counter}/{total})";

				e.RequestExport += OnRequestExport;
				e.ExportStarted += h;
				e.ExportFailed += OnExportFailed;

				try
				{
					// An exception here is reported through OnExportFailed and the loop goes on
					// with the next item.
					e.Initialize(_state.CurrentProject.Data.Parameters.ExportFormats);
					e.Process(Folder);
				}
				catch (Exception ex)
				{
					OnExportFailed(this, new ExportFailedArgs(e.Name, ex));
				}

				// Handlers are detached per item, so the counter lambda and the other handlers do
				// not stay attached after this run.
				e.RequestExport -= OnRequestExport;
				e.ExportStarted -= h;
				e.ExportFailed -= OnExportFailed;
			}
		}

		/// <summary>
		/// Logs the exception and shows the failing source label in a message box.
		/// </summary>
		private void OnExportFailed(object sender, ExportFailedArgs e)
		{
			_logger.Error("Batch export", e.Exception);
			_msgBox.Show($"Error exporting [{e.Source}]", "");
		}

		private void OnRequestExport(object sender, ExportEventArgs e)
		{
			// The converter maps the sending item to the exporter that writes it; a missing
			// converter or a result that is not an IBatchExporter shows an error instead.
			var exporter = ExportableConverter?.Convert(sender, typeof(IBatchExporter), null, System.Globalization.CultureInfo.CurrentCulture) as IBatchExporter;

			if (exporter == null)
				_msgBox.Show($"Failed to export {((IBatchExportable)sender).Name}", "");
			else
			{
				exporter.Initialize(_state.CurrentProject.Data.Parameters.ExportFormats);
				exporter.Export(e.File);
			}
		}

		/// <summary>
		/// Forwards subscriptions to each top-level item, so handlers sit on the items themselves
		/// and this class never raises the event.
		/// </summary>
		public event EventHandler<ExportEventArgs> RequestExport
		{
			add
			{
				foreach (var e in Exportables)
					e.RequestExport += value;
			}
			remove
			{
				foreach (var e in Exportables)
					e.RequestExport -= value;
			}
		}

		public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

		private void RequestClose(bool result)
		{
			// Walks the tree again to detach the handlers added in the constructor.
			foreach (var c in AllExportables.OfType<INotifyPropertyChanged>())
				c.PropertyChanged -= OnExportableChanged;

			RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(result));
		}

		public string Title => "Batch Export";
		public int Width => 300;
		public int Height => 400;
		public SizeToContent SizeType => SizeToContent.Manual;
		public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
		public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;
		public ResizeMode ResizeMode => ResizeMode.CanResize;
	}

	public partial interface IThreeDExportable : IBatchExportable
	{
	}

	/// <summary>
	/// Typed views of IBatchExportable that expose the wrapped view model; the generic exportable
	/// classes implement them explicitly.
	/// </summary>
	public interface SpreadSheetExportable : IBatchExportable
	{
		ILoggerElement ViewModel { get; }
	}

	public interface SimpleDrawingExportable : IBatchExportable
	{
		SimpleOutputDrawingVM ViewModel { get; }
	}

	public interface WordReportExportable : IBatchExportable
	{
		ITextualReportVM ViewModel { get; }
	}

	public interface DataGridExportable : IBatchExportable
	{
		IExportable ViewModel { get; }
	}
}
