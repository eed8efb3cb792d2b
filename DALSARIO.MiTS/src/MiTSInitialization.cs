using System;
using System.Collections.Generic;
using System.Reflection;
using Autofac;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Menu.Groups;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Data;
using DALSARIO.MiTS.Data.UserSettings;
using DALSARIO.Networks.Data;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using CommonVerificationSettings = DALSARIO.MiTS.Common.Data.UserSettings.VerificationSettings;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// Initialization of the MiTS project (042) that joins the modules, with the pipe networks
    /// (043) and the user interface (040) scanned beside the common view models.
    /// </summary>
    public class MiTSInitialization : InitializationBase
    {
        /// <summary>
        /// The licence that a Sense5 dongle looks up for the program.
        /// </summary>
        private const uint ProductID = 1;

        public override IEnumerable<Assembly> RegisteredAssemblies
        {
            get
            {
                yield return typeof(AppBase).Assembly;
                yield return typeof(Project).Assembly;
                yield return typeof(DisplaySettings).Assembly;
            }
        }

        /// <summary>
        /// Its type mappings read older MiTS files.
        /// </summary>
        public override Assembly DataAssembly => typeof(Project).Assembly;

        public override void RegisterInstances(ContainerBuilder builder)
        {
            base.RegisterInstances(builder);

            // The modules' type mappings, for their older files inside a MiTS project.
            builder.RegisterInstance(new Road.Data.LegacyTypeMappings()).As<ITypeMappingsProvider>();
            builder.RegisterInstance(new EW3D.Data.LegacyTypeMappings()).As<ITypeMappingsProvider>();
            builder.RegisterInstance(new DraNet.Data.LegacyTypeMappings()).As<ITypeMappingsProvider>();
            builder.RegisterInstance(new LoopWin.Data.LegacyTypeMappings()).As<ITypeMappingsProvider>();
            builder.RegisterInstance(new SewNet.Data.LegacyTypeMappings()).As<ITypeMappingsProvider>();
            builder.RegisterInstance(new PondCAD.Data.LegacyTypeMappings()).As<ITypeMappingsProvider>();

            builder.RegisterType<MiTSUserSettings>().As<Common.Data.UserSettings.UserSettings>();
            // The verification settings keep a show flag per module.
            builder.RegisterInstance((Func<CommonVerificationSettings>)(() => new Data.UserSettings.VerificationSettings()));
            // Also found by the scan of 042; registered here so that the MiTS files stay the program's.
            builder.RegisterType<MiTSFileExtensions>().As<IFileExtensions>();
            builder.RegisterInstance(new AppEnumCriterium(AppEnum.MiTS, ProductID)).As<IOpenCriterium>();

            builder.RegisterType<MiTSProjectFactory>().As<IProjectFactory>().AsSelf();
            builder.RegisterType<MiTSOpen>().As<Open>();

            // The menu, the contents of the options dialogs and the BIM export.
            builder.RegisterType<MiTSMenuVM>().As<IMenuVM>();
            builder.RegisterType<MiTSInputTab>();
            builder.RegisterType<MiTSBatchMoveGroup>().As<BatchMoveGroup>();
            builder.RegisterType<MoveEntitiesVM<Project>>();
            builder.RegisterType<MiTSMoveEntities>().As<IMoveEntitiesFactory>();
            builder.RegisterType<MiTSParametersContentVMFactory>().As<IParametersContentVMFactory>();
            builder.RegisterType<MiTSUserSettingsContentVMFactory>().As<IUserSettingsContentVMFactory>();
            builder.RegisterType<MiTSIfcConverter>().As<IfcConverter>();
            builder.RegisterType<MiTSBIMExportables>().As<IBIMExportablesProvider>();

            // The main window with the open project's verifiers, and the analysis.
            builder.RegisterType<MiTSMainWindowVM>();
            builder.RegisterType<MiTSVerifiers>();
            builder.RegisterType<MiTSAnalysisVM>().As<IAnalysisVM>();
        }
    }
}
