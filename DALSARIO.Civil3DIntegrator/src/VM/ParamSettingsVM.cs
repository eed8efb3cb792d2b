/*
 * Backs the parameter settings dialog. The constructor loads the project from the stored path and
 * builds one sub-view-model per section, each wrapping a part of the shared ParamSettings object.
 * On OK, every section listed in IndividualComponents writes its edits back through Save, and then
 * the dialog is asked to close with a true result; Cancel closes with false and runs no Save.
 * Setting MiTSProjectPath reloads the project and replaces the drain, sewer, water and surface
 * sections, raising change notifications so that bindings pick up the new instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Data;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class ParamSettingsVM : INotifyPropertyChanged, IDialogWindowVM
    {
        public ParamSettings ParameterSettings { get; }
        public DrainParameterVM DrainSettings { get; private set; }
        public SewerParameterVM SewerSettings { get; private set; }
        public WaterParameterVM WaterSettings { get; private set; }
        public LimitsVM Limits { get; }
        public PlatformMappingVM PlatformMapping { get; }
        public CADSettingsVM CADSettingsVM { get; }
        public SurfaceSyncSettingVM SurfaceSync { get; private set; }

        /// <summary>
        /// These services are kept so that the path-change handler can rebuild the sections with
        /// the same dependencies the constructor used.
        /// </summary>
        private readonly NetworkFinder _networkFinder;
        private readonly Database _database;
        private readonly CivilDocument _civilDocument;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IDialogService _dialogService;
        
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
        public ParamSettingsVM(ParamSettings parameterSettings, NetworkFinder networkFinder,
            Database database, CivilDocument civilDocument,
            IMessageBoxService messageBoxService, IDialogService dialogService)
        {
            ParameterSettings = parameterSettings;
            _networkFinder = networkFinder;
            _database = database;
            _civilDocument = civilDocument;
            _messageBoxService = messageBoxService;
            _dialogService = dialogService;
            // The project must be loaded before the sections below are built, because the drain,
            // sewer, water and surface sections read their data from it.
            Project = ProjectHelper.Load(ParameterSettings.MiTSProjectPath);

            DrainSettings = new(Project.Drainage, parameterSettings.DrainageNetworks, networkFinder, messageBoxService, dialogService);
            SewerSettings = new(Project.SewNet, parameterSettings.SewageNetworks, networkFinder, messageBoxService, dialogService);
            WaterSettings = new(Project.LoopWin, parameterSettings.WaterNetworks, networkFinder, messageBoxService, dialogService);
            // Limits, CAD settings and platform mapping do not use the project, so they are built
            // once here and kept across path changes.
            Limits = new (parameterSettings.Limits);
            CADSettingsVM = new(parameterSettings.CADSettings);
            SurfaceSync = new(Project, parameterSettings.SurfaceSync, database, civilDocument, messageBoxService, dialogService);
            PlatformMapping = new(ParameterSettings.PlatformMapping, networkFinder);
        }
#pragma warning restore CS8618

        /// <summary>
        /// The yield order sets the order in which OK saves the sections. The sequence is produced
        /// anew on each enumeration, so it reads the section properties as they stand at save time,
        /// including instances replaced after a path change.
        /// </summary>
        private IEnumerable<ISave> IndividualComponents
        {
            get
            {
                yield return DrainSettings;
                yield return SewerSettings;
                yield return WaterSettings;
                yield return SurfaceSync;
                yield return PlatformMapping;
                yield return Limits;
                yield return CADSettingsVM;
            }
        }

        public event EventHandler<CloseEventArgs>? CloseEventHandler;
        public event EventHandler? SelectMiTSFileHandler;


        /// <summary>
        /// All sections are saved before the close event is raised; if one Save throws, the loop
        /// stops and the dialog is not closed.
        /// </summary>
        private void OKCommand()
        {
            foreach (ISave component in IndividualComponents)
            {
                component.Save();
            }

            CloseEventHandler?.Invoke(this, new CloseEventArgs(true));
        }
        
        /// <summary>
        /// Each read of these command properties creates a new SimpleCommand.
        /// </summary>
        public ICommand OK => new SimpleCommand(OKCommand);

        /// <summary>
        /// Closes with a false result without calling any section's Save.
        /// </summary>
        public ICommand Cancel => new SimpleCommand(() => CloseEventHandler?.Invoke(this, new CloseEventArgs(false)));

        /// <summary>
        /// Only raises an event; choosing the file and assigning MiTSProjectPath is left to whoever
        /// handles it.
        /// </summary>
        public ICommand SelectMiTSFileCommand => new SimpleCommand(() => SelectMiTSFileHandler?.Invoke(this, EventArgs.Empty));
        
        /// <summary>
        /// Calls LoadDefault on the shared settings object; no section view-model is rebuilt here.
        /// </summary>
        public ICommand Default => new SimpleCommand(() => ParameterSettings.LoadDefault());

        public string MiTSProjectPath
        {
            get => ParameterSettings.MiTSProjectPath;
            // The path is written to the settings before the notification, so the reload in
            // RaisePropertyChanged reads the new value.
            set
            {
                ParameterSettings.MiTSProjectPath = value;
                RaisePropertyChanged(nameof(MiTSProjectPath));
            }
        }
        
        /// <summary>
        /// Replaced whenever the project path changes.
        /// </summary>
        private Project Project { get; set; }

        public string SyncMappingMessage => "Proceed even if the DALSARIO pipes are not defined in the C3D catalog mapping below";
        
        public string SyncMappingMessageTooTip => $"for DALSARIO pipes not defined in the mapping below:\n If true, " +
                                                  $"then MiTS can still synchronized with Civil3D file, sans those not-defined pipes " +
                                                  $"\nIf false, then all the pipes must be properly defined in the mapping below " +
                                                  $"before MiTS can still synchronized with Civil3D file";

        /// <summary>
        /// Raises the notification for the given name first. For MiTSProjectPath, any edits still
        /// held in the old drain, sewer, water or surface sections and not yet saved are lost,
        /// because OK only saves the new instances.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            // Changing the path reloads the project and rebuilds the sections that read from it.
            if (propertyName == nameof(MiTSProjectPath))
            {
                // The new sections wrap the same ParameterSettings parts as before, so values
                // already saved into those parts are kept.
                Project = ProjectHelper.Load(MiTSProjectPath);
                DrainSettings = new(Project.Drainage, ParameterSettings.DrainageNetworks, _networkFinder, _messageBoxService, _dialogService);
                SewerSettings = new(Project.SewNet, ParameterSettings.SewageNetworks, _networkFinder, _messageBoxService, _dialogService);
                WaterSettings = new(Project.LoopWin, ParameterSettings.WaterNetworks, _networkFinder, _messageBoxService, _dialogService);
                SurfaceSync = new(Project, ParameterSettings.SurfaceSync, _database, _civilDocument, _messageBoxService, _dialogService);
                // These notifications are needed because the section properties have private
                // setters that raise nothing themselves; without them the view would keep showing
                // the old instances.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DrainSettings)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SewerSettings)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(WaterSettings)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SurfaceSync)));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
