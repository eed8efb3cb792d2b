using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Autofac;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using Xunit;

namespace DALSARIO.MiTS.Common.VM.Tests
{
    public class FileCommandTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// folder, and Dispose deletes it with everything the test wrote.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "vm-tests-" + Guid.NewGuid().ToString("N"));

        public FileCommandTests() => Directory.CreateDirectory(_folder);

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Polls every 20 ms, for at most 20 seconds, until a project is set, so a project that
        /// appears after Execute returns is still seen. On timeout it returns null and the asserts
        /// that follow fail.
        /// </summary>
        private static IProjectInstance WaitForProject(ProjectState state)
        {
            var watch = Stopwatch.StartNew();
            while (state.CurrentProject == null && watch.Elapsed < TimeSpan.FromSeconds(20))
                Thread.Sleep(20);
            return state.CurrentProject;
        }

        [Fact]
        public void ProjectSavedBySaveOpensAgainWithOpen()
        {
            var state = TestApp.NewState();
            using (var container = TestApp.Build(new Host(), state))
            {
                var file = Path.Combine(_folder, "site.tst");
                var project = new Instance(new Site { Name = "North pond", File = file });
                // The project is flagged as changed before Save is asked whether it can run.
                project.ChangeMonitor.NotifyChange();
                state.CurrentProject = project;

                var save = container.Resolve<Save>();
                Assert.True(save.CanExecute(null));
                save.Execute(null);
                Assert.True(File.Exists(file));

                // With the current project cleared, a project that appears afterwards can only
                // come from Open.
                state.CurrentProject = null;
                var open = container.Resolve<Open>();
                open.Execute(file);

                var opened = WaitForProject(state);
                // Not the same object, so the project was read back from the file rather than
                // handed on from memory.
                Assert.NotSame(project, opened);
                Assert.Equal("North pond", ((Site)opened.Data).Name);
                Assert.Equal(file, opened.Data.File);
            }
        }

        [Fact]
        public void FileCommandsRefuseWhatTheyCannotDo()
        {
            var state = TestApp.NewState();
            var host = new Host();
            using (var container = TestApp.Build(host, state))
            {
                // Nothing to save without a project; only the module's and zip files open.
                Assert.False(container.Resolve<Save>().CanExecute(null));
                var open = container.Resolve<Open>();
                Assert.False(open.CanExecute(Path.Combine(_folder, "drawing.dwg")));
                // The extension check ignores case and accepts "tst1", the legacy extension that
                // TestApp registers.
                Assert.True(open.CanExecute(Path.Combine(_folder, "old.TST1")));
                Assert.True(open.CanExecute(Path.Combine(_folder, "sent.zip")));

                // A cancelled file dialog opens nothing.
                host.FileToPick = null;
                // With no file given, Open asks the dialog, and Host returns FileToPick, here
                // null.
                open.Execute(null);
                Assert.Null(state.CurrentProject);
            }
        }
    }
}
