/*
 * Batch exportable for a result tab that is also an IExportable, written with the Excel format's
 * extension.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    public class DataGridExportable<T> : BatchExportableBase<T>, DataGridExportable
        where T : IResultTab, IExportable
    {
        public DataGridExportable(T viewModel, DockingVMContainer container) : base(viewModel, container)
        {
        }

        IExportable DataGridExportable.ViewModel => ViewModel;

        private string _extension;
        protected override string Extension => _extension;

        public override void Initialize(ExportFormats formats)
        {
            base.Initialize(formats);
            // Extension stays null until Initialize runs; the base call comes first, then the
            // extension is read from the current formats.
            _extension = formats.ExcelFormat.GetExtension();
        }
    }
}
