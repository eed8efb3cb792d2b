/*
 * Provides the view and view model for the network-specific import options. The view model's
 * initial values come from saved PipeEntityImportParameters, and the base TracingOptionVM handles
 * origin and drawing scale. Each option is stored through the base class's Get and Set, and
 * NetworkImportAction reads these values when it builds the import options. Changing ImportZLevel
 * always sets ILIterate to the opposite value.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Dialogs.Import;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Networks.Parameters;
using System.ComponentModel;
using System.Windows.Controls;

namespace DALSARIO.Networks.Import
{
    /// <summary>
    /// Interaction logic for NetworkImportSubView.xaml
    /// </summary>
    public partial class NetworkImportSubView : UserControl
    {
        public NetworkImportSubView()
        {
            InitializeComponent();
        }
    }

    public class NetworkImportSubViewVM : TracingOptionVM
    {
        public NetworkImportSubViewVM(TracingData tracingData,
            PipeEntityImportParameters pipeEntity, OriginSelectionVM originVM, 
            PlaneDrawingScaleVM drawingScaleVM,
            bool iterateILVisible) : base(tracingData, originVM, drawingScaleVM)
        {
            // Each option starts from the saved pipe entity parameters.
            SnappingDistance = pipeEntity.SnappingDistance;
            TreatPolyLineAsSingleEntity = pipeEntity.TreatPolyLineAsSingleEntity;
            ImportZLevel = pipeEntity.ImportZLevel;
            ReorientEdge = pipeEntity.ReorientEdge;
            // IterateILVisible is fixed at construction and cannot change afterwards.
            IterateILVisible = iterateILVisible;
            // ILIterate is assigned after ImportZLevel. If the ImportZLevel change handler runs
            // during construction, the saved ILIterate value is still the one kept.
            ILIterate = pipeEntity.ILIterate;
        }

        /// <summary>
        /// The base handler runs first. After that, a change to ImportZLevel forces ILIterate to
        /// its negation: turning Z-level import on switches IL iteration off, and turning it off
        /// switches IL iteration on.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(ImportZLevel))
            {
                ILIterate = !ImportZLevel;
            }
        }

        public bool IterateILVisible { get; }

        public bool ImportZLevel
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ReorientEdge
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ILIterate
        {
            get => Get<bool>();
            set => Set(value);
        }

        public double SnappingDistance
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool TreatPolyLineAsSingleEntity
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
