/*
 * A menu command that saves the current project into a user-chosen ZIP archive, optionally adding
 * packaged diagnostic logs. A backup creator is rebuilt whenever the Project property changes, and
 * whether that creator exists decides if the command can run. Execute asks for a target file and
 * stages log output in a temporary folder. A newly created backup creator then writes the archive,
 * and any failure message is shown to the user and logged.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Autofac.Features.Indexed;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Backup;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class Backup : ProjectCommand
    {
        private readonly IFileDialogProvider _dialog;
        private readonly BackupFactory _factory;
        private readonly ILogManager _logManager;
        private readonly LogFileProvider _logFileProvider;
        private readonly IIndex<LogPackagingMethod, IPackagingMethod> _packageMethods;
        private readonly Data.UserSettings.UserSettings _settings;
        private readonly MessageBoxService _msgSrv;
        private readonly ILogger _logger;

        public Backup(ProjectState state,
            Data.UserSettings.UserSettings settings,
            BackupFactory factory,
            IFileDialogProvider dialog, ILogManager logManager, 
            IIndex<LogPackagingMethod, IPackagingMethod> packageMethods, 
            LogFileProvider logFileProvider, MessageBoxService msgSrv,
            ILogger logger) : base(state)
        {
            _logger = logger;
            _msgSrv = msgSrv;
            _settings = settings;
            _dialog = dialog;
            _factory = factory;
            _logManager = logManager;
            _packageMethods = packageMethods;
            _logFileProvider = logFileProvider;
        }

        public override object ToolTip => "Ctrl+Shift+Z";

        /// <summary>
        /// Project is declared as dependent on State.CurrentProject, and changes to it reach
        /// OnMyPropertyChanged below.
        /// </summary>
        [Delegator(nameof(State), nameof(ProjectState.CurrentProject))]
        public IProject Project => State.CurrentProject?.Data;

        private IMasterParameter MasterParameter => State.CurrentProject?.Data.Parameters;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Keeps CurrentBackupCreator in step with the project. It is null when there is no
            // project or no factory, which disables the command through CanExecuteCommand.
            if (args.PropertyName == nameof(Project))
            {
                if (_factory != null && Project != null)  CurrentBackupCreator = _factory.Create(Project, _logger);
                else CurrentBackupCreator = null;
            }
        }

        private BackupCreator CurrentBackupCreator { get => Get<BackupCreator>(); set => Set(value); }

        [Delegator(nameof(CurrentBackupCreator))]
        protected override bool CanExecuteCommand => base.CanExecuteCommand && CurrentBackupCreator != null;

        /// <summary>
        /// A Duration equal to 99999 returns the fixed start date. Any other value is a number of
        /// months back from now, so 6 gives the current time minus six months.
        /// </summary>
        private DateTime GetStartIncludeDate()
        {
            if ((int) _settings.BackupSettings.Duration == 99999) return new DateTime(2000,1,1);

            var months = (int) _settings.BackupSettings.Duration;
            return DateTime.Now.AddMonths(-months);
        }

        public override void Execute(object param)
        {
            // If there is no entry assembly the version is null and appears as an empty part of
            // the suggested file name.
            var applicationVersion = Assembly.GetEntryAssembly()?.GetName().Version.ToString();
            // Twelve digits, two each for day, month, year, hour, minute and second, so repeated
            // backups get distinct suggested names.
            var datetime = DateTime.Now.ToString("ddMMyyHHmmss");
            var filedialogOpt = new FileDialogOptions
            {
                Filter =  $"ZIP archive|*.zip",
                Title = "Save Backup",
                FileName = $"{State.CurrentProject.Data.ProjectName()}-backup-{applicationVersion}-{datetime}.zip"
            };

            var file = _dialog.ShowSaveFileDialog(filedialogOpt);
            // A cancelled dialog returns null and the command ends without creating anything.
            if(file == null) return;

            // The temporary folder is disposed when the block ends, after CreateBackup has used
            // its path.
            using(var tmpFolder = new TmpFolder())
            {
                if (_settings.BackupSettings.IncludeLogFile)
                {
                    // Pointing the log file provider into the temporary folder puts the packaged
                    // log under the same path that is later passed to CreateBackup.
                    _logFileProvider.File = Path.Combine(tmpFolder.Path, "diagnostics.glp");
                    var packagingMethod = _packageMethods[LogPackagingMethod.File];
                    packagingMethod.StartIncludedDate = GetStartIncludeDate();

                    _logManager.Package(packagingMethod);
                }

                // A new creator is built for this call instead of reusing CurrentBackupCreator.
                // The extension list from the backup settings is passed along, and msg carries the
                // reason when the result is false.
                var isSuccessful = _factory.Create(State.CurrentProject.Data, _logger).CreateBackup(tmpFolder.Path, file, out var msg, 
                    _settings.BackupSettings.Extensions);
                if (!isSuccessful)
                {
                    _msgSrv.Show(msg);
                    _logger.Error(nameof(Backup), msg);
                }
            }
        }
    }
}
