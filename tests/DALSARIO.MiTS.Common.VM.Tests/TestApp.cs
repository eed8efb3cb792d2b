using System;
using System.Collections.Generic;
using System.Reflection;
using Autofac;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Tests
{
    /// <summary>
    /// The program's container as CommonInitialization and a module's initialization register it.
    /// The view-model assembly's types are registered one by one, as Initializer's scan would,
    /// because its WPF-bound types cannot be loaded under Mono.
    /// </summary>
    public static class TestApp
    {
        /// <summary>
        /// This is set in the static constructor so that it holds before any container builds
        /// bindings.
        /// </summary>
        static TestApp() => DALSARIO.Library.Mvvm.Bindings.Binding.WeakEventsAllowed = false;

        public static ProjectState NewState() => new ProjectState();

        /// <summary>
        /// Each call builds a fresh container. Without a state argument a new ProjectState is used,
        /// which the caller cannot see.
        /// </summary>
        public static IContainer Build(Host host, ProjectState state = null)
        {
            var builder = new ContainerBuilder();
            // Each type resolves as itself and as every interface it implements, as the scan would
            // register it.
            builder.RegisterTypes(typeof(Save), typeof(SaveAs), typeof(SaveAs.SaveParams), typeof(Close), typeof(TestOpen), typeof(Open.OpenParams),
                    typeof(MessageBoxService), typeof(Progress), typeof(SkinSelectionVM))
                .AsSelf().AsImplementedInterfaces();
            // Host serves as the file dialog provider, the dialog service and all three UI
            // services.
            new Common(state ?? new ProjectState(), host, host, new NOPLogger(), new UIServices(host, host, host)).RegisterInstances(builder);
            // This comes after TestOpen's own registration, and Autofac resolves the last one, so
            // Open resolves to TestOpen.
            builder.RegisterType<TestOpen>().As<Open>();
            // These are the criterium and file extensions a module supplies. "tst" is the current
            // extension and "tst1" is accepted as legacy.
            builder.RegisterInstance(new AppEnumCriterium(AppEnum.MiTSDranet, 1)).As<IOpenCriterium>();
            builder.RegisterInstance(new FileExtensionsWithLegacy("tst", "tst1")).As<IFileExtensions>();
            // UserSettingsManager builds its settings through this registration.
            builder.RegisterType<ModuleSettings>().As<Data.UserSettings.UserSettings>();
            // The save-as dialog and the message box are WPF window models: a test that shows one fails.
            builder.RegisterInstance<Func<IProject, SaveAsDialogVM>>(p => throw new InvalidOperationException("save-as dialog"));
            builder.RegisterInstance<Func<MessageBoxVM>>(() => throw new InvalidOperationException("message box"));
            return builder.Build();
        }
    }

    /// <summary>
    /// CommonInitialization, looking for type-mapping providers in this assembly instead of the data
    /// assembly, whose WPF colour types cannot be loaded under Mono.
    /// </summary>
    public class Common : CommonInitialization
    {
        public Common(ProjectState state, IFileDialogProvider file, IDialogService dialog, ILogger logger, UIServices services)
            : base(state, file, dialog, logger, services) { }

        public override Assembly DataAssembly => typeof(Common).Assembly;
    }

    /// <summary>The windowing side of the program: dialogs answer as set, work runs at once.</summary>
    public class Host : IFileDialogProvider, IDialogService, IDispatcher, ISynchronizationContexter, IUIElement
    {
        public string FileToPick { get; set; }
        public List<IDialogVM> Shown { get; } = new List<IDialogVM>();

        /// <summary>
        /// Every file dialog returns FileToPick, and null stands for a cancelled dialog.
        /// </summary>
        public string ShowOpenFileDialog(FileDialogOptions options) => FileToPick;
        public string ShowSaveFileDialog(FileDialogOptions options) => FileToPick;
        public string ShowDirectoryDialog(string folder) => FileToPick;
        public void Init(object root) { }
        /// <summary>
        /// Records each dialog it is shown and answers false, as if it were cancelled.
        /// </summary>
        public bool? ShowDialog(IDialogVM vm) { Shown.Add(vm); return false; }
        public void ShowProgress(Progress vm) { }
        /// <summary>
        /// Invoke, BeginInvoke and PostAction all run the work on the calling thread before
        /// returning, so UI work is finished when the call comes back.
        /// </summary>
        public void Invoke(Action action) => action();
        public void BeginInvoke(Action action) => action();
        public void PostAction(Action action) => action();
        public void GetFocusElement() { }
        public void SetFocusElement() { }
    }

    /// <summary>A module's Open: reads its project file with the program's serializer.</summary>
    public class TestOpen : Open
    {
        private readonly ISerializer _serializer;
        public TestOpen(OpenParams param, IRecentProjectsContainer recent, ISerializer serializer) : base(param, recent) => _serializer = serializer;
        /// <summary>
        /// Reads the file into a new Site inside a new Instance, so an opened project is never the
        /// one that was saved.
        /// </summary>
        protected override IProjectInstance LoadAction(string file, bool saveOnImport) => new Instance(_serializer.Read<Site>(file));
    }

    public class ModuleSettings : Data.UserSettings.UserSettings
    {
        public override IMasterParameter DefaultParameters { get; } = new SiteParameters();
    }

    public class SiteParameters : DALSARIO.Library.Mvvm.ObservableObject, IMasterParameter
    {
        public bool IsUpdating { get; set; }
        public TracingSettings TracingSetting { get; } = new TracingSettings();
        public ExportFormats ExportFormats { get; } = new ExportFormats();
        public ProjectInfo ProjectInfo { get; } = new ProjectInfo();
        public BackupSettings Backup { get; } = new BackupSettings();
        public CompatibilityOptions Compatibility { get; } = new CompatibilityOptions();
        public TitleBlockInfo TitleBlock { get; } = new TitleBlockInfo();
        public uint Version => 1;
        public void Serialize(IMESSerializer writer) { }
        public void Deserialize(IMESDeserializer reader, uint version) { }
    }

    /// <summary>A module's project: a site with a name.</summary>
    public class Site : IProject
    {
        public string Name { get; set; }
        public string File { get; set; }
        public string ProjectVersion => "1";
        public IMasterParameter Parameters { get; } = new SiteParameters();
        public TracingData TracingData => null;
        public void AfterOpenCorrection() { }
        public void BackupAction(string backupDir) { }
        public void EnsureExternalFilesPresent(string prevDir) { }
        public void SaveTracingFileInformation() { }
        public uint Version => 1;
        /// <summary>
        /// Only Name is written, and Deserialize must read the same fields in the same order.
        /// </summary>
        public void Serialize(IMESSerializer writer) => writer.Write(Name);
        public void Deserialize(IMESDeserializer reader, uint version) => Name = reader.ReadString();
    }

    /// <summary>
    /// Each instance gets its own task manager and change monitor.
    /// </summary>
    public class Instance : IProjectInstance
    {
        public Instance(IProject data) => Data = data;
        public IProject Data { get; }
        public BackgroundTasksManager TaskManager { get; } = new BackgroundTasksManager();
        public IProjectMonitorData ChangeMonitor { get; } = new ProjectMonitorData();
        public Verifiers Verifiers => null;
    }
}
