/*
 * Batch exportable for a textual report tab, written with the extension of the configured document
 * format.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;
namespace DALSARIO.MiTS.Common.VM.Exporting
{
	public class WordReportExportable<T> : BatchExportableBase<T>, WordReportExportable
		where T : IResultTab, ITextualReportVM
	{
		public WordReportExportable(T viewModel, DockingVMContainer container) : base(viewModel, container)
		{
		}

		ITextualReportVM WordReportExportable.ViewModel => ViewModel;

		private string _extension;
		protected override string Extension => _extension;

		public override void Initialize(ExportFormats formats)
		{
			base.Initialize(formats);
			// Extension stays null until Initialize has run after the base initialization.
			_extension = formats.DocumentFormat.GetExtension();
		}
	}
}
