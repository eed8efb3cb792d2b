/*
 * Collects diagnostic files into a zip the user saves. It first probes the temp folder by creating
 * and deleting a temp file and logging the result, then asks for an output path. The path must be
 * on a fixed or removable drive, or only a message is shown. It then packages logs from a start
 * date derived from the backup settings into a temp folder. The layout and user settings files are
 * copied in when they exist, and the folder is zipped to the chosen path.
 */
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Dialogs;
using System;
using System.IO;
using System.Reflection;
using Autofac.Features.Indexed;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities.Logs;
using IFileDialog = DALSARIO.MiTS.Common.VM.Various.IFileDialogProvider;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public class GetDiagnosticCommand : CommandBase
    {
        private readonly ILogManager _logManager;
        private readonly Data.UserSettings.UserSettings _settings;
        private readonly IIndex<LogPackagingMethod, IPackagingMethod> _packagingMethods;
        private readonly ILogger _logger;
        private readonly IFileDialog _dialog;
        private readonly LogFileProvider _fileProvider;
        private readonly MessageBoxService _msgSrv;
        /// <summary>
        /// The first argument of both the success and the error log entries the temp-folder probe
        /// writes.
        /// </summary>
        private static string TempFolderCondition = "Temp. Folder";

        public GetDiagnosticCommand(
            ILogManager logManager, 
            Data.UserSettings.UserSettings settings,
            IIndex<LogPackagingMethod, IPackagingMethod> packageMethods, 
            LogFileProvider fileProvider,
            MessageBoxService msgSrv,
            ILogger logger,
            IFileDialog dialog)
        {
            _msgSrv = msgSrv;
            _fileProvider = fileProvider;
            _dialog = dialog;
            _logManager = logManager;
            _packagingMethods = packageMethods;
            _logger = logger;
            _settings = settings;

        }

        public override bool CanExecuteCommand()
        {
            return true;
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file and throws IOException when it cannot make
        /// one, for example in a full temp folder. The outcome is only logged and never stops the
        /// command.
        /// </summary>
        private void TempFolderFullOrNot()
        {
            string tempFile = null;
            try
            {
                _logger?.Information(TempFolderCondition, "generate a test temp. file" );
                tempFile = Path.GetTempFileName();
                _logger?.Information(TempFolderCondition, "test temp. file success");
            }
            catch (IOException ioe)
            {
                _logger?.Error(TempFolderCondition, ioe);
            }
            finally
            {
                try
                {
                    // If creation failed, tempFile is still null. The empty catch swallows
                    // whatever Delete throws, so the probe itself never throws.
                    File.Delete(tempFile);
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Duration is cast to int. The one special value tested gives a fixed early start date;
        /// any other value counts months back from now, so 6 gives the date six months before
        /// today.
        /// </summary>
        private DateTime GetStartIncludeDate()
        {
            if ((int)this._settings.BackupSettings.Duration == 99999)
                return new DateTime(year: 2000, month: 1, day: 1);
            else
            {
                int month = (int)this._settings.BackupSettings.Duration;
                return DateTime.Now.AddMonths(-month);
            }
        }

        public override void ExecuteCommand()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            string productName = System.Diagnostics.FileVersionInfo.GetVersionInfo((assembly).Location).ProductName;
            string version = assembly.GetName().Version.ToString();
            // Twelve digits with no separators, keeping the suggested file name free of characters
            // that file names cannot hold.
            string dateTimeStrForm = DateTime.Now.ToString("ddMMyyHHmmss");
            
            // The probe runs before the dialog, whatever its outcome, so its log entries can be
            // part of the package.
            TempFolderFullOrNot();


            var options = new FileDialogOptions
            {
                Filter = "zip|*.zip",
                Title = "Save Diagnostic Information",
                FileName = $"{productName + " diagnostic information"}-{version}-{dateTimeStrForm}.zip"
            };

            string outputFile = _dialog.ShowSaveFileDialog(options);
            if (outputFile == null) 
                return;

            // Any drive type other than Fixed or Removable, such as a network drive, takes the
            // message branch and nothing is written.
            DriveType drivetype = DirFileUtil.GetPathDriveType(outputFile);
            if (drivetype == DriveType.Fixed || drivetype == DriveType.Removable)
            {
                using (var tmpFolder = new TmpFolder())
                {
                    // The provider's File is set before Package runs. The packaging method picked
                    // from the index for LogPackagingMethod.File is the one given the start date.
                    _fileProvider.File = Path.Combine(tmpFolder.Path, productName + " diagnostic information.glp");
                    IPackagingMethod packMethod = _packagingMethods[LogPackagingMethod.File];
                    packMethod.StartIncludedDate = GetStartIncludeDate();
                    _logManager.Package(packMethod);

                    // copy out the latest .layout
                    string layoutOrigFile = Layout.GetFile();

                    // The copied layout file gets the product name as a prefix to its original
                    // name.
                    string layoutFilename = productName + " " + Path.GetFileName(layoutOrigFile);
                    string layoutTmpFile = Path.Combine(tmpFolder.Path, layoutFilename);
                    if (File.Exists(layoutOrigFile))
                    {
                        File.Copy(layoutOrigFile, layoutTmpFile);
                    }

                    // copy out the usersetting.json file
                    string usetSettingOriginalFile = UserSettingsManager.GetUserSettingFile();
                    string usetSettingTmpCopiedFile = Path.Combine(tmpFolder.Path, Path.GetFileName(usetSettingOriginalFile));
                    if (File.Exists(usetSettingOriginalFile))
                    {
                        File.Copy(usetSettingOriginalFile, usetSettingTmpCopiedFile);
                    }

                    // Zipping happens inside the using block, while the temporary folder still
                    // holds the log package and the copied files.
                    MSZipUtil.CreateFromDirectory(tmpFolder.Path, outputFile);
                }
            }
            else
            {
                _msgSrv.Show("The diagnostic file must be saved on local drive or USB drive, cannot be saved on network drive", "");
            }




        }
    }
}
