/*
 * Imports a file into the open project under a progress monitor. The path comes from a string
 * command parameter or, failing that, from an open-file dialog whose filter lists the known
 * extensions plus zip. MonitoredImported runs the subclass's ImportPrj on a dedicated
 * high-priority thread carrying the synchronization context captured when it was built. The
 * monitor task's failure handler logs and shows any error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM.Dialogs;
using static DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands.Open;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands
{
    public abstract class ImportProjectCommand<T> : ProjectCommand<T>
        where T : class, IProjectInstance
    {
        /// <summary>
        /// Carries the services used here: progress monitor, logger, message box, dialog service,
        /// known extensions and project state.
        /// </summary>
        protected readonly OpenParams _params;

        #region zip support

        private bool IsZipFile(string file)
        {
            return ZipExtensions.Select(e=>e.Extension).Contains(System.IO.Path.GetExtension(file).ToLower().Trim('.'));
        }

        IEnumerable<FileExtension> ZipExtensions { get;  }= new[]
        {
            new FileExtension("zip") {Description = "ZIP archive"}
        };

        #endregion
        
        public ImportProjectCommand(ProjectState state, OpenParams param) : base(state)
        {
            _params = param;
        }
        

        /// <summary>
        /// Enabled only while a project is open.
        /// </summary>
        protected override bool CanExecuteCommand => State.IsProjectOpen;

        public override void Execute(object parameter)
        {
            this.ExecuteCommand(parameter);
        }

        public void ExecuteCommand(object param)
        {
            // A non-string or null parameter falls back to the dialog. A null from the dialog
            // means cancelled, and nothing happens.
            string file = (param as string) ?? SelectFile();
            if (file != null)
            {
                var task = _params.Progress.Monitor(new MonitoredImported(_params.State,file, ImportNew));

                // Failures are logged under "File.Open" and reported with the file path in
                // brackets.
                task.OnFailed(e => { 
                                   _params.Logger.Error("File.Open", e);
                    _params.MsgBoxSvc.Show("Error opening file [" + file + "]", ""); });
            }
        }

        private string SelectFile()
        {
            var exts = _params.Extensions.AllKnownExtensions.Concat(ZipExtensions);
            // With one known extension abc described as "ABC file", the full filter is "All
            // supported files|*.abc;*.zip|ABC file|*.abc|ZIP archive|*.zip", so the first choice
            // covers every type.
            string filter = "All supported files|" + string.Join(";", exts.Select(e => "*." + e.Extension));
            string fullFilter = filter + "|";
            fullFilter +=
                string.Join("|", exts.Select(e => $"{e.Description}|*.{e.Extension}"));

            var options = new FileDialogOptions{
                Filter = fullFilter,
                DefaultExt = filter
            };
            return _params.DialogService.ShowOpenFileDialog(options);
        }

        private void ImportNew(string file)
        {
            ImportPrj(file);

        }

        private class MonitoredImported : IProgressMonitored
        {
            private readonly ProjectState _state;
            private readonly string _file;
            private readonly Action<string> Import;
            private readonly SynchronizationContext _uiContext;

            public MonitoredImported(ProjectState state,string file, Action<string> import)
            {
                _state = state;
                _file = file;
                Import = import;
                // Captured on the thread running ExecuteCommand, which builds this object, not on
                // the monitor's worker.
                _uiContext= SynchronizationContext.Current;
            }

            public void Execute(CalculationContext context)
            {
                Exception ex=null;
                AutoResetEvent evt = new AutoResetEvent(false);
                // A separate thread lets Import run with the captured context installed and a
                // raised priority, while Execute blocks until it ends.
                Thread thread = new Thread(() =>
                {
                    try
                    {

                        context.Description = "Loading project...";
                        // Installed on the loader thread, so code in Import that reads
                        // SynchronizationContext.Current gets the captured context.
                        SynchronizationContext.SetSynchronizationContext(this._uiContext);
                        Import(_file);
                    }
                    catch (Exception e)
                    {
                        ex = e;
                    }
                    finally {
                        // Signalled in finally, so WaitOne returns even when Import throws.
                        evt.Set();
                                    
                    }
                });

                thread.Priority = ThreadPriority.Highest;
                thread.Name = "Project Loader";
                thread.Start();
                evt.WaitOne();
                // The loader thread's exception is rethrown on Execute's thread wrapped in
                // AggregateException, so it reaches the monitor's failure path.
                if (ex != null)
                    throw new AggregateException(ex);

            }
        }
        /// <summary>
        /// Runs on the loader thread; an exception it throws ends up in the failure handler set in
        /// ExecuteCommand.
        /// </summary>
        protected  abstract void ImportPrj(string file);
    }
}
