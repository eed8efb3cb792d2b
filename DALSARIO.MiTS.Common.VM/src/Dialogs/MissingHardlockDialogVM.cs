/*
 * Backs the dialog shown when the hardlock or authorization is missing, which offers three ways
 * out. Retry closes the dialog with true. Exit shuts the application down. SaveAndExit runs the
 * injected Save command and then shuts down. CanSave tells the view whether saving applies, which
 * needs both an executable Save command and unsaved changes in the current project.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.Data;
using System;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class MissingHardlockDialogVM : IDialogVM
    {
        #region Variables
        private readonly Save _save;
        private readonly IProjectMonitorData _monitor;
        #endregion

        public MissingHardlockDialogVM(Save save, ProjectState state)
        {
            _save = save;
            // Captured once at construction, and null when no project is open at that moment.
            _monitor = state.CurrentProject?.ChangeMonitor;
        }

        #region IDialogVM Members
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
            get { return "Hardlock Or Authorization missing"; }
        }

        public int Width
        {
            get { return 1; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.SingleBorderWindow; }
        }

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        #endregion

        #region Binded Properties

        public string Message { get; set; }

        public ICommand Exit
        {
            get { return new SimpleCommand(DoExit); }
        }

        public bool CanSave
        {
            // Both conditions must hold. A project with no unsaved changes gives false even when
            // Save could run.
            get { return _save.CanExecute(null) && _monitor.IsDirty; }
        }

        public ICommand SaveAndExit
        {
            get { return new SimpleCommand(DoSave); }
        }

        public ICommand Retry
        {
            get { return new SimpleCommand(() => { this.RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true)); }); }
        }
        #endregion

        #region Command Actions

        public void DoSave()
        {
            // Runs Save and then shuts down in every case. This method does not consult CanSave.
            _save.Execute(null);
            DoExit();
        }

        public void DoExit()
        {
            // Shutdown is marshalled onto the application dispatcher, so Exit also works when
            // called off the UI thread. With no current application, nothing happens.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                Application.Current?.Shutdown();
            });
        }
        #endregion
    }
}
