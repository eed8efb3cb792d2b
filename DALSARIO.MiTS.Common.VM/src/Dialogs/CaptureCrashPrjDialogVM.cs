/*
 * Drives the dialog shown after a crash, which offers to save the open project and package it with
 * logs into a ZIP backup before carrying on. SaveAndContinue runs DoSave. DoSave saves through the
 * injected Save command, asks for a ZIP path, writes a log package into a temporary folder and
 * builds the backup from that folder. JustContinue closes with true and Exit closes with false;
 * neither touches the project. DoSave closes with true on every path, whether or not a project was
 * open, the save ran or a path was chosen.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities.Logs;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class CaptureCrashPrjDialogVM : ObservableObject, IDialogVM
    {
        #region Private & Public Variables
        /// <summary>
        /// Shared project state. DoSave reads IsProjectOpen and CurrentProject from it when the
        /// command runs, not at construction.
        /// </summary>
        readonly ProjectState _state;
        /// <summary>
        /// Collaborators used only in DoSave: the file dialog, the log file provider, the log
        /// manager with its packaging methods, and the backup factory.
        /// </summary>
        readonly CrashProjectPackage _crashProj;
        readonly Save _saveCommand;
        readonly ILogger _logger;
        #endregion

        #region Constructor
        public CaptureCrashPrjDialogVM(ProjectState state, Save saveCommand, CrashProjectPackage crashPrj, ILogger logger)
        {
            _state = state;
            _crashProj = crashPrj;
            _saveCommand = saveCommand;
            _logger = logger;
        }
        #endregion Constructor

        #region Binded Methods
        /// <summary>
        /// Triggers the Save Command,which in turn triggers the SaveAs if the project was not previously saved
        /// once the Current project is saved successfully,it triggers the OptionSource,Logger & backup
        /// </summary>
        public ICommand SaveAndContinue
        {
            // A new command wrapping the private method is built on each read. SaveContinueFunc
            // only forwards to DoSave.
            get { return new SimpleCommand(SaveContinueFunc); }
        }

        private void SaveContinueFunc()
        {
            DoSave();
        }


        public ICommand JustContinue
        {
            get { return new SimpleCommand(JustContinueFunc); }
        }

        private void JustContinueFunc()
        {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
        }

        /// <summary>
        /// Triggers the closing of the current form, on true lets user modelling
        /// </summary>
        public ICommand Exit
        {
            // Closes with false, the only outcome here that differs from the true given by the
            // other two buttons.
            get { return new SimpleCommand(() => { this.RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false)); }); }
        }

        public string Message { get { return "Your Program needs to take a break (maybe so do you :)). \nPlease click 'Save & Continue' to save the file ( and send to support@modeller-help.example for further diagnostic), and continue modelling from there \nOr  click 'Continue, but don't save' to continue the modelling from where your last manual saved point \nClick 'Exit' if you want to start the program manually"; } }
        public string ImageKey
        {
            get { return "coffee_time"; }
        }
        #endregion Binded Methods

        #region IDialogVM Interface Properties
        public int Height
        {
            get { return 1; }
        }

        public ResizeMode ResizeMode
        {
            get { return ResizeMode.NoResize; }
        }

        public SizeToContent SizeType
        {
            get { return SizeToContent.WidthAndHeight; }
        }

        public WindowStartupLocation StartupLocation
        {
            get { return WindowStartupLocation.CenterOwner; }
        }

        public string Title
        {
            get { return "Your Program needs to take a break"; }
        }

        public int Width
        {
            get { return 1; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.ToolWindow; }
        }
        #endregion IDialogVM Interface Properties

        #region IDialogVM Interface Events
        /// <summary>
        /// Interface to Close the form
        /// </summary>
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        #endregion IDialogVM Interface Events

        #region Private Methods
        private void DoSave()
        {
            if (_state.IsProjectOpen)
            {
                // The save is skipped when the command is absent or cannot execute, but the backup
                // steps below still run.
                if (_saveCommand != null && _saveCommand.CanExecute(null))
                    _saveCommand.Execute(null);
                // The backup name joins the project name, the entry assembly version and a
                // day-month-year-hour-minute-second stamp. For example, a project named Bridge
                // gives Bridge-backup-<version>-<stamp>.zip.
                string projectVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                string dateStamp = DateTime.Now.ToString("ddMMyyHHmmss");
                string fileName = _state.CurrentProject.Data.ProjectName() + "-backup-" + projectVersion + "-" + dateStamp + ".zip";
                FileDialogOptions optionSource = new FileDialogOptions
                {
                    Filter = "ZIP archive|*.zip",
                    Title = "Save Backup",
                    FileName = fileName
                };
                // When the save dialog returns null, no log package or backup is made, and the
                // method goes straight to closing.
                var pkgDpath = _crashProj.Dialog.ShowSaveFileDialog(optionSource);
                if (pkgDpath != null)
                {
                    // The temporary folder exists only for this block. The log package is written
                    // into it and CreateBackup is given its path as the source, so both steps must
                    // finish before the using ends.
                    using (var tmp = new TmpFolder())
                    {
                        // Names the log file after the chosen ZIP with a .glp extension inside the
                        // temp folder; for example, a chosen Proj.zip gives <tmp>/Proj.glp. It is
                        // set before Package is called with the File packaging method.
                        _crashProj.FileProvider.File = Path.Combine(tmp.Path, Path.GetFileNameWithoutExtension(pkgDpath) + ".glp");
                        _crashProj.LogManager.Package(_crashProj.PackageMethods[LogPackagingMethod.File]);
                        // Builds the backup for the current project data, using the temp folder as
                        // the source and the chosen ZIP path as the destination.
                        bool result = _crashProj.BackFac.Create(_state.CurrentProject.Data, _logger).CreateBackup(tmp.Path, pkgDpath, out string message, null);
                    }
                }
            }
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
        }
        #endregion Private Methods
    }
}
