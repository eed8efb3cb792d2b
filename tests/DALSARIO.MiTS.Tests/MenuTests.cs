using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Core;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu;
using DALSARIO.MiTS.Common.VM.Menu.Groups;
using DALSARIO.MiTS.Common.VM.Menu.Tabs;
using DALSARIO.MiTS.Common.VM.Parameters;
using Xunit;
using RecentProjectsPage = DALSARIO.MiTS.Common.VM.UserSettings.RecentProjectsVM;

namespace DALSARIO.MiTS.Tests
{
    public class MenuTests : InTempFolder
    {
        /// <summary>
        /// The protection is disposed straight away, because these tests look only at
        /// registrations.
        /// </summary>
        private static IContainer Start()
        {
            var (result, container) = new TestStart(new ProjectState(), new Host()).Process();
            result.Protection.Dispose();
            return container;
        }

        /// <summary>
        /// Finds the concrete type behind a service without building it. Single fails if there is
        /// no registration or more than one.
        /// </summary>
        private static Type Registered<T>(IContainer container) =>
            container.ComponentRegistry.RegistrationsFor(new TypedService(typeof(T))).Single().Activator.LimitType;

        [Fact]
        public void TheProgramHasTheMiTSMenuOptionsAndBimExport()
        {
            using (var container = Start())
            {
                // The menu itself is built only on Windows (see TestStart).
                Assert.Equal(typeof(MiTSMenuVM), Registered<IMenuVM>(container));
                Assert.Equal(typeof(MiTSBatchMoveGroup), Registered<BatchMoveGroup>(container));
                Assert.IsType<MiTSMoveEntities>(container.Resolve<Common.VM.InputModes.IMoveEntitiesFactory>());
                Assert.IsType<MiTSParametersContentVMFactory>(container.Resolve<IParametersContentVMFactory>());
                Assert.IsType<MiTSUserSettingsContentVMFactory>(container.Resolve<IUserSettingsContentVMFactory>());
                Assert.IsType<MiTSIfcConverter>(container.Resolve<IfcConverter>());
                Assert.IsType<MiTSBIMExportables>(container.Resolve<IBIMExportablesProvider>());
            }
        }

        [Fact]
        public void ProgramSettingsEditTheSettingsThatTheProgramSaves()
        {
            using (var container = Start())
            {
                var settings = container.Resolve<UserSettingsManager>().Settings;
                var content = container.Resolve<IUserSettingsContentVMFactory>().Create(settings);
                // Both the order and the headers of the pages are checked.
                Assert.Equal(new[] { "Recent Projects", "3D View", "Layout", "Google Map Cache", "Backup Settings" }, content.TreeItems.Select(i => i.Header));

                var recent = (RecentProjectsPage)content.TreeItems.First().Content;
                Assert.Equal(settings.RecentFiles.MaxFiles, recent.MaxFiles);
                // The change is made only in the page, and settings stay as they were until
                // Commit.
                recent.MaxFiles++;
                // PrepareCommit must accept the change before Commit writes it back.
                Assert.True(content.PrepareCommit());
                content.Commit();
                Assert.Equal(recent.MaxFiles, settings.RecentFiles.MaxFiles);

                // The Options tab's button builds that content and shows it in its dialog.
                var button = container.Resolve<OptionsTab>().Groups.Single().Buttons.OfType<Button>().Single(b => b.Label == "Program Settings");
                // An exception with this message shows the button got as far as the parameters
                // dialog.
                Assert.Equal("parameters dialog", Assert.Throws<InvalidOperationException>(() => button.Command.Execute(null)).Message);
            }
        }

        [Fact]
        public void BimExportTakesTheChoicesTickedInItsDialog()
        {
            using (var container = Start())
            {
                var exportables = container.Resolve<IBIMExportablesProvider>();
                // Only Sewerage is unticked; the others keep their default tick.
                exportables.Exportables.Single(e => e.Name == MiTSBIMExportables.Sewerage).ShouldExport = false;

                // Options is keyed by exportable name, with the tick as the value.
                Assert.Equal(new Dictionary<string, bool?>
                {
                    [MiTSBIMExportables.Drainage] = true, [MiTSBIMExportables.Sewerage] = false,
                    [MiTSBIMExportables.Water] = true, [MiTSBIMExportables.Tracing] = true,
                }, exportables.Options);
            }
        }
    }
}
