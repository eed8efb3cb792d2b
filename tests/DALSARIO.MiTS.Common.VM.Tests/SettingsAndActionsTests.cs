using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Autofac;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Logs;
using Xunit;

namespace DALSARIO.MiTS.Common.VM.Tests
{
    public class SettingsAndActionsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "vm-settings-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// OutputDirectory is static and shared across tests, so the value found here is restored
        /// in Dispose.
        /// </summary>
        private readonly string _previousFolder = ErrorLogger.OutputDirectory;

        static SettingsAndActionsTests() => DALSARIO.Library.Mvvm.Bindings.Binding.WeakEventsAllowed = false;

        public SettingsAndActionsTests()
        {
            Directory.CreateDirectory(_folder);
            // Error logs written during the test land in the folder that is deleted afterwards.
            ErrorLogger.OutputDirectory = _folder;
        }

        public void Dispose()
        {
            // The folder is restored before deleting, so nothing logs into a folder that no longer
            // exists.
            ErrorLogger.OutputDirectory = _previousFolder;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SkinChosenInTheViewIsKeptForTheNextStart()
        {
            // The first container is disposed before the second is built from scratch, so the skin
            // name can only come back through stored settings.
            using (var container = TestApp.Build(new Host()))
                container.Resolve<SkinSelectionVM>().Skin = "Office2019Black";

            using (var next = TestApp.Build(new Host()))
            {
                Assert.Equal("Office2019Black", next.Resolve<UserSettingsManager>().Settings.SkinName);
                Assert.Equal("Office2019Black", next.Resolve<SkinSelectionVM>().Skin);
            }
        }

        /// <summary>
        /// Runs its delegate on Execute and on Redo; Undo does nothing.
        /// </summary>
        private class Step : IAction
        {
            private readonly Action _do;
            public Step(Action run) => _do = run;
            public void Execute() => _do();
            public void Undo() { }
            public void Redo() => _do();
        }

        private class Item : ObservableObject
        {
            public int Value { get => Get<int>(); set => Set(value); }
        }

        /// <summary>
        /// Every property change of the listed items counts as relevant.
        /// </summary>
        private class Monitor : EntitiesMonitor<Item>
        {
            public Monitor(IObservableList<Item> items) : base(items) { }
            protected override bool RelevantProperty(object sender, PropertyChangedEventArgs e) => true;
        }

        [Fact]
        public void GroupedActionsAreUndoneNewestFirst()
        {
            var item = new Item { Value = 1 };
            // The first action takes Value from 1 to 2, and the second from 2 to 3.
            var first = new SetPropertyAction(item, nameof(Item.Value), 2);
            first.Execute();
            var second = new SetPropertyAction(item, nameof(Item.Value), 3);
            second.Execute();

            // If the oldest were undone first, the first would restore 1 and the second would then
            // restore 2. Only undoing the newest first ends at 1.
            new BatchUpdateMonitorAction<Item>(new Monitor(new ObservableCollectionEx<Item> { item }), first, second).Undo();

            Assert.Equal(1, item.Value);
        }

        [Fact]
        public void WorkAskedForDuringAnActionWaitsUntilTheActionIsOver()
        {
            using (var container = TestApp.Build(new Host()))
            {
                var actions = container.Resolve<IActionManager>();
                var monitor = container.Resolve<IActionMonitor>();
                var log = new List<string>();

                // Inside the step IsInAction is true, so work asked for there is held until the
                // action ends.
                actions.ExecuteAction(new Step(() =>
                {
                    log.Add("in action: " + monitor.IsInAction);
                    monitor.ExecuteAfterAction(() => log.Add("refresh"));
                    log.Add("action done");
                }));
                // Outside an action, work runs immediately.
                monitor.ExecuteAfterAction(() => log.Add("at once"));

                // "refresh" comes after "action done" but before "at once", so held work runs when
                // the action finishes, before ExecuteAction returns.
                Assert.Equal(new[] { "in action: True", "action done", "refresh", "at once" }, log);
                Assert.False(monitor.IsInAction);
            }
        }

        /// <summary>The task list without the WPF dispatcher, which Mono lacks.</summary>
        private class Tasks : BackgroundTasksManager
        {
            public override void BeginTask(IBackgroundTask task) { }
            public override void EndTask(IBackgroundTask task) { }
        }

        [Fact]
        public void TracingLoadProgressMovesOnOneStageWhenTheLoaderStartsTheNext()
        {
            using (var progress = new LoadTracingProgress(new Tasks()))
            {
                // This call ends the first stage at 100 %. The fall from 100 to 20 is what marks
                // the start of the next stage; going from 20 to 30 stays within it.
                progress.Update("", 100);
                // The second stage (5 % of the bar) at 20 % and then at 30 %.
                progress.Update("", 20);
                progress.Update("", 30);
                // 30 % of the second stage's 5 % adds 1.5 to what the first stage had filled.
                Assert.Equal(11, progress.Progress);
            }
        }

        public enum Column { Name, Length, Slope }

        private class Columns : Parameters.LabelsVMBase<Column>
        {
            /// <summary>
            /// The defaults are Name and Length, and Name can never be moved.
            /// </summary>
            public Columns() : base(new[] { Column.Name, Column.Length }) { }
            protected override bool CanMove(Column entry) => entry != Column.Name;
        }

        [Fact]
        public void LabelsSetBackToDefaultsOfferEveryOtherLabelOnce()
        {
            var page = new Columns();
            page.Load(new[] { Column.Name });
            // Slope is moved into the labels, so the reset has to hand it back to the available
            // list exactly once.
            page.SelectedAvailable = Column.Slope;
            page.Add.Execute(null);

            page.SetToDefaults();

            Assert.Equal("Name Length", string.Join(" ", page.Labels));
            Assert.Equal("Slope", string.Join(" ", page.AvailableLabels));
        }
    }
}
