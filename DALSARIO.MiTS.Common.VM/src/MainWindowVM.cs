/*
 * Drives the main window, switching between the start page and a docking layout of project
 * documents. The switch follows ProjectState.CurrentProject. On every change of the open project,
 * OnStateChanged clears action history, verifiers and input modes, rebuilds the content and
 * replaces the auto backup. Subclasses supply verifiers, backup settings and extra tabs through
 * virtual hooks. All dependencies arrive through MainWindowVMParams, and closing is allowed only
 * once no project remains open.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.Utilities;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.MiTS.Common.VM.Hotkeys;
using DALSARIO.MiTS.Common.VM.Menu.Commands;

namespace DALSARIO.MiTS.Common.VM
{
    public class MainWindowVM : ObservableObject, IDisposable
    {
        /// <summary>
        /// Auto backup of the open project. It is null while no project is open, is replaced on
        /// each CurrentProject change, and is released by Dispose.
        /// </summary>
        AutoBackup _backup;

        #region Initialization

        protected readonly MainWindowVMParams _params;

        /// <summary>
        /// Dependency bag for the constructor. The constructor and OnStateChanged dereference
        /// Logger, State, StartPageFactory, UserSettingsManager, ActionManager, Verification,
        /// InputModes and Documents directly, so these must be set before construction.
        /// </summary>
        public class MainWindowVMParams
        {
            public Utilities.Logs.ILogger Logger { get; set; }

            public MessageBoxService MessageBoxService { get; set; }

            public ProjectState State { get; set; }

            public DockingVMContainer DockingVMContainer { get; set; }

            public Func<InputVM> InputVMFactory { get; set; }

            public IAdvancedFeatures AdvancedFeatures { get; set; }

            public Data.Verification.Verification Verification { get; set; }

            public Func<StartPageVM> StartPageFactory { get; set; }

            public AutoBackupFactory BackupFactory { get; set; }

            public CrashProjectPackage CrashProjPackage { get; set; }

            public Close Close { get; set; }

            public Open Open { get; set; }

            public IActionManager ActionManager { get; set; }

            public StatusBarVM StatusBarVM { get; set; }

            public UserSettingsManager UserSettingsManager { get; set; }

            public DocumentsContainer Documents { get; set; }

            public IDialogService DialogService { get; set; }

            public IEnumerable<IHotkeyMapping> Hotkeys { get; set; }

            public IMenuVM Menu { get; set; }

            public EntityTabActivator TabActivator { get; set; }

            public IEnumerable<IInputModesContainer> InputModes { get; set; }

            public MainWindowVMParams()
            {
            }
        }

        /// <summary>
        /// Factories for the seven standard documents that SetContentVM requests each time a
        /// project's docking layout is built.
        /// </summary>
        public class DocumentsContainer
        {
            public readonly Func<InputVM, SpreadInputVM> SpreadInputFactory;
            public readonly Func<PropertyGridVM> PropertyGridFactory;
            public readonly Func<TracingData, TracingTabVM> TracingFactory;
            public readonly Func<DrawingVM> DrawingFactory;
            public readonly Func<IVerificationVM> VerificationFactory;
            public readonly Func<BackgroundTasksVM> BackgroundTasksFactory;


            public DocumentsContainer(Func<InputVM, SpreadInputVM> spreadInputFactory,
                Func<PropertyGridVM> propertyGridFactory, Func<TracingData, TracingTabVM> tracingFactory,
                Func<DrawingVM> drawingFactory, Func<IVerificationVM> verificationFactory,
                Func<BackgroundTasksVM> backgroundTasksFactory)
            {
                SpreadInputFactory = spreadInputFactory;
                PropertyGridFactory = propertyGridFactory;
                TracingFactory = tracingFactory;
                DrawingFactory = drawingFactory;
                VerificationFactory = verificationFactory;
                BackgroundTasksFactory = backgroundTasksFactory;
            }
        }

        public IMenuVM MenuVM { get; }

        /// <summary>
        /// Holds the StartPageVM while no project is open and the DockingVM built by SetContentVM
        /// otherwise.
        /// </summary>
        public Object ContentVM
        {
            get => Get<Object>();
            private set => Set(value);
        }

        public StatusBarVM StatusBarVM { get; }

        [Delegator(nameof(State), nameof(ProjectState.CurrentProject), nameof(IProjectInstance.ChangeMonitor), nameof(IProjectMonitorData.IsDirty))]
        public Boolean IsDirty => this.State.CurrentProject?.ChangeMonitor.IsDirty ?? false;

        /// <summary>
        /// Version of the entry assembly, not of this library.
        /// </summary>
        public Version Version => Assembly.GetEntryAssembly().GetName().Version;

        [Delegator(nameof(State), nameof(ProjectState.CurrentProject), nameof(IProjectInstance.Data), nameof(IFile.File))]
        public String CurrentProjectName => State?.CurrentProject?.Data.ProjectName();

        public IDialogService DialogService { get; }

        Data.UserSettings.UserSettings UserSettings => _params?.UserSettingsManager.Settings;

        [Delegator(nameof(UserSettings), nameof(UserSettings.SkinName))]
        public String Skin
        {
            get => this.UserSettings.SkinName;
            set => this.UserSettings.SkinName = value;
        }

        protected ProjectState State
        {
            get => Get<ProjectState>();
            private set => Set(value);
        }

        public CrashProjectPackage CrashPrjPackage => _params.CrashProjPackage;

        /// <summary>
        /// Disposes every document of the current docking layout before building the replacement. A
        /// start page in ContentVM is not disposed.
        /// </summary>
        private void ResetContentVM(Utilities.Logs.ILogger logger, MessageBoxService msgSrv)
        {
            if (this.ContentVM is DockingVM dockingVM)
            {
                foreach (var document in dockingVM.Documents)
                {
                    document.Dispose();
                }
            }

            SetContentVM(logger, msgSrv);
        }

        protected virtual void OnStateChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only a change of CurrentProject triggers the reset. The reset runs both when a
            // project opens and when it closes, so nothing from the previous project survives.
            if (e.PropertyName == nameof(this.State.CurrentProject))
            {
                _params.ActionManager.Reset();
                _params.Verification.Verifiers.Clear();

                foreach (var container in _params.InputModes)
                {
                    container.Reset();
                }
                
                ResetContentVM(_params.Logger, _params.MessageBoxService);

                // The old backup is disposed even when the new project is null, so closing a
                // project stops its backup.
                if (_backup != null)
                {
                    _backup.Dispose();
                    _backup = null;
                }

                if (State.IsProjectOpen)
                {
                    // IsAdding stays true for the whole batch of verifier additions and is cleared
                    // after the last one.
                    _params.Verification.IsAdding = true;
                    foreach (var verification in CreateVerifiers())
                        _params.Verification.Verifiers.Add(verification);
                    _params.Verification.IsAdding = false;

                    _backup = InitAutoBackup(_params.BackupFactory, State.CurrentProject);
                }
            }
        }

        private AutoBackup InitAutoBackup(AutoBackupFactory factory, IProjectInstance project)
        {
            // appVersion is null when there is no entry assembly, because of the null-conditional
            // operator.
            var appVersion = Assembly.GetEntryAssembly()?.GetName().Version.ToString();

            return factory.Create(project, this.GetBackupSettings(project), appVersion);
        }

        /// <summary>
        /// Hook for subclasses; the default supplies a BackupSettings built by its parameterless
        /// constructor.
        /// </summary>
        protected virtual BackupSettings GetBackupSettings(IProjectInstance project)
        {
			return new BackupSettings(); 
        }

	

		/// <summary>
		/// Hook for subclasses; the default yields no verifiers, so the verifier list stays empty
		/// after a reset.
		/// </summary>
		protected virtual IEnumerable<IVerification> CreateVerifiers()
        {
            yield break;
        }
        #endregion


        #region Exposed properties
        internal MainWindowVMParams Params => _params;

        public IEnumerable<IHotkeyMapping> Hotkeys => _params.Hotkeys;

        #endregion


        #region Exposed methods
        /// <summary>
        /// State is assigned before its handler is attached. InputVMFactory and AdvancedFeatures
        /// are pushed into State before any project opens, so that the CurrentProject setter can
        /// already build an InputVM.
        /// </summary>
        public MainWindowVM(MainWindowVMParams param)
        {
            _params = param;
            
            _params.Logger.BeginLogging();

            this.State = _params.State;
            this.State.PropertyChanged += OnStateChanged;

            this.State.InputVMFactory = _params.InputVMFactory;
            this.State.AdvancedFeatures = _params.AdvancedFeatures;

            // The window starts on the start page, since no project is open yet.
            this.ContentVM = _params.StartPageFactory.Invoke();
            this.Open = _params.Open;

            this.StatusBarVM = _params.StatusBarVM;
            RaisePropertyChanged(nameof(StatusBarVM));
            RaisePropertyChanged(nameof(UserSettings));

            this.DialogService = _params.DialogService;
            RaisePropertyChanged(nameof(this.DialogService));

            // A layout refresh rebuilds the content by the same path as a project change,
            // disposing the current documents first.
            this.UserSettings.Layout.RefreshRequested += (o, e) => ResetContentVM(param.Logger, param.MessageBoxService);

            MenuVM = _params.Menu;
            RaisePropertyChanged(nameof(MenuVM));
        }
        
        /// <summary>
        /// With a project open, this builds a new DockingVM and publishes it both as ContentVM and
        /// in DockingVMContainer. Otherwise it falls back to the start page and clears the
        /// container.
        /// </summary>
        private void SetContentVM(Utilities.Logs.ILogger logger, MessageBoxService msgSrv)
        {
            if (State.IsProjectOpen)
            {
                // The order of this list is the order in which the DockingVM receives the
                // documents. The project's own InputVM comes first.
                var documents = new List<IDockElement>();

                //Add InputVM as 1st document
                documents.Add(State.InputVM);

                //Add Spread Sheet Control as 2nd Document
                documents.Add(_params.Documents.SpreadInputFactory(State.InputVM));

                //Add Property Grid as 3rd Document
                documents.Add(_params.Documents.PropertyGridFactory());

                //Add TracingData
                documents.Add(_params.Documents.TracingFactory(State.CurrentProject.Data.TracingData));

                //Add DrawingVM as 5th Document
                documents.Add(_params.Documents.DrawingFactory());

                //Add VerificationVM as 6th Document
                documents.Add(_params.Documents.VerificationFactory());

                //Add BackgroundTasks as 7th Document
                documents.Add(_params.Documents.BackgroundTasksFactory());

                // Subclass tabs are appended after the seven standard documents, before the
                // DockingVM is created.
                AddCustomTabs(documents);

                var docking = new DockingVM(documents, logger);

                // The container is updated together with ContentVM, so other holders of
                // DockingVMContainer see the same layout.
                _params.DockingVMContainer.ViewModel = docking;
                ContentVM = docking;

                docking.PropertyChanged += OnDockingVMChanged;
            }
            else
            {
                // Without a start page factory, ContentVM is left as it was.
                if (this._params.StartPageFactory != null)
                    this.ContentVM = _params.StartPageFactory.Invoke();

                _params.DockingVMContainer.ViewModel = null;
            }
        }

	    /// <summary>
	    /// When the newly active document is a tab with non-null drawing content, the DrawingVM
	    /// document is activated first. The tab is then activated again, so it ends up as the
	    /// active document.
	    /// </summary>
	    private void OnDockingVMChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DockingVM.ActiveDocument))
            {
                var docking = ContentVM as DockingVM;
                // The handler detaches itself while it works, so the Activate calls, which can
                // change ActiveDocument again, do not re-enter it.
                docking.PropertyChanged -= OnDockingVMChanged;

                if (docking.ActiveDocument is ITabWithDrawingContent drawingContent && drawingContent.DrawingContent != null)
                {
                    // Single expects exactly one DrawingVM among the documents. SetContentVM adds
                    // one through DrawingFactory.
                    docking.Documents.OfType<DrawingVM>().Single().Activate();
                    ((IDockElement)drawingContent).Activate();
                }

                docking.PropertyChanged += OnDockingVMChanged;
            }
        }

        /// <summary>
        /// Hook for subclasses to append extra dock elements; the default adds none.
        /// </summary>
        protected virtual void AddCustomTabs(List<IDockElement> documents)
        {
            
        }

        /// <summary>
        /// Releases only the current auto backup.
        /// </summary>
        public void Dispose()
        {
            _backup?.Dispose();
        }


        #region Exit

        /// <summary>
        /// A new command is created on every read. It shuts the application down only when CanClose
        /// reports that no project is left open.
        /// </summary>
        public ICommand Close => new SimpleCommand(() =>
        {
            if (this.CanClose())
                Application.Current?.Shutdown();
        });

        /// <summary>
        /// Evaluating this command's condition calls CanClose, which itself runs the project close
        /// logic.
        /// </summary>
        public ICommand ClosingCommand => new ConditionalCommand(this.CanClose, this.DoClosing);

        public ICommand ClosedCommand => new SimpleCommand(this.DoClosed);

        public ICommand CancelClosingCommand => new SimpleCommand(this.DoCancelClosing);

        /// <summary>
        /// Runs the closing logic, and returns whether the window can be closed.
        /// </summary>
        private Boolean CanClose()
        {
            // Returns false while a project is still open after this step, for example when the
            // Close command could not execute.
            if (_params.Close.CanExecute(null)) _params.Close.Execute(null);

            return !this.State.IsProjectOpen;
        }

        private void DoClosing()
        {
        }

        private void DoClosed()
        {
            // Raised only when ClosedCommand is executed.
            this.Closed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Closed;

        private void DoCancelClosing()
        {
        }

        #endregion

        #region Open project

        /// <summary>
        /// Observable and settable; the constructor fills it from the params.
        /// </summary>
        public ICommand Open
        {
            get => Get<ICommand>();
            set => Set(value);
        }

        #endregion
        #endregion
    }
}
