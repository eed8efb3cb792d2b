/*
 * One editable grid row over a SurfaceMapping. The constructor copies the mapping's three fields
 * into observable properties, and CommitChanges writes them back, so the data object changes only
 * when CommitChanges is called.
 */
using System.ComponentModel;
using System.Windows;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Attributes;
using DALSARIO.Utilities;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class SurfaceMappingVM : ViewModel<SurfaceMapping>
    {
        public SurfaceMappingVM() { }
        public SurfaceMappingVM(SurfaceMapping data) : base(data)
        {
            DALSARIOSurface = data.DALSARIOSurface;
            C3DSurface = data.PartFamily;
            Mode = data.Mode;
        }

        public override void CommitChanges()
        {
            Data.DALSARIOSurface = DALSARIOSurface;
            Data.PartFamily = C3DSurface;
            Data.Mode = Mode;
        }

        #region binding
        [Description("DALSARIO Surface")]
        [PropertyOrder(1)]
        [DropDownComboBox("Surfaces")]
        public string DALSARIOSurface { get => Get<string>();
            set => Set(value); }

        /// <summary>
        /// C3DSurface is stored in the mapping's PartFamily field, and PropertyOrder puts this
        /// column first. The drop-down sources named here and above, C3DSurfaces and Surfaces, are
        /// properties of SurfaceMappingDataGridVM.
        /// </summary>
        [Description("C3D Surface")]
        [PropertyOrder(0)]
        [DropDownComboBox("C3DSurfaces", "", nameof(EntityC3DInfo.Name))]
        public EntityC3DInfo C3DSurface { get => Get<EntityC3DInfo>();
            set => Set(value); }

        [Description("Sync. Mode")]
        [PropertyOrder(2)]
        public SyncMode Mode { get => Get<SyncMode>();
            set => Set(value); }
        #endregion
    }
}
