/*
 * Batch exportable for any result tab, exposed as an ILoggerElement, written with the extension of
 * the configured Excel format.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
	public class SpreadSheetExportable<T> : BatchExportableBase<T>, SpreadSheetExportable where T : IResultTab
	{
		public SpreadSheetExportable(T viewModel, DockingVMContainer container) : base(viewModel, container)
		{
		}

		ILoggerElement SpreadSheetExportable.ViewModel => ViewModel;

		private string _extension;
		protected override string Extension => _extension;

		public override void Initialize(ExportFormats formats)
		{
			base.Initialize(formats);
			// Extension stays null until Initialize runs.
			_extension = formats.ExcelFormat.GetExtension();
		}
	}
}
