/*
 * Backs the About dialog. The constructor stores the drawing path, project file path and project
 * version it is given. The other text properties are recomputed on every read from the running
 * assembly, the clock and the detected Civil 3D version. OK and Cancel only raise
 * CloseEventHandler, with true and false respectively, and leave closing the window to the
 * subscriber.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Input;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Reflection;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class AboutDialogVM : IDialogWindowVM
    {
        public event EventHandler<CloseEventArgs> CloseEventHandler;
        
        public AboutDialogVM(string autoCADFilePath, string filePath, string projectVersion)
        {
            AutoCADFilePath = autoCADFilePath;
            ProjectFilePath = filePath;
            ProjectVersion = projectVersion;
        }

        public string AutoCADFilePath { get; }
        public string ProjectFilePath { get; }
        public string ProjectVersion { get; }

        public string MCIntegratorVersion
        {
            get { return GetProductVersion(); }
        }

        public string VersionText
        {
            get
            {
                // FileVersionInfo.FileVersion is null when the assembly carries no version
                // resource, so the empty string keeps the bound text non-null.
                return MCIntegratorVersion ?? "";
            }
        }

        public string CopyrightNotice
        {
            // The end year comes from the local clock at each read, so the notice follows the
            // current year.
            get { return $"Example Software Ltd©2010-{DateTime.Now.Year}"; }
        }

        public string C3DVersion
        {
            get { return Civil3DVersions.ExactVersion.Description(); }
        }

        public string AppDir
        {
            get { return AssemblyUtil.GetCurrAssemblyDir(); }
        }

        private static string GetProductVersion()
        {
            var fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return fileVersion.FileVersion;
        }

        #region AboutCommands
        /// <summary>
        /// Each read of OK or Cancel builds a new command, and no command state is shared between
        /// reads.
        /// </summary>
        public ICommand OK => new SimpleCommand(OKCommand);

        private void OKCommand()
        {
            CloseEventHandler?.Invoke(this, new CloseEventArgs(true));
        }

        public ICommand Cancel => new SimpleCommand(() =>
        {
            CloseEventHandler?.Invoke(this, new CloseEventArgs(false));
        });
        #endregion
    }
}
