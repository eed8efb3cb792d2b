/*
 * Adapts a result tab into a batch export entry that starts unchecked and takes its name from the
 * tab header. It exports at most one file. It hands the work to a RequestExport handler when the
 * tab is hidden or no longer among the docking container's documents.
 */
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    public abstract class BatchExportableBase<T> : SimpleBatchExportable<T> where T : IResultTab, IExportable
    {
        private readonly DockingVMContainer _container;

        protected BatchExportableBase(T viewModel, DockingVMContainer container)
            : base(viewModel)
        {
            _container = container;
            Name = viewModel.Header;
            DoExport = false;
        }

        protected override bool SilentExportCondition()
        {
            return ViewModel.State == DockState.Hidden || !_container.ViewModel.Documents.Contains(ViewModel);
        }

        /// <summary>
        /// DoExport is a nullable flag and null counts as unchecked, so the count is 1 only when
        /// DoExport is true.
        /// </summary>
        public override int NumberToExport => DoExport ?? false ? 1 : 0;

        public override bool IsAvailable => ViewModel.IsAvailable;

        public override string Name { get; set; }
    }
}
