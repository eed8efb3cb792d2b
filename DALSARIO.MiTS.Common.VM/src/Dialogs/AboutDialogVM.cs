using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Properties;
using DALSARIO.Utilities.Reflection;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class AboutDialogVM : IDialogVM
    {
        public int Height => 1;
        public ResizeMode ResizeMode => ResizeMode.NoResize;
        public SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public string Title => "About";
        public int Width => 1;
        public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        /// <summary>
        /// Each read builds a new command; running it raises RequestCloseDialog with a true result,
        /// and nothing happens if no handler is attached.
        /// </summary>
        public ICommand OK => new SimpleCommand(() =>
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true)));

        public string Version { get; }
        public string ProjectVersion { get; }
        /// <summary>
        /// The upper year comes from the local clock each time the property is read.
        /// </summary>
        public string CopyrightNotice => $"© 2009-{DateTime.Now.Year} DALSARIO Example Ltd.";
        public string BuildTime => $"Build Time: " + BuildTimeInternal;
        internal static string BuildTimeInternal => Resources.BuildDate;
        public string RuntimeInfo => "Framework Version: " + RuntimeInformation.FrameworkDescription;

        public AboutDialogVM(ProjectState prjState)
        {
            // With no open project the null-conditional chain yields null, so the text is just
            // "Project Version: ".
            ProjectVersion = "Project Version: " + prjState.CurrentProject?.Data.ProjectVersion;
            Version = "Version " + Assembly.GetEntryAssembly().GetName().Version.ToString() + " (" + AssemblyUtil.GetCPUTarget() + ")";
        }
    }
}
