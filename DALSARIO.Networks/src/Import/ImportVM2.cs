/*
 * Starts a network import from the import dialog. The generic subclass hands the shared services
 * and settings to the base ImportVM2 and keeps the network container, importer factory and node
 * input for itself. When an import runs, it builds a NetworkImportAction from these parts and the
 * current tracing content and document. It can import the drawing as a tracing first, then imports
 * the network edges and finishes the dialog only on success.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Dialogs.Import;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;
using DALSARIO.Networks.Parameters;

namespace DALSARIO.Networks.Import
{
    public class ImportVM2<E, N> : ImportVM2 
        where E : class, IEdge<N> 
        where N:class,INode
    {
        private readonly IDialogService _dialogService;
        private readonly INetworkContainer<E, N> _network;
        private readonly NetworkImporterFactory<E,N> _importer;
        private readonly NodeInputVM<N, E> _nodeInput;

        public ImportVM2(INetworkContainer<E,N> network,
            NetworkImporterFactory<E,N> importer, 
            NodeInputVM<N,E> nodeInput,
            TracingData tracingData, IInputLimit inputLimit, IPipeEntityImport importSettings, IActionManager actionManager, TracingLoadMonitor monitor,
            IProgress progress, UserSettingsManager userSettings, OriginSelectionVM origin,
            bool iterateILVisibility, System.Func<bool, DrawingSelectionVM> drawSelectionFunc, MessageBoxService msgSrv, IDialogService dialogService) 
            : base(tracingData, inputLimit, importSettings,actionManager,monitor,progress,userSettings, origin, iterateILVisibility, drawSelectionFunc,dialogService, msgSrv)
        {
            _network = network;
            _importer = importer;
            _nodeInput = nodeInput;
            // The dialog service is kept here as well as being passed to the base, because the
            // import action built in DoImport needs it directly.
            _dialogService = dialogService;
        }

        /// <summary>
        /// The tracing import is awaited to completion before the network import starts.
        /// FinishingAction runs only when the action's DoImport reports true, so a cancelled or
        /// failed import leaves the dialog unfinished.
        /// </summary>
        protected override async void DoImport()
        {
            NetworkImportAction<E, N> importAction = new NetworkImportAction<E, N>(_inputLimit,
                _network, _importer, TracingContent, Document, 
                actionManager, _importSettings.Units, 
                _userSettings, _progress,
                _dialogService);

            // Only an explicit true triggers the tracing import; any other value goes straight to
            // the network import.
            if (DrawingSelection.UseAsTracing == true)
            {
                await ImportTracing();
            }

            if (await importAction.DoImport())
            {
                FinishingAction();
            }
        }
    }
}
