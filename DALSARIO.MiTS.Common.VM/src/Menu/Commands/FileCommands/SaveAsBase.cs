/*
 * Saves a project to a file path, and asks the user for a path through a dialog supplied by a
 * subclass when the command parameter is not a string. After writing the project it makes sure
 * external files are in the project folder. If the project's tracing setting asks for it, it also
 * stores tracing file information. File-system failures are logged and shown in a message box
 * instead of propagating. The instance overload also tells the change monitor that the project was
 * saved.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Logs;
using System;
using System.IO;
using DALSARIO.MiTS.Common.Data.Resources;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{

    public abstract class SaveAsBase : StateDependentCommand
    {
        private readonly ISerializer _serializer;
        private readonly MessageBoxService _msgSrv;
        private readonly ILogger _logger;

        protected SaveAsBase(ProjectState state, MessageBoxService msgSrv, ILogger logger, ISerializer serializer) : base(state)
        {
            _serializer = serializer;
            _msgSrv = msgSrv;
            _logger = logger;
        }
        /// <summary>
        /// Enabled only while a project is open, so Execute can rely on State.CurrentProject.
        /// </summary>
        protected override bool CanExecuteCommand => State.IsProjectOpen;

        public override void Execute(object parameter)
        {
            DoSave(State.CurrentProject, parameter);
        }

        /// <summary>
        /// Returns true only when the write and the follow-up steps finish. False means the dialog
        /// was cancelled or an IOException or UnauthorizedAccessException occurred. Any other
        /// exception propagates to the caller.
        /// </summary>
        public bool DoSave(IProject project, object parameter)
        {
            try
            {
                string fileName = parameter as string;

                if (fileName is null)
                {
                    var (res, file) = ShowCustomSaveAsDialog(project);

                    // A null dialog result is treated like Cancel, so nothing is written.
                    if (res == null || res.Value == false)
                        return false;

                    fileName = file;
                }
                _serializer.Write(project, fileName);
                // External files are checked only after the main file is written. An IOException
                // here still returns false through the catch, even though the project file was
                // already written.
                string projDir = project.ProjectFolder();
                project.EnsureExternalFilesPresent(projDir);
                

                //Save the tracing file information
                if (project.Parameters.TracingSetting.SaveTracingFile)
                {
                    project.SaveTracingFileInformation();
                }
                
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                _logger.Warning(ex);
                string errMsg;
                string header = "Unable to Save. ";

                // PathTooLongException and DirectoryNotFoundException derive from IOException, so
                // they reach this catch and are told apart here. Any other IOException gets the
                // general message.
                if (ex is UnauthorizedAccessException)
                {
                    header += $"{FileSaveErrorEnum.UnauthorizedAccessException}";
                    errMsg = "Unable to save file because the project is locked by other process, please try to release the lock and save again \n\n";
                    string url = WebsiteResources.DALSARIO100 + "/blog/error-messages-due-to-antivirus/";
                    errMsg += "Or, it could also be due to antivirus interference, see <a>{" + url + "}here</a> for solutions" ;
                }
                else if (ex is PathTooLongException)
                {
                    header += $"{FileSaveErrorEnum.PathTooLongException}";
                    errMsg = "Move the project files to a shallower directories or use shorter file name" + 
                        "to avoid this exception";
                }
                else if (ex is DirectoryNotFoundException)
                {
                    header += $"{FileSaveErrorEnum.DirectoryNotFoundException}";
                    errMsg = $"Software could no longer find part of the original file path '{parameter}'";
                }
                else
                {
                    header += $"{FileSaveErrorEnum.GeneralIOException}";
                    string url = WebsiteResources.DALSARIO100 + "/blog/guide-on-what-to-do-when-software-crash" +
                                 "-during-modelling-and-when-backup-a-project-file/";
                    errMsg = "";
                    errMsg += "You may try to clear the %temp% folder manually, see <a>{" + url + "}here</a>";

                }

                _msgSrv.Show(errMsg, header);
                return false;
            }
        }

        /// <summary>
        /// The change monitor is notified only when the save succeeds, so a cancelled or failed
        /// save leaves it untouched.
        /// </summary>
        public bool DoSave(IProjectInstance project, object parameter)
        {
            bool res = DoSave(project.Data, parameter);
            if (res && project.ChangeMonitor != null)
                project.ChangeMonitor.OnSaved();
            return res;
        }

        /// <summary>
        /// Returns the dialog result and the chosen path. The path is used only when the result is
        /// true.
        /// </summary>
        protected abstract Tuple<bool?, string> ShowCustomSaveAsDialog(IProject project); 
    }
}
