/*
 * Grid model that pairs DALSARIO surfaces, taken from the project's survey point keys, with Civil
 * 3D surfaces found by SurfaceCreator. Rows are SurfaceMappingVM wrappers over the shared
 * SurfaceMapping collection. Edits stay in the rows until Save commits them and rewrites the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Controls.DataGrid;
using DALSARIO.MiTS.Data;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class SurfaceMappingDataGridVM : DataGridVM<SurfaceMapping, SurfaceMappingVM>, ISave
    {
        public  IEnumerable<string>               Surfaces   => _project.EarthWorks.SurveyPoints.Keys;
        public  IEnumerable<EntityC3DInfo>     C3DSurfaces => _surfaceCreator.FindAllSurfaces();
        private readonly Project              _project;
        private readonly SurfaceCreator       _surfaceCreator;
        private readonly ObservableCollection<SurfaceMapping> _surfaceMappings;

        public SurfaceMappingDataGridVM(Project project, ObservableCollection<SurfaceMapping> surfaceMappings, SurfaceCreator surfaceCreator )
        {
            _project = project;
            _surfaceCreator = surfaceCreator;
            _surfaceMappings = surfaceMappings;
            ItemSource = new ObservableCollection<SurfaceMappingVM>( surfaceMappings.Select(sm => VMCreator(sm)));
            RaisePropertyChanged(nameof(ItemSource));
        }

        protected override Func<SurfaceMapping, SurfaceMappingVM> VMCreator => ( SurfaceMapping mapping ) => new SurfaceMappingVM(mapping);

        public void Save()
        {
            var surfaceMappings = new List<SurfaceMapping>();
            foreach ( var svm in ItemSource )
            {
                svm.CommitChanges();
                // SingleOrDefault throws if two stored mappings equal the row's data. When there
                // is no match, the row's own data object is kept.
                var sm = _surfaceMappings.SingleOrDefault(t => Equals(t, svm.Data));
                surfaceMappings.Add(sm ?? svm.Data);
            }
            // The shared collection is emptied and refilled in row order, so mappings whose rows
            // were removed from the grid drop out.
            _surfaceMappings.Clear();
            _surfaceMappings.AddRange(surfaceMappings);
        }

    }
}
