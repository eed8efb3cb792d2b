/*
 * Exposes the terrain mesh of the survey point database's active group, taken from a mesh pool,
 * together with its mesh data and a Z-value finder built from that mesh. Mesh is read from the
 * pool on every access and is null without a database or active group. Whenever "Mesh" is reported
 * changed, a new finder container is created through the factory, or cleared when there is no
 * mesh.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.EW3D.Engine
{
    public class CurrentTerrainMeshContainer : ObservableObject
    {
        private readonly ZValuesFinderContainer.Factory _zValuesFactory;
        private readonly TerrainMeshPool _meshPool;

        public CurrentTerrainMeshContainer(SurveyPointDatabase surveyPoints, TerrainMeshPool meshPool, ZValuesFinderContainer.Factory zValuesFactory)
        {
            _zValuesFactory = zValuesFactory;
            _meshPool = meshPool;
            SurveyPointDatabase = surveyPoints;
            // The database is set through a plain auto-property, so the change is raised by hand
            // for properties that depend on it.
            RaisePropertyChanged("SurveyPointDatabase");
        }

        private SurveyPointDatabase SurveyPointDatabase { get; set; }

        [Delegator("SurveyPointDatabase", "ActiveGroupName")]
        public TerrainMesh Mesh
        {
            get
            {
                if (SurveyPointDatabase == null || SurveyPointDatabase.ActiveGroupName == null)
                {
                    return null;
                }
                return _meshPool.GetMesh(SurveyPointDatabase.ActiveGroupName);
            }
        }

        [Delegator("Mesh", "IsValueAvailable")]
        
        public ElementCoordinate3D MeshData
        {
            get
            {
                var mesh = Mesh;
                if (mesh != null && mesh.TryGetValue(out var value))
                {
                    // Never returns null: a missing mesh, or one not yet available, gives a new
                    // empty ElementCoordinate3D on each call.
                    return value.Mesh ?? new ElementCoordinate3D();
                }
                return new ElementCoordinate3D();
            }
        }

        protected override void OnMyPropertyChanged(
            object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == "Mesh")
            {
                var mesh = Mesh;
                if (mesh != null)
                {
                    // A new finder container is made for each mesh change; the old one is
                    // replaced.
                    FinderContainer = _zValuesFactory(mesh);                    
                }
                else
                {
                    FinderContainer = null;
                }
            }
        }

        public ZValuesFinderContainer FinderContainer
        {
            get
            {
                return Get<ZValuesFinderContainer>();
            }
            set
            {
                Set(value);
            }
        }

        [Delegator("FinderContainer", "IsValueAvailable")]
        public IZValueFinder ZValueFinder
        {
            get
            {
                IZValueFinder finder = null;
                // Returns null until the container exists and holds a finder.
                if (FinderContainer?.TryGetValue(out finder) != true)
                {
                    return null;
                }
                return finder;
            }
        }

        /// <summary>
        /// Unlike ZValueFinder, reads the container through GetValue rather than TryGetValue, and
        /// is null only when there is no container.
        /// </summary>
        public IZValueFinder ZVallueFinderValue
        {
            get
            {
                return FinderContainer?.GetValue();
            }
        }
    }
}
