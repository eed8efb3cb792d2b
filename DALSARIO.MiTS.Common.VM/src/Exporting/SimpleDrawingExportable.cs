/*
 * Batch exportable for a simple output drawing tab, written with the extension of the configured
 * drawing format.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
	public class SimpleDrawingExportable<T> : BatchExportableBase<T>, SimpleDrawingExportable
		where T : SimpleOutputDrawingVM, IResultTab
	{
		public SimpleDrawingExportable(T viewModel, DockingVMContainer container) : base(viewModel, container)
		{
		}

		SimpleOutputDrawingVM SimpleDrawingExportable.ViewModel => ViewModel;

		private string _extension;
		protected override string Extension => _extension;

		public override void Initialize(ExportFormats formats)
		{
			base.Initialize(formats);
			// Extension stays null until Initialize has run after the base initialization.
			_extension = formats.DrawingFormat.GetExtension();
		}
	}
}
