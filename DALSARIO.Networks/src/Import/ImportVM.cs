using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Dialogs.Import;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters;
using System;
using System.Collections.Generic;

namespace DALSARIO.Networks.Import
{
    /// <summary>
    /// This class encapsulates the data need to import an entity
    /// </summary>
    public class ImportOptions
    {
     
        /// <summary>
        /// All three transforms default to identity, so an import without scaling or origin change
        /// keeps the drawing values as they are.
        /// </summary>
        public Func<double,double> TransformValue { get; set; } = (p => p);

        public Func<PointD, PointD> TransformPoint { get; set; } = (p => p);

        public Func<double, double> TransformMaxLength { get; set; } = (p => p);

        /// <summary>
        /// Sets ImportZLevel, ReorientEdge, TreatPolylineAsSingleEntity and ILIterate to true
        /// </summary>
        /// <param name="layerNames">Layers to import values</param>
        public ImportOptions(IEnumerable<string> layerNames, IInputLimit inputLimit)
        {
            LayerNames = layerNames;
            InputLimit = inputLimit;
            TreatPolylineAsSingleEntity = true;
            ImportZLevel = true;
            ReorientEdge = true;
            ILIterate = true;
        }

        /// <summary>
        /// When false, import will simplify the edge by making the edge's start and end elevation the same. Assumes a
        /// flat entity. At the same time, when true, some elements like Distill Water and Vacuum will fail validation
        /// as edges needs to be have slope.
        /// </summary>
        public bool ImportZLevel {get;set;}

        /// <summary>
        /// When true will reorient edge to follow water flows
        /// </summary>
        public bool ReorientEdge {get;set;}

        /// <summary>
        /// Polyline is treated as many continous lines when imported, this will ensure the edge retain the polyline property
        /// even after import.
        /// </summary>
        public bool TreatPolylineAsSingleEntity { get; set; }

        public bool ILIterate { get; set; }

        public IInputLimit InputLimit { get; }

        public IEnumerable<string> LayerNames { get; set; }

        public PointD Origin { get; set; }

        /// <summary>
        /// Value where two nodes within tolerance will be condensed into one node
        /// </summary>
        public double Tolerance { get; set; }
    }

    public abstract class ImportCommand<T> : DALSARIO.MiTS.Common.VM.Menu.Commands.ProjectCommand<T> where T : class, IProjectInstance
    {
        private readonly IDialogService dialogService;
        private readonly DALSARIO.MiTS.Common.VM.Various.IFileDialogProvider fileService;

        protected ImportCommand(ProjectState state, IDialogService dialogService
                    , DALSARIO.MiTS.Common.VM.Various.IFileDialogProvider fileService) : base(state)
        {
            this.dialogService = dialogService;
            this.fileService = fileService;
        }

        public override void Execute(object param)
        {
             var fileDialogOptions = new DALSARIO.MiTS.Common.VM.Various.FileDialogOptions()
             {
                 Filter = ImporterHelper.LineEntityImportFilter ,
                 Title = "Open Drawing",
             };

            // A null path means the file dialog was cancelled and nothing further is shown.
            string path = fileService.ShowOpenFileDialog(fileDialogOptions);
            if (path == null)
                return;

            ImportVM2 vm = CreateDialogVM();
            vm.DrawingSelection.FilePath = path;
            // The tracing flag is set only when the command parameter is a bool; otherwise the
            // default of the drawing selection is kept.
            if ((param is bool asTracing)) vm.DrawingSelection.UseAsTracing = asTracing;
            dialogService.ShowDialog(vm);
        }
        protected abstract ImportVM2 CreateDialogVM();
    }


    public abstract class ImportVM2 : DALSARIO.MiTS.Common.VM.Dialogs.Import.ImportCommonVM<NetworkImportSubViewVM>
    {

        protected readonly IInputLimit _inputLimit;
        protected readonly UserSettingsManager _userSettings;
        protected readonly IPipeEntityImport _importSettings;


        protected ImportVM2(
            TracingData tracingData, IInputLimit inputLimit, IPipeEntityImport importSettings,
            IActionManager actionManager, TracingLoadMonitor monitor, IProgress progress, 
            UserSettingsManager userSettings, OriginSelectionVM origin, bool iterateILVisibility,
            Func<bool, DrawingSelectionVM> drawSelectionFunc,
            IDialogService dialogService, MessageBoxService msgSrv) : base(
                tracingData, "Entity Import Dialog",
                progress, monitor, actionManager, false,drawSelectionFunc,
                new PlaneDrawingScaleVM(), dialogService, msgSrv)
        {
            _userSettings = userSettings;
            _inputLimit = inputLimit;
            _importSettings = importSettings;
            // The plan unit from the import settings seeds the scale before the sub view is built
            // from DrawingScaleVM.
            DrawingScaleVM.XYScaleUnit = importSettings.Units.XYPlan;

            // TracingContent is assigned after the base constructor, so change notifications are
            // raised for it and for the current content.
            TracingContent = new NetworkImportSubViewVM(TempData, importSettings.PipeImportSettings, origin, DrawingScaleVM, iterateILVisibility);
            RaisePropertyChanged(nameof(TracingContent));
            RaisePropertyChanged(nameof(CurrentTracingContent));
        }

        /// <summary>
        /// Contains data used for tracing and import
        /// </summary>
        public override NetworkImportSubViewVM TracingContent { get; }

    }
}
