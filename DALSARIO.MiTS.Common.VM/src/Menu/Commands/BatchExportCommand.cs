/*
 * Opens the batch-export dialog with the exportables from the injected provider, presetting its
 * output folder next to the saved project file when there is one. EmptyProvider is a provider
 * whose sequence is always empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Exporting;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    //Undefined exportables provider
    public class EmptyProvider : IExportablesProvider
    {
        public IEnumerable<IBatchExportable> Exportables
        {
            // An iterator holding only yield break, so each enumeration is empty but never null.
            get { yield break; }
        }
    }
    public class BatchExportCommand : ProjectCommand 
    {
        private readonly IDialogService _dialogService;
        private readonly IExportablesProvider _exportables;
        private readonly Func<IEnumerable<IBatchExportable>, BatchExportVM> _vmFactory;

        public BatchExportCommand(ProjectState state, IDialogService dialogService, 
            IExportablesProvider exportables, Func<IEnumerable<IBatchExportable>, BatchExportVM> vmFactory)
            : base(state)
        {
            _dialogService = dialogService;
            _exportables = exportables;
            _vmFactory = vmFactory;
        }

        public override void Execute(object parameter)
        {
            // The provider's sequence is handed over unenumerated; the view model decides when to
            // read it.
            var vm = _vmFactory.Invoke(_exportables.Exportables);
            // The default output folder is BatchExport beside the project file; it is only set when the
            // project has a saved file path.
            var file = State.CurrentProject.Data.File;
            // For a project saved as dir\a.prj the folder becomes dir\BatchExport. A null or empty
            // path leaves the view model's own Folder unchanged.
            var dir = string.IsNullOrEmpty(file) ? null : Path.GetDirectoryName(file);
            if (dir != null)
                vm.Folder = Path.Combine(dir, "BatchExport");
            _dialogService.ShowDialog(vm);
        }
    }
}
