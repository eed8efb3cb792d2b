/*
 * View model for the tracing dialog that edits an existing tracing. It previews the chosen file in
 * a private TempData through its own renderer: setting File loads that file into TempData, and
 * ScaleUnit is stored on TempData. While a point is being picked for the origin, NotSettingOrigin
 * is false, and the Load, OK and Cancel commands are built to watch that property. OK runs this
 * object as a progress-monitored job and closes when the job finishes. The job converts the file,
 * raises RequestPurgedFile and loads the result into Data, along with the origin in meters and the
 * remembered scale and rotation.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.MiTS.Common.VM.Dialogs.Import;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities.Measurements;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class TracingDialogVM : ObservableObject, IDialogVM, IProgressMonitored
    {
        private readonly IProgress _progress;
        private readonly IFileDialogProvider _fileDialog;
        /// <summary>
        /// These start from the tracing's stored scale and rotation and change only through the PDF
        /// scaling dialog. Execute writes them back to Data.
        /// </summary>
        private double _scale;
        private double _rotationDegree;

        public ITracingData Data { get; set; }

        /// <summary>
        /// False only while the Origin command is waiting for a point.
        /// </summary>
        public bool NotSettingOrigin
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// A null result keeps the current file; any other result is assigned to File, which loads
        /// it into the preview straight away.
        /// </summary>
        private void LoadFile()
        {
            var opt = new FileDialogOptions()
            {
                Filter = ImporterHelper.LineEntityImportFilter,
                Title = "Open Tracing File"
            };
            var file = _fileDialog.ShowOpenFileDialog(opt);
            if (file != null) File = file;
        }

        public TracingDialogVM(IFileDialogProvider fileDialog, IDialogService dialogService, MessageBoxService msgSrv,
            ITracingData data, IProgress progress, TracingLoadMonitor monitor)
        {
            Data = data;
            _scale = data.Scale;
            _rotationDegree = data.RotationDegree;
            _progress = progress;
            _fileDialog = fileDialog;

            // Set before the commands that watch it are created.
            NotSettingOrigin = true;
            Load = new ObservingConditionalCommand(this, nameof(NotSettingOrigin), LoadFile);
            // Marks a pick as in progress, asks InputProvider for a point and stores it only if
            // one is returned. The flag is reset afterwards. InputProvider must be assigned before
            // this command runs.
            Origin = new SimpleCommand(() =>
            {
                NotSettingOrigin = false;
                var vm = InputProvider.GetPoint();
                if (vm != null) OriginPoint = (PointD)vm;
                NotSettingOrigin = true;
            });

            OK = new ObservingConditionalCommand(this, nameof(NotSettingOrigin), Commit);
            Cancel = new ObservingConditionalCommand(this, nameof(NotSettingOrigin), () => RequestClose(false));

            // TempData must exist before File, ScaleUnit and the renderer are used, because all
            // three read or write it.
            TempData = new TracingData();
            Renderer = new TracingRendererVM(TempData, msgSrv, new RenderCollection(),
                new ZoomHelper() { Tracing = TempData}, monitor.Manager)
            {ShowMissingExternalFilesMessage = true};

            // File is assigned before ScaleUnit, so this first preview load uses TempData's
            // initial unit.
            File = data.File;
            // The origin is stored in meters and shown in ScaleUnit; a unit of None (tracings stored
            // before version 3) cannot be converted, so that origin is shown as stored.
            OriginPoint = data.ScaleUnit == Unit.None ? data.Origin : new PointD(Measurement.Convert(data.Origin.X, Unit.Meter, data.ScaleUnit),
                Measurement.Convert(data.Origin.Y, Unit.Meter, data.ScaleUnit));
            // This writes through to TempData.ScaleUnit.
            ScaleUnit = data.ScaleUnit;

            CADButtons = CreateCADButtons(dialogService, msgSrv);
            RaisePropertyChanged(nameof(CADButtons));
        }

        /// <summary>
        /// The same toolbar as the import dialog: five zoom commands, measure, and PDF scaling. The
        /// navigation commands do nothing while NavigationProvider is unset.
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
        /// Works on this dialog's File and allows only the .pdf extension, compared in lower case.
        /// Unlike the import dialog, it stores the new scale and rotation before transforming the
        /// view, and it sets no transforming flag.
        /// </summary>
        private void InvokePDFScalingMethod(IDialogService dialogService, MessageBoxService msgBoxService)
        {
            if (NavigationProvider == null) return;

            string fileExt = Path.GetExtension(File);
            if (fileExt.ToLower() != ".pdf")
            {
                msgBoxService.Show("Only PDF file can be scaled", "Can't transform entities");
            }
            else
            {
                PDFScalingVM pdfScaling = new PDFScalingVM();
                dialogService.ShowDialog(pdfScaling);

                _scale = pdfScaling.Scale;
                _rotationDegree = pdfScaling.RotationDegree;

                NavigationProvider.Transformation(pdfScaling.Scale, pdfScaling.RotationDegree);
            }
        }

        public ObservableCollection<StartPageButtonVM> CADButtons { get; }
        
        public INavigationProvider NavigationProvider
        {
            get => Get<INavigationProvider>();
            set => Set(value);
        }

        /// <summary>
        /// Awaits the monitored Execute and only then closes with a true result, so the dialog
        /// stays open while the file is processed.
        /// </summary>
        private async void Commit()
        {
            await _progress.Monitor(this);
            
            RequestClose(true);
        }

        /// <summary>
        /// Called through the progress monitor. It converts File with TempData.ConvertToVDCL and
        /// lets RequestPurgedFile handlers swap the path; args.File is what gets loaded. It then
        /// loads the file into Data in ScaleUnit and sets the origin, scale and rotation.
        /// </summary>
        void IProgressMonitored.Execute(CalculationContext context)
        {
            context.Description = "Processing tracing file...";
            var file = TempData.ConvertToVDCL(File);
            var args = new RequestPurgedFileEventArgs()
            {
                File = file,
                DoPurge = DoPurge
            };
            RequestPurgedFile?.Invoke(this, args);
            Data.Load(args.File, ScaleUnit);
            // OriginPoint is held in ScaleUnit, so it is converted to meters here, the reverse of
            // the constructor's conversion. With centimeters chosen, (150, 40) is stored as (1.5,
            // 0.4).
            Data.Origin = ConvertPoint(OriginPoint);
            Data.Scale = _scale;
            Data.RotationDegree = _rotationDegree;
        }

        private PointD ConvertPoint(PointD point)
        {
            return new PointD(ConvertCoordinate(point.X), ConvertCoordinate(point.Y));
        }

        /// <summary>
        /// Converts from the unit currently on TempData to meters.
        /// </summary>
        private double ConvertCoordinate(double value)
        {
            return Measurement.Convert(value, ScaleUnit, Unit.Meter);
        }

        /// <summary>
        /// Private preview data. Data is changed only by Execute.
        /// </summary>
        private TracingData TempData { get; }
        public TracingRendererVM Renderer { get; }

        /// <summary>
        /// Stored on TempData rather than in this view model, so setting it raises no change
        /// notification here.
        /// </summary>
        public Unit ScaleUnit
        {
            get => TempData.ScaleUnit;
            set => TempData.ScaleUnit = value;
        }

        /// <summary>
        /// Every value of Unit, to fill a unit picker.
        /// </summary>
        public IEnumerable Units => Enum.GetValues(typeof(Unit));

        public PointD OriginPoint
        {
            get => Get<PointD>();
            set => Set(value);
        }

        /// <summary>
        /// Starts false here, unlike DrawingSelectionVM, and is passed on in RequestPurgedFile.
        /// </summary>
        public bool DoPurge
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Reading returns TempData's current file. Writing loads the file into TempData at once in
        /// the current ScaleUnit, so the preview updates on assignment without a change
        /// notification from this view model.
        /// </summary>
        public string File
        {
            get => TempData.File;
            set => TempData.Load(value, ScaleUnit);
        }

        /// <summary>
        /// Supplied from outside; the Origin command reads it when it runs.
        /// </summary>
        public IUserInputProvider InputProvider { get; set; }

        public ICommand Load { get; }
        public ICommand Origin { get; }
        public ICommand OK { get; }
        public ICommand Cancel { get; }

        public string Title => "Tracing";
        public int Width => 550;
        public int Height => 530;
        public SizeToContent SizeType => SizeToContent.Manual;
        /// <summary>
        /// This dialog opens centred on the screen, not on its owner, and can be resized freely.
        /// </summary>
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterScreen;
        public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;
        public ResizeMode ResizeMode => ResizeMode.CanResize;

        private void RequestClose(bool res)
        {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(res));
        }

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        /// <summary>
        /// Raised from Execute with the converted file; a handler can replace File to change what
        /// Data loads.
        /// </summary>
        public event EventHandler<RequestPurgedFileEventArgs> RequestPurgedFile;
    }
}
