/*
 * Edits a PlatformMapping through staged values. The constructor copies its mode, surface, sync
 * type and area tolerance into view-model properties, the view edits those, and Save writes all
 * four back. Until Save runs, the underlying PlatformMapping keeps its earlier values.
 */
using System.Collections.Generic;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class PlatformMappingVM : ObservableObject, ISave
    {
        private readonly NetworkFinder _networkFinder;
        public PlatformMapping PlatformMapping { get; }
        public PlatformMappingVM(PlatformMapping platformMapping, NetworkFinder networkFinder)
        {
            PlatformMapping = platformMapping;
            RaisePropertyChanged(nameof(PlatformMapping));
            SyncMode = PlatformMapping.Mode;
            C3DPlatformSurface = PlatformMapping.C3DPlatformSurface;
            PlatformSyncType = platformMapping.PlatformSyncType;
            PlatformAreaTolerance = platformMapping.PlatformAreaTolerance;
            _networkFinder = networkFinder;
        }

        /// <summary>
        /// Queried from the drawing on every read, so the list is rebuilt each time the view asks
        /// for it.
        /// </summary>
        public List<EntityC3DInfo> C3DSurfaces => _networkFinder.GetTINSurfaces();
        
        public SyncMode SyncMode
        {
            get => Get<SyncMode>();
            set => Set(value);
        }

        public PlatformSyncType PlatformSyncType
        {
            get => Get<PlatformSyncType>();
            set => Set(value);
        }

        public double PlatformAreaTolerance
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Derived from SyncMode and holds no stored value of its own.
        /// </summary>
        [Delegator(nameof(SyncMode))]
        public bool IsCivilSync => SyncMode == SyncMode.Civil;

        /// <summary>
        /// Unlike the other staged values, this is a plain auto-property and raises no change
        /// notification when it is set.
        /// </summary>
        public EntityC3DInfo C3DPlatformSurface { get; set; }

        public void Save()
        {
            PlatformMapping.Mode = SyncMode;
            PlatformMapping.C3DPlatformSurface = C3DPlatformSurface;
            PlatformMapping.PlatformSyncType = PlatformSyncType;
            PlatformMapping.PlatformAreaTolerance = PlatformAreaTolerance;
        }
    }
}
