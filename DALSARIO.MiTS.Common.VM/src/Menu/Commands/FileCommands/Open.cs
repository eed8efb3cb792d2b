/*
 * The base open command. It confirms closing the current project, takes the file from the argument
 * or an Open dialog, and loads it on a dedicated thread under progress monitoring. Subclasses
 * supply LoadAction, and Load wraps it so version errors and missing files end in dialogs and a
 * null result. A ZIP archive is extracted into a temporary folder and its first known project file
 * is loaded through LoadNew, which keeps the project only if saving it succeeds. The folder is
 * disposed when the task finishes. MonitoredOpen runs the loader, fills in a missing file path and
 * assigns CurrentProject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Utilities;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public abstract class Open : CommandBase<object>
    {
        private readonly OpenParams _params;
        private readonly IRecentProjectsContainer _data;

        protected abstract IProjectInstance LoadAction(string file, bool saveOnImport);

        private bool IsZipFile(string file)
        {
            // The extension is lower-cased and stripped of its dot, so "Backup.ZIP" yields "zip"
            // and matches.
            return ZipExtensions.Select(e => e.Extension).Contains(Path.GetExtension(file).ToLower().Trim('.'));
        }

        public override object ToolTip => "CTRL+O";

        public Open(OpenParams param, IRecentProjectsContainer data)
        {
            _params = param;
            _data = data;
        }

        private IEnumerable<FileExtension> ZipExtensions { get; } = new[]
        {
            new FileExtension("zip") { Description = "ZIP archive" },
        };

        #region Overrides of CommandBase

        public override bool CanExecuteCommand(object param)
        {
            // Non-string parameters, null included, are allowed because the file is then picked in
            // a dialog. A string path is allowed only if it is a known project file or a ZIP.
            return !(param is string) || CanOpen((string)param);
        }

        private bool CanOpen(string file)
        {
            return _params.Extensions.IsKnownFile(file) || IsZipFile(file);
        }

        public override void ExecuteCommand(object param)
        {
            // Confirming the close comes before file selection, so cancelling that prompt ends the
            // command before any dialog opens.
            if (!_params.Close.ConfirmClose()) return;

            var file = param as string ?? SelectFile();
            if (file == null) return;

            _params.UserSettingsManager.LoadVerificationSettings();
            Task monitored;
            if (IsZipFile(file))
            {
                // The folder is not in a using block because it must outlive this method until the
                // monitored task ends. The early exit below disposes it explicitly.
                var folder = new TmpFolder();
                MSZipUtil.Unzip(file, folder.Path);
                // Only the top level of the extracted archive is searched, and the first file with
                // a known extension wins.
                var proj = Directory.GetFiles(folder.Path).FirstOrDefault(f => _params.Extensions.IsKnownFile(f));
                if (proj == null)
                {
                    _params.MsgBoxSvc.Show($"Unable to locate project in selected archive [{file}]");
                    folder.Dispose();
                    return;
                }
                monitored = _params.Progress.Monitor(new MonitoredOpen(_params.State, proj, LoadNew));
                // ContinueWith without options runs whether the task succeeded or failed, so the
                // folder is disposed in both cases.
                monitored.ContinueWith(t => folder.Dispose());
            }
            else
            {
                // Plain files load with saveOnImport true. Archive contents go through LoadNew
                // with false and must be saved successfully to be kept.
                monitored = _params.Progress.Monitor(new MonitoredOpen(_params.State, file, f => Load(f, true)));
            }
            // Failures are logged and reported with the path the user chose, which for an archive
            // is the ZIP and not the extracted file.
            monitored.OnFailed(e =>
            {
                _params.Logger.Error("File.Open", e);
                _params.MsgBoxSvc.Show($"Error opening file [{file}]");
            });
        }

        private string SelectFile()
        {
            // With a known extension "prj" described as "Project", the filter becomes "All
            // supported files|*.prj;*.zip|Project|*.prj|ZIP archive|*.zip". DefaultExt receives
            // only the first pair, "All supported files|*.prj;*.zip".
            var allExtensions = _params.Extensions.AllKnownExtensions.Concat(this.ZipExtensions).ToList();
            var dialogFilter = $"All supported files|{string.Join(";", allExtensions.Select(e => "*." + e.Extension))}";
            var defaultExt = dialogFilter+"|";
            defaultExt += string.Join("|", allExtensions.Select(e => e.Description + "|*." + e.Extension));

            var info = new FileDialogOptions
            {
                Filter = defaultExt,
                DefaultExt = dialogFilter
            };
            return _params.DialogService.ShowOpenFileDialog(info);
        }

        /// <summary>
        /// Returns the project only when SaveAs.DoSave reports success, so a project taken from an
        /// archive is not kept unless that save succeeds.
        /// </summary>
        private IProjectInstance LoadNew(string file)
        {
            var proj = Load(file, false);
            if (proj == null) return null;
            if (_params.SaveAs.DoSave(proj.Data, null)) return proj;
            return null;
        }

        /// <summary>
        /// A version mismatch shows a message, and a missing file or directory offers removal from
        /// the recent list. Both return null, so MonitoredOpen stops quietly. Other exceptions
        /// propagate to the loader thread.
        /// </summary>
        private IProjectInstance Load(string file, bool saveOnImport)
        {
            try
            {
                return LoadAction(file, saveOnImport);
            }
            catch (ProjectTooNewException exp)
            {
                string message = $"Current application version is {exp.AppVersion}, but your project was saved in {exp.ProjectVersion}.\n\n" +
                    " Please use an application that is at least as recent as the project to open it. Saved projects are not backward compatible";
                _params.MsgBoxSvc.Show(message, "Project Version not compatible");
                return null;
            }
            catch (Exception e) when (e is DirectoryNotFoundException || e is FileNotFoundException)
            {
                RemoveFromRecentList();
                return null;
            }
        }

        private void RemoveFromRecentList()
        {
            var confirm = ConfirmationDialogVM.CreateYesNoDialog();
            confirm.Title = "Remove from Recent List?";
            confirm.Content = $"The file cannot be found; do you want to remove it from the Recent Project list?";
            var dialogResult = _params.DialogVM.ShowDialog(confirm);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The removal is queued with BeginInvoke instead of running inline on the loader
                // thread that calls Load.
                _params.Dispatcher.BeginInvoke(() =>
                    _data.RemoveMissingProjectAction());
            }
        }

        #endregion Overrides of CommandBase

        /// <summary>
        /// Bundles the services Open needs so they travel as one constructor argument. SyncToC3D
        /// takes the same bundle.
        /// </summary>
        public class OpenParams
        {
            public ProjectState State { get; }

            public Close Close { get; }

            public MessageBoxService MsgBoxSvc { get; }

            public IProgress Progress { get; }

            public IFileExtensions Extensions { get; }

            public IFileDialogProvider DialogService { get; }

            public ILogger Logger { get; }

            public SaveAs SaveAs { get; }

            public IDispatcher Dispatcher { get; }

            public IDialogService DialogVM { get; }

            public UserSettingsManager UserSettingsManager { get; }

            public OpenParams(ProjectState state,
                              Close close,
                              MessageBoxService msgBoxSvc,
                              IDialogService dialogVM,
                              IProgress progressMonitor,
                              UserSettingsManager userSettingsManager,
                              IFileExtensions extensions,
                              IFileDialogProvider dialogSvc,
                              ILogger logger, SaveAs saveAs, IDispatcher dispatcher)
            {
                State = state;
                Close = close;
                MsgBoxSvc = msgBoxSvc;
                Progress = progressMonitor;
                Extensions = extensions;
                DialogService = dialogSvc;
                Logger = logger;
                SaveAs = saveAs;
                Dispatcher = dispatcher;
                DialogVM = dialogVM;
                UserSettingsManager = userSettingsManager;
            }
        }

        /// <summary>
        /// Runs a load on a new highest-priority thread while the calling thread blocks on an
        /// event, so Execute returns only after loading ends. The synchronization context is
        /// captured when the object is built in ExecuteCommand and is installed on the loader
        /// thread.
        /// </summary>
        private class MonitoredOpen : IProgressMonitored
        {
            private readonly ProjectState _state;
            private readonly string _file; 
            private readonly Func<string, IProjectInstance> _load;
            private readonly SynchronizationContext _uiContext;

            public MonitoredOpen(ProjectState state, string file, Func<string, IProjectInstance> load)
            {
                _state = state;
                _file = file;
                _load = load;
                _uiContext = SynchronizationContext.Current;
            }

            public void Execute(CalculationContext context)
            {
                Exception ex = null;
                AutoResetEvent evt = new AutoResetEvent(false);
                var thread = new Thread(() =>
                {
                    try
                    {
                        context.Description = "Loading project...";
                        // Installing the captured context lets code inside the loader post work
                        // back to the context that created this object.
                        SynchronizationContext.SetSynchronizationContext(_uiContext);
                        var proj = _load(_file);
                        // A null project from the loader means cancel, an error already shown or a
                        // failed save. It ends without changing the current project, and finally
                        // still releases the waiting thread.
                        if (proj == null) return;
                        context.Description = "Opening views...";
                        // A project with no File gets the path it was loaded from; one that
                        // already has a path keeps it.
                        if (proj.Data.File == null) proj.Data.File = _file;
                        proj.Data.AfterOpenCorrection();
                        _state.CurrentProject = proj;
                    }
                    catch (Exception e)
                    {
                        ex = e;
                    }
                    finally
                    {
                        // Setting the event in finally releases the waiting thread after an
                        // exception or an early return as well.
                        evt.Set();
                    }
                }) { Priority = ThreadPriority.Highest, Name = "Project Loader" };
                thread.Start();
                evt.WaitOne();
                // The exception caught on the loader thread is rethrown here, wrapped in an
                // AggregateException, so the failure reaches the progress monitor on the calling
                // thread.
                if (ex != null) throw new AggregateException(ex);
            }
        }
    }
}
