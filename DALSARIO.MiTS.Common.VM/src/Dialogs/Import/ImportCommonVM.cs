/*
 * Base view model for import dialogs that preview a drawing before it is put into a target
 * TracingData. The constructor creates a separate TempData and a renderer for the preview. It also
 * subscribes to the drawing selection and drawing scale view models, so picking a file loads it
 * into TempData and changing the unit updates TempData's unit. When the renderer's loading monitor
 * changes, the layer view models are rebuilt. Subclasses implement DoImport and can call
 * ImportTracing, which converts the origin to meters. Under a progress monitor it then loads the
 * converted file into Data, together with the scale and rotation collected in the dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Geometry;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    /// <summary>
    /// Typed layer over the base class: it exposes the option view model as T and rebuilds its
    /// layer selection whenever the base reports a new load.
    /// </summary>
    public abstract class ImportCommonVM<T> : ImportCommonVM where T : ITracingOptionVM
    {
        protected ImportCommonVM(TracingData data, string title, IProgress progress, TracingLoadMonitor monitor, IActionManager actionManager, bool useAsTracing, 
            Func<bool, DrawingSelectionVM> drawSelectionFunc, PlaneDrawingScaleVM drawingScaleVM, IDialogService dialogService, MessageBoxService msgSrv) :
            base(data, title, progress, monitor, actionManager, useAsTracing, drawSelectionFunc, drawingScaleVM, dialogService, msgSrv)
        {

        }

        public abstract T TracingContent { get; }
        public override ITracingOptionVM CurrentTracingContent => TracingContent;

        protected override void UpdateLayersVM()
        {
            base.UpdateLayersVM();

            // Nothing can be rebuilt while the subclass has not yet produced its option view
            // model.
            if (TracingContent == null) return;

            // SetLayersVM replaces LayersVM with a new object, so the renderer is pointed at the
            // new layer data afterwards. Assigning it first would leave the renderer bound to the
            // previous selection.
            TracingContent.SetLayersVM();
            Renderer.CurrentLayers = CurrentTracingContent.LayersVM.Data;
        }
    }

    public abstract class ImportCommonVM : ObservableObject, IDialogVM
    {
        protected readonly MessageBoxService MsgMessageBoxService;
        protected readonly IProgress _progress;
        protected readonly IActionManager actionManager;

        public abstract ITracingOptionVM CurrentTracingContent { get; }
        protected abstract void DoImport();

        /// <summary>
        /// Scale and rotation picked in the PDF scaling dialog. They stay at 1 and 0 degrees unless
        /// the user scales entities, and ImportTracing writes them into Data.
        /// </summary>
        private double _scale = 1;
        private double _rotationDegree = 0;

        protected ImportCommonVM(TracingData data, string title, IProgress progress, TracingLoadMonitor monitor, IActionManager actionManager, bool useAsTracing,
            Func<bool, DrawingSelectionVM> drawSelectionFunc, PlaneDrawingScaleVM drawingScaleVM, IDialogService dialogService, MessageBoxService msgSrv)
        {
            Data = data;
            MsgMessageBoxService = msgSrv;
            // Preview copy kept apart from Data, so loading and viewing a file in the dialog
            // leaves the target unchanged until ImportTracing runs.
            TempData = new TracingData();
            RaisePropertyChanged(nameof(TempData));
            // The renderer and its zoom helper both work on TempData, the preview, not on Data.
            Renderer = new TracingRendererVM(TempData, msgSrv, new RenderCollection(), new ZoomHelper() { Tracing = TempData }, monitor.Manager)
            { ShowMissingExternalFilesMessage = true };
            RaisePropertyChanged(nameof(Renderer));
            Title = title;
            _progress = progress;
            this.actionManager = actionManager;

            // The factory receives useAsTracing. The selection's property changes are watched so
            // that a new FilePath starts a preview load.
            DrawingSelection = drawSelectionFunc.Invoke(useAsTracing);
            DrawingSelection.PropertyChanged += OnDrawingSelectionChanged;

            DrawingScaleVM = drawingScaleVM;
            // Keeps TempData's scale unit in step with the unit chosen in the dialog.
            DrawingScaleVM.PropertyChanged += OnDrawingScaleChanged;

            CADButtons = CreateCADButtons(dialogService, msgSrv);
            RaisePropertyChanged(nameof(CADButtons));
        }


        /// <summary>
        /// Builds the preview toolbar: five zoom commands, a measure command and a PDF scale
        /// command. Each navigation command does nothing while NavigationProvider is unset, so the
        /// buttons can exist before a view supplies a provider.
        /// </summary>
        public ObservableCollection<StartPageButtonVM> CreateCADButtons(IDialogService dialogService, MessageBoxService msgBoxService)
        {
            var buttons = new ObservableCollection<StartPageButtonVM>();

            buttons.Add(new StartPageButtonVM("Zoom In")
            {
                Command = new SimpleCommand(() =>
                {
                    NavigationProvider?.ZoomIn();
                }),
                ImageSource = "zoomin",
                Text = "Zoom In"
            });

            buttons.Add(new StartPageButtonVM("Zoom Out")
            {
                Command = new SimpleCommand(() =>
                {
                    NavigationProvider?.ZoomOut();
                }),
                ImageSource = "zoomout",
                Text = "Zoom Out"
            });

            buttons.Add(new StartPageButtonVM("Zoom Window")
            {
                Command = new SimpleCommand(() =>
                {
                    NavigationProvider?.ZoomWindow();
                }),
                ImageSource = "zoomwindow",
                Text = "Zoom Window"
            });

            buttons.Add(new StartPageButtonVM("Zoom Extents")
            {
                Command = new SimpleCommand(() =>
                {
                    NavigationProvider?.ZoomExtents();
                }),
                ImageSource = "zoomextent",
                Text = "Zoom Extents"
            });

            // Zoom All reuses the extents icon.
            buttons.Add(new StartPageButtonVM("Zoom All")
            {
                Command = new SimpleCommand(() =>
                {
                    NavigationProvider?.ZoomAll();
                }),
                ImageSource = "zoomextent",
                Text = "Zoom All"
            });

            buttons.Add(new StartPageButtonVM("Distance")
            {
                Command = new SimpleCommand(() =>
                {
                    NavigationProvider?.Distance();
                }),
                ImageSource = "MenuButton_Measure",
                Text = "Measure"
            });

            buttons.Add(new StartPageButtonVM("Scale Entities")
            {
                Command = new SimpleCommand(() =>
                                            InvokePDFScalingMethod(dialogService, msgBoxService)),
                ImageSource = "up",
                Text = "Scale Entities"
            });

            return buttons;
        }

        /// <summary>
        /// True only while the Transformation call in InvokePDFScalingMethod runs. This property
        /// raises no change notification.
        /// </summary>
        public bool IsTransforming { get; set; }

        /// <summary>
        /// Only a PDF preview can be transformed; for any other extension a message is shown
        /// instead. The extension is compared in lower case, so "plan.PDF" passes. Otherwise the
        /// scaling dialog is shown modally, its scale and rotation are applied to the view, and
        /// both are remembered for ImportTracing.
        /// </summary>
        private void InvokePDFScalingMethod(IDialogService dialogService, MessageBoxService msgBoxService)
        {
            if (NavigationProvider == null) return;

            string fileExt = Path.GetExtension(TempData.File);
            if (fileExt.ToLower() != ".pdf")
            {
                msgBoxService.Show("Only PDF file can be scaled", "Can't transform entities");
            }
            else
            {
                PDFScalingVM pdfScaling = new PDFScalingVM();
                dialogService.ShowDialog(pdfScaling);

                // The flag brackets the transformation call, and the values are stored after the
                // view has been transformed.
                IsTransforming = true;
                NavigationProvider.Transformation(pdfScaling.Scale, pdfScaling.RotationDegree);

                _scale = pdfScaling.Scale;
                _rotationDegree = pdfScaling.RotationDegree;

                IsTransforming = false;
            }
        }

        public ObservableCollection<StartPageButtonVM> CADButtons { get; }

        public INavigationProvider NavigationProvider
        {
            get => Get<INavigationProvider>();
            set => Set(value);
        }

        /// <summary>
        /// Runs on any property change of the scale view model, not only on XYScaleUnit changes.
        /// </summary>
        private void OnDrawingScaleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            TempData.ScaleUnit = DrawingScaleVM.XYScaleUnit;
        }

        public TracingData TempData { get; }
        public PlaneDrawingScaleVM DrawingScaleVM { get; }

        /// <summary>
        /// Only FilePath changes load a file. It is read into TempData in the unit of the current
        /// option's drawing scale, and OriginMonitor is raised so that bindings on the origin read
        /// it again.
        /// </summary>
        private void OnDrawingSelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DrawingSelectionVM.FilePath))
            {
                TempData.Load(DrawingSelection.FilePath, CurrentTracingContent.DrawingScale.XYScaleUnit);
                RaisePropertyChanged(nameof(OriginMonitor));
            }
        }

        /// <summary>
        /// Closes the dialog with a positive result. Subclasses call it once their import work is
        /// done.
        /// </summary>
        protected void FinishingAction()
        {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
        }

        /// <summary>
        /// Hook for rebuilding layer view models; the base version does nothing.
        /// </summary>
        protected virtual void UpdateLayersVM()
        {
        }

        /// <summary>
        /// Raised during import with the converted file. Handlers may replace args.File, and the
        /// path left in args is the one that Data loads.
        /// </summary>
        public event EventHandler<RequestPurgedFileEventArgs> RequestPurgedFile;

        /// <summary>
        /// FileLoadedMonitor stands for the renderer's LoadingMonitor. Its change notification is
        /// how this view model learns that the preview's loading state changed, and it then
        /// rebuilds the layers.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(FileLoadedMonitor))
            {
                UpdateLayersVM();
            }
        }

        /// <summary>
        /// Always null. The property only serves as a notification name, which the attribute ties
        /// to Renderer.LoadingMonitor.
        /// </summary>
        [Delegator(nameof(Renderer), nameof(TracingRendererVM.LoadingMonitor))]
        public object FileLoadedMonitor => null;

        /// <summary>
        /// Always null. It is tied to the origin of the current option's origin selection, and it
        /// is raised manually after a preview load.
        /// </summary>
        [Delegator(nameof(CurrentTracingContent), nameof(ITracingOptionVM.OriginSelectionVM), nameof(OriginSelectionVM.Origin))]
        public object OriginMonitor => null;

        /// <summary>
        /// With no layer selection, import is disabled. A null CheckAll (mixed state) enables it.
        /// Otherwise the value follows CheckAll, so unchecking every layer disables import.
        /// </summary>
        [Delegator(nameof(CurrentTracingContent), nameof(ITracingOptionVM.LayersVM), nameof(LayerSelectionVM.CheckAll))]
        public bool IsImportEnabled
        {
            get
            {
                if (CurrentTracingContent.LayersVM == null) return false;
                else if (!CurrentTracingContent.LayersVM.CheckAll.HasValue) return true;
                else return CurrentTracingContent.LayersVM.CheckAll.Value;
            }
        }

        /// <summary>
        /// Converts a length from the dialog's XY unit to meters, the unit in which the origin is
        /// stored. With millimeters chosen, 2500 becomes 2.5.
        /// </summary>
        private double ConvertCoordinate(double value)
        {
            return Measurement.Convert(value, DrawingScaleVM.XYScaleUnit, Unit.Meter);
        }

        private PointD ConvertPoint(PointD point)
        {
            return new PointD(ConvertCoordinate(point.X), ConvertCoordinate(point.Y));
        }

        /// <summary>
        /// The origin and the unit are captured before the monitored delegate starts, so the
        /// delegate uses the values as they were when the import began. Inside the monitor, the
        /// selected file is converted with Data.ConvertToVDCL and handlers may swap it. The file is
        /// then loaded into Data, and the origin, scale and rotation are set on Data.
        /// </summary>
        protected async Task ImportTracing()
        {
            PointD originPoint = ConvertPoint(CurrentTracingContent.OriginSelectionVM.Origin);
            Unit scaleUnit = CurrentTracingContent.DrawingScale.XYScaleUnit;
            await _progress.Monitor(new SimpleProgressMonitored(() =>
            {
                var file = Data.ConvertToVDCL(DrawingSelection.FilePath);
                var args = new RequestPurgedFileEventArgs()
                {
                    File = file,
                    DoPurge = DrawingSelection.DoPurge
                };
                RequestPurgedFile?.Invoke(this, args);
                // Loading args.File rather than file lets a handler's replacement take effect.
                Data.Load(args.File, scaleUnit);
                Data.Origin = originPoint;
                Data.Scale = _scale;
                Data.RotationDegree = _rotationDegree;

            },"Processing tracing file..."));
        }

        public TracingData Data { get; }
        public TracingRendererVM Renderer { get; }
        public DrawingSelectionVM DrawingSelection { get; }
        public object Document { get; set; }

        /// <summary>
        /// Each read builds a new command that calls the subclass's DoImport.
        /// </summary>
        public ICommand ImportCommand => new SimpleCommand(DoImport);

        #region IDialogVM

        public string Title { get; }

        /// <summary>
        /// The dialog has a fixed manual size of 1000 by 600, can be resized with a grip and opens
        /// centred on its owner.
        /// </summary>
        public int Width => 1000;
        public int Height => 600;
        public SizeToContent SizeType => SizeToContent.Manual;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public WindowStyle WindowStyle => WindowStyle.ThreeDBorderWindow;
        public ResizeMode ResizeMode => ResizeMode.CanResizeWithGrip;
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

        #endregion
    }
}
