/*
 * Builds the application's Autofac container for the common layer by adding each registration in
 * one pass of RegisterInstances. Objects passed to the constructor, such as the project state,
 * dialog services, logger and UI services, are stored in fields and then registered as ready-made
 * instances. The container owns the remaining types and chooses between a shared singleton and a
 * new object on each resolve. The method also wires the feed-independent infrastructure: the
 * serializer with legacy type mappings, the licence protection built from two dongle connections,
 * and the log packaging that reads its target path from a shared LogFileProvider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autofac;
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.XML;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Backup;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.VM.Menu.Tabs;
using DALSARIO.MiTS.Common.VM.ThreeDView.DisplayFactory;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Protection;
using DALSARIO.Protection.Connection;
using DALSARIO.Protection.Sense5;
using DALSARIO.Utilities.Logs;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Verification;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// Initialization module for Common project
    /// </summary>
    public class CommonInitialization : InitializationBase
    {

        /// <summary>
        /// These five objects come from the caller and are later put into the container with
        /// RegisterInstance, so every component that resolves them shares the caller's objects
        /// rather than new ones.
        /// </summary>
        private readonly IFileDialogProvider _fileDialogProvider;
        private readonly IDialogService _dialogService;
        private readonly ILogger _logger;
        private readonly ProjectState _prjState;
        private readonly UIServices _services;

        public CommonInitialization(ProjectState prjState, IFileDialogProvider file, IDialogService dialog, ILogger logger, UIServices uiServices)
        {
            _prjState = prjState;
            _fileDialogProvider = file;
            _dialogService = dialog;
            _logger = logger;
            _services = uiServices;
        }
        /// <summary>
        /// Registered assemblies
        /// </summary>
        public override IEnumerable<Assembly> RegisteredAssemblies
        {
            get
            {
                // The iterator yields only the assembly that declares the runtime type, so a
                // subclass in another assembly reports its own assembly instead of this one.
                yield return this.GetType().Assembly;
            }
        }

        /// <summary>
        /// Assembly for Data project
        /// </summary>
        public override Assembly DataAssembly => typeof(IProject).Assembly;

        /// <summary>
        /// Registers all instances
        /// </summary>
        /// <param name="builder"> Builder </param>
        public override void RegisterInstances(ContainerBuilder builder)
        {
            // The base registrations run first. In Autofac, the last registration for a service
            // becomes its default, so registrations below take precedence over matching ones from
            // the base.
            base.RegisterInstances(builder);

            #region Data

            // Program based classes
            builder.RegisterType<ProgramStatus>().SingleInstance();
            // Without a lifetime call, Autofac creates a new RecentFiles on every resolve, unlike
            // the SingleInstance types around it.
            builder.RegisterType<RecentFiles>();
            // The type can be resolved by its concrete type or by any of its interfaces, and each
            // resolve still creates a new object.
            builder.RegisterType<RecentProjects>().AsImplementedInterfaces().AsSelf();
            builder.RegisterType<BackupFactory>().SingleInstance();
            // Only the interface is exposed, so asking for ProjectMonitorData by its concrete type
            // does not find this registration.
            builder.RegisterType<ProjectMonitorData>().As<IProjectMonitorData>().SingleInstance();
            builder.RegisterType<BIMFileExtensions>();
            builder.RegisterType<BackgroundTasksManager>().SingleInstance();
            builder.RegisterType<NumericMarkGenerator>();

            #endregion //Data

            #region VM classes

            // After construction, Autofac fills in public settable properties such as Logger and
            // MessageBoxService when it can resolve them, and leaves the rest unset.
            builder.RegisterType<LoggerHelpers>().PropertiesAutowired();
            builder.RegisterType<MainWindowVM.MainWindowVMParams>().PropertiesAutowired();
            builder.RegisterType<RecentProjectsVM>().SingleInstance(); 
            builder.RegisterInstance(new EntityHighlighting());
            builder.RegisterInstance(_prjState);
            builder.RegisterType<ActionTab>().SingleInstance();
            builder.RegisterInstance(_fileDialogProvider);
            builder.RegisterInstance(_dialogService);
            builder.RegisterInstance(_logger);
            builder.RegisterInstance(_services.Dispatcher);
            builder.RegisterInstance(_services.Synchronizer);
            builder.RegisterInstance(_services.UIElement);
            builder.RegisterInstance(new DockingVMContainer());
            // The single ActionManager object is returned whether it is requested by its own type
            // or by any interface it implements.
            builder.RegisterInstance(new ActionManager()).AsImplementedInterfaces().AsSelf();

            builder.RegisterInstance(new ObjectSelection());
            builder.RegisterInstance(new Data.Verification.Verification());

            #endregion //VM classes

            #region Serializers

            // The factory runs on every resolve. It gathers every registered
            // ITypeMappingsProvider, joins all their Definitions into one LegacyMapping, and
            // passes it to a new XML serializer.
            builder.Register(c =>
                {
                    var legacyTypeMappings = c.Resolve<IEnumerable<ITypeMappingsProvider>>();
                    var x = new LegacyMapping(legacyTypeMappings.SelectMany(m => m.Definitions));
                    return new Serializer<XContainer, XContainer>(new XMLSerializationConfig(), null, x);
                })
                .AsImplementedInterfaces().AsSelf();
            
            #region Importers

            builder.RegisterType<VdDrawing2DPolygonSourceImporter>().As<IDrawingSource2DPolygonImporter>();

            #endregion //Importers
            #endregion //Serializers

            #region Parameters

            // This registers an open generic, so each closed ParametersContentVM<T> is built on
            // demand for whatever T a consumer requests.
            builder.RegisterGeneric(typeof(ParametersContentVM<>));

            #endregion // Parameters

            #region User Settings
            builder.RegisterType<UserSettingsManager>().SingleInstance();
            // Each resolve reads Settings from the one UserSettingsManager, so consumers receive
            // whatever object that property returns at that moment.
            builder.Register(c => c.Resolve<UserSettingsManager>().Settings);
            // Consumers that take a Func<VerificationSettings> receive this delegate, which builds
            // a fresh default VerificationSettings on each call.
            builder.RegisterInstance((Func<VerificationSettings>)(() => new VerificationSettings()));
            #endregion //User Settings

            #region Actions

            builder.RegisterType<ActionMonitor>()
                .AsImplementedInterfaces();

            #endregion //Actions

            #region Commands

            // Requests for Open are served by DefaultOpen.
            builder.RegisterType<DefaultOpen>().As<Open>();


            #endregion // Commands
            #region Renderers

            builder.RegisterType<OffsetTextBoxVM>().SingleInstance();
            builder.RegisterType<XYOffsetTextBoxVM>().SingleInstance();
            // Autofac is pinned to the constructor with these four parameter types instead of
            // choosing the one with the most resolvable parameters.
            builder.RegisterType<EntityRendererVMParams>().UsingConstructor(typeof(ILogger), typeof(MessageBoxService), typeof(IDialogService), typeof(BackgroundTasksManager));
            // When InputVM's constructor needs a factory that returns ITabPropertiesVM, Autofac's
            // generated factory for VDDrawingVM is passed in its place. Func is covariant in its
            // result, so the tab properties that InputVM creates are VDDrawingVM objects.
            builder.RegisterType<InputVM>()
                .WithParameter((i, c) => i.ParameterType == typeof(Func<ICADTab, Tabs.LayersVM, LayoutSettings, string, ITabPropertiesVM>),
                               (i, c) => c.Resolve<Func<ICADTab, Tabs.LayersVM, LayoutSettings, string, VDDrawingVM>>());                               

            #region EntityDisplayFactory

            builder.RegisterGeneric(typeof(EntityDisplay<>.Params));
            builder.RegisterGeneric(typeof(EntitiesDisplay<>.Params));
            builder.RegisterGeneric(typeof(EntityDisplayFactory<,>));

            #endregion //EntityDisplayFactory

            #region VisualFactory

            // Each closed factory type can be resolved by itself or by its interfaces.
            builder.RegisterGeneric(typeof(EditPolygonActionFactory<>))
               .AsSelf()
               .AsImplementedInterfaces();

            builder.RegisterGeneric(typeof(MoveCornerVM<,>));
            builder.RegisterGeneric(typeof(AddRemoveCornerVM<,>));

            builder.RegisterGeneric(typeof(MoveCornerButton<,,>));
            builder.RegisterGeneric(typeof(AddRemoveVertexButton<,,>));

            builder.RegisterGeneric(typeof(PolygonShapeInputButtonsFactory<,,>));
            #endregion// VisualFactory

            #endregion //Renderers
            #region Protection

            // Two licence connections are wrapped in one composite so a single detection engine
            // checks both.
            var mitsProtectionPackages = new IntellilockConnection(new IntellilockTrialLicenseInfo());
            var sense5Protection = new Sense5Connection(new Sense5LicenseInfo());
            var compositeDongleConnection = new CompositeDongleConnection(new IDongleConnectionEnhanced[] { mitsProtectionPackages, sense5Protection });
            var protectionEngine = DongleDetection.CreateLiveInstance(compositeDongleConnection);
            // The Protection object is created once here and shared under its own type and all its
            // interfaces.
            builder.RegisterInstance(new Protection.Protection(protectionEngine, 5)).AsImplementedInterfaces().AsSelf();

            #endregion //Protection

            #region Logs
            builder.RegisterType<TimingLogger>().AsImplementedInterfaces().AsSelf();

            var product = Assembly.GetEntryAssembly();
            // When there is no entry assembly, versionInfo stays null and the product name below
            // falls back to an empty string.
            FileVersionInfo versionInfo = product != null ? FileVersionInfo.GetVersionInfo(product.Location) : null;

            builder.RegisterType<LoupeLogManager>().AsImplementedInterfaces();
            
            // This one LogFileProvider is registered as an instance, so CrashProjectPackage and
            // the packaging lambda below share it.
            var fileProvider = new LogFileProvider();
            
            builder.RegisterInstance(fileProvider);
            // The path lambda reads fileProvider.File each time it is called, so a path set on the
            // shared provider after registration is still used. The File key lets
            // CrashProjectPackage's IIndex pick this method.
            builder.RegisterType<LoupeFilePackagingMethod>()
                .WithParameter(new NamedParameter("productName", versionInfo?.ProductName ?? string.Empty))
                .WithParameter(new NamedParameter("fileSavePathProvider", new Func<string>(() => fileProvider.File)))
                .AsImplementedInterfaces()
                .Keyed<IPackagingMethod>(LogPackagingMethod.File);
            #endregion //Logs
            #region ThreeD
            builder.RegisterGeneric(typeof(EntityDisplayCommon<>));
            #endregion //ThreeD
        }
    }
}
