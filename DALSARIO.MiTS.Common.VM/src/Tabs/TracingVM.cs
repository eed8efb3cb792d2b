/*
 * View model for a tracing drawing that wraps ITracingData. Its display flags pass straight
 * through to the data, and its layers are shown as a LayersVM built over LayerVM wrappers. Load
 * comes from a factory given the data, while Unload, Origin and Save are built against
 * IsTracingLoaded. Save opens the tracing file in a temporary VectorDraw document. It scales the
 * document from the tracing's unit to the project's drawing export unit and saves it under a name
 * picked in a dialog.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Measurements;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    public class TracingVM : CachingObservableObject
    {
        public ITracingData Data { get; }

        private readonly ProjectState _state;

        public TracingVM(ProjectState state, ITracingData data, System.Func<ITracingData, LoadTracingCommand> loadCommand)
        {
            Data = data;
            RaisePropertyChanged(nameof(Data));
            _state = state;

            // The mapping wraps each Layer of the data in a LayerVM; its collection feeds
            // LayersVM, and the mapping itself is kept in a field.
            _layersMapping =
                ObservableCollectionMapping.Create(
                    ObservableCollectionWrapper.Wrap( data.Layers ), (Layer l) => (LayerBaseVM)new LayerVM(l));
            Layers = new LayersVM(ObservableCollectionWrapper.Wrap(_layersMapping.Collection));
            RaisePropertyChanged(nameof(Layers));
            Load = loadCommand(data);
            // Each of these commands is built against IsTracingLoaded, which reads Data.IsLoaded.
            Unload = new ObservingConditionalCommand(this, nameof(IsTracingLoaded), () => Data.Unload());
            Origin = new ObservingConditionalCommand(this, nameof(IsTracingLoaded), UpdateOrigin);
            Save = new ObservingConditionalCommand(this,nameof(IsTracingLoaded),SaveCommand);
        }

        private void SaveCommand()
        {
            // The temporary component is disposed after saving, so the open tracing shown in the
            // application is left untouched.
            using (var tracing =new vdDocumentComponent())
            {
                tracing.Document.Open( Data.File);
                var tracingUnit = _state.CurrentProject.Data.TracingData.ScaleUnit;
                // The factor is one tracing unit expressed in the export unit; for a tracing in
                // metres and an export in millimetres it is 1000.
                var scaleFactor = Measurement.Convert(1, tracingUnit, _state.CurrentProject.Data.Parameters.ExportFormats.DrawingExportUnit);

                Matrix matrix=new Matrix();
                // The scale is uniform on all three axes, so shapes keep their proportions.
                matrix.ScaleMatrix(scaleFactor, scaleFactor, scaleFactor);

                foreach (var entity in  tracing.Document.Model.Entities)
                {
                   
                    entity.Transformby(matrix);
                }
                // Point markers are scaled the same way; with a factor of 1000 the size becomes
                // 5,000,000.
                tracing.Document.PointStyleSize = 5000 * scaleFactor;
                tracing.Document.Update();
                tracing.Document.ZoomExtents();
                string directory="";
                // The dialog proposes "Tracing.dwg" as the default name.
                var fileName = tracing.Document.GetSaveFileNameDlg("Tracing.dwg", out directory);
                tracing.Document.SaveAs(fileName);
            }
            
        }

        private void UpdateOrigin()
        {
            // GetPoint returns a nullable point; when it has no value the origin stays as it was.
            var newTracingOrigin = _state.InputVM.InputProvider.GetPoint();
            if (newTracingOrigin.HasValue)
                Data.Origin = newTracingOrigin.Value;
        }

        public ICommand Load { get; }

        public ICommand Unload { get; }

        public ICommand Origin { get; }

        public ICommand Save { get; }

        [ObservableObject.Delegator(nameof(Data), nameof(ITracingData.IsLoaded))]
        public bool IsTracingLoaded => Data.IsLoaded;

        [ObservableObject.Delegator(nameof(Data), nameof(ITracingData.ShowTracing))]
        public bool ShowTracing
        {
            get { return Data.ShowTracing; }
            set { Data.ShowTracing = value; }
        }

        [ObservableObject.Delegator(nameof(Data), nameof(ITracingData.ShowOnTop))]
        public bool ShowOnTop
        {
            get { return Data.ShowOnTop; }
            set { Data.ShowOnTop = value; }
        }

        [ObservableObject.Delegator(nameof(Data), nameof(ITracingData.UseNativeFont))]
        public bool UseNativeFont
        {
            get { return Data.UseNativeFont; }
            set { Data.UseNativeFont = value; }
        }

        [ObservableObject.Delegator(nameof(Data), nameof(ITracingData.Monochrome))]
        public bool Monochrome
        {
            get { return Data.Monochrome; }
            set { Data.Monochrome = value; }
        }

        [ObservableObject.Delegator(nameof(Data), nameof(ITracingData.MonochromeColor))]
        public ColorVM MonochromeColor => GetCached(() =>
                                                        {
                                                            var colorVM = new ColorVM { Color = Data.MonochromeColor };
                                                            colorVM.PropertyChanged +=
                                                                (o, e) =>
                                                                Data.MonochromeColor = colorVM.Color;
                                                            return colorVM;
                                                        }, nameof(MonochromeColor));

        /// <summary>
        /// ShowAll reads and writes the tri-state CheckAll of the data's layers, but its change
        /// notification follows LayersVM.VisibleMonitor.
        /// </summary>
        [ObservableObject.Delegator(nameof(Layers), nameof(LayersVM.VisibleMonitor))]
        public bool? ShowAll
        {
            get { return Data.Layers.CheckAll; }
            set { Data.Layers.CheckAll = value; }
        }


        public LayersVM Layers { get; }

        private readonly IReadOnlyObservableCollectionMapping<LayerBaseVM> _layersMapping;
    }
}
