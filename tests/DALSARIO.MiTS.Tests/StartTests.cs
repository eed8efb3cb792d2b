using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Autofac;
using Autofac.Core;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Data;
using DALSARIO.MiTS.Data.UserSettings;
using DALSARIO.Protection;
using DALSARIO.Protection.Hardlock;
using Xunit;
using VerificationSettings = DALSARIO.MiTS.Data.UserSettings.VerificationSettings;
using Module = DALSARIO.MiTS.Data.Module;

namespace DALSARIO.MiTS.Tests
{
    public class StartTests : InTempFolder
    {
        [Fact]
        public void StartBuildsTheProgramAndEndsAtTheHardlockCheckWithoutADongle()
        {
            // The test owns both the result and the container.
            var (result, container) = new TestStart(new ProjectState(), new Host()).Process();
            using (container)
            {
                // The protection in the result is the container's single instance.
                Assert.Same(container.Resolve<Protection.Protection>(), result.Protection);
                Assert.NotNull(result.MainWindowVM.StatusBarVM);
                // The program's own window and analysis behind the Analyse button.
                Assert.IsType<MiTSMainWindowVM>(result.MainWindowVM);
                Assert.IsType<MiTSAnalysisVM>(container.Resolve<Common.VM.Menu.Commands.IAnalysisVM>());
                // Contains rather than Single, because more than one UserSettings registration may
                // exist.
                Assert.Contains(container.ComponentRegistry.RegistrationsFor(new TypedService(typeof(UserSettings))),
                    r => r.Activator.LimitType == typeof(MiTSUserSettings));

                // MiTS files open, those of the former type too; there is nothing to save yet.
                Assert.IsType<MiTSOpen>(result.OpenCommand);
                Assert.True(result.OpenCommand.CanExecute("site.mits2") && result.OpenCommand.CanExecute("old.MiTS"));
                Assert.False(result.OpenCommand.CanExecute("drawing.dwg"));
                Assert.False(result.SaveCommand.CanExecute(null));

                // The main window's status bar handed the protection the program's criterium: it
                // checks while AppBase waits, and finds no dongle.
                var watch = Stopwatch.StartNew();
                // Polls every 20 ms, for at most 20 seconds, until the state leaves Waiting.
                while (result.Protection.VerificationState == State.Waiting && watch.Elapsed < TimeSpan.FromSeconds(20))
                    Thread.Sleep(20);
                Assert.Equal(State.Fail, result.Protection.VerificationState);
                Assert.NotEqual(ConnectedDongleStatus.OK, result.Protection.CurrentHardlock.Status.StatusEnum);
                result.Protection.Dispose();
            }
        }

        [Fact]
        public void ModulesHiddenInTheVerificationStayHiddenAfterClosing()
        {
            var (result, container) = new TestStart(new ProjectState(), new Host()).Process();
            using (container)
            {
                // Disposed before the settings work, so the check does not run alongside it.
                result.Protection.Dispose();
                var settings = container.Resolve<UserSettingsManager>();
                var modules = ((VerificationSettings)settings.VerificationSettings).Modules;
                // One shown container per module, none for PondCAD.
                Assert.Equal(6, modules.Count);
                Assert.DoesNotContain(modules, m => m.Module == Module.PondCAD || !m.Show);
                // One module is hidden, and closing must keep it hidden.
                modules.Single(m => m.Module == Module.Road).Show = false;

                // Close is what writes the verification settings; the reload must then come back
                // with Road hidden.
                container.Resolve<Close>().Execute(null);
                settings.LoadVerificationSettings();

                var read = ((VerificationSettings)settings.VerificationSettings).Modules;
                // Not the same list, so the modules were read anew rather than kept in memory.
                Assert.NotSame(modules, read);
                Assert.Equal(Module.Road, read.Single(m => !m.Show).Module);
                Assert.Equal(6, read.Count);
            }
        }
    }
}
