/*
 * Manages surface settings. It lists the C3D surfaces found through a SurfaceCreator and the
 * survey point groups named in the project, and it lets the user add a surface on either side
 * through a naming dialog. It also wraps the surface mapping grid, whose Save is the only work
 * done on Save. An added surface takes effect at once, in the drawing or in the project, and a
 * notification is raised so the lists refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Data;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class SurfaceSyncSettingVM: INotifyPropertyChangedImp, INotifyPropertyChanged, ISave
    {
        private readonly SurfaceCreator _surfaceCreator;
        private readonly Project _project;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IDialogService _dialogService;

        public ICommand AddC3DSurface => new SimpleCommand(AddC3DMethod);
    
        public ICommand AddDALSARIOSurface => new SimpleCommand(AddDALSARIOMethod);

        private void AddDALSARIOMethod()
        {
            // The existing keys are passed so the dialog can check the chosen name against them;
            // only a non-empty name goes on.
            CreateGroupVM vm = new("Create New Surface", _project.SurveyPoints.Keys.ToHashSet());
            // Returns on any dialog result other than true, including null.
            if (_dialogService.ShowDialog(vm) is not true) return;

            if (string.IsNullOrEmpty(vm.Name))
            {
                _messageBoxService.Show("Surface name not set, please ensure that the surface name is not " +
                                        $"duplicated or empty; surface not created", "", 
                    MessageBoxButton.OK);
                return;
            }
    
            // The new group starts with a single default-constructed survey point rather than an
            // empty list.
            _project.SurveyPoints.Add(vm.Name, new SurveyPointCollection(new List<SurveyPoint>() {new()}));
            // The list is read fresh from the project keys on each get, so raising the
            // notification is enough to refresh it.
            OnPropertyChanged(nameof(DALSARIOSurfaces));
        }

        private void AddC3DMethod()
        {
            CreateGroupVM vm = new("Create New Surface", CivilSurfaces.Select(sf => sf.Name).ToHashSet());
            if (_dialogService.ShowDialog(vm) is not true) return;

            if (string.IsNullOrEmpty(vm.Name))
            {
                _messageBoxService.Show("Surface name not set, please ensure that the surface name is not " +
                                        $"duplicated or empty; surface not created", "", 
                    MessageBoxButton.OK);
                return;
            }

            // Creates the TIN surface in the drawing at once; the notification makes the view
            // query CivilSurfaces again.
            _surfaceCreator.CreateTinSurface(vm.Name);
            OnPropertyChanged(nameof(CivilSurfaces));
        }

        public List<EntityC3DInfo> CivilSurfaces => _surfaceCreator.FindAllSurfaces();

        public IEnumerable<string> DALSARIOSurfaces => _project.SurveyPoints.Keys;

        public SurfaceSyncSetting EntitySyncSetting { get; }
        public SurfaceMappingDataGridVM SurfaceMappingVM { get; }

        public SurfaceSyncSettingVM(Project project, SurfaceSyncSetting surfaceSync, Database database,
            CivilDocument civilDocument,
            IMessageBoxService messageBoxService, IDialogService dialogService)
        {
            _surfaceCreator = new(database, civilDocument);
            _project = project;
            _messageBoxService = messageBoxService;
            _dialogService = dialogService;
            EntitySyncSetting = surfaceSync;
            OnPropertyChanged(nameof(EntitySyncSetting));
            // The mapping grid shares the same SurfaceCreator, so surfaces made here and surfaces
            // made through the grid go to the same database and document.
            SurfaceMappingVM = new(project, EntitySyncSetting.SurfaceMappings, _surfaceCreator);
        }


        public void Save()
        {
            SurfaceMappingVM.Save();
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is given; the add methods
        /// pass names explicitly because they are not the properties being refreshed.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
