using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.Protection;
using Xunit;

namespace DALSARIO.MiTS.Common.VM.Tests
{
    public class InitializationTests
    {
        public interface IClock { }
        public class ScannedClock : IClock { }
        public class FixedClock : IClock { }

        /// <summary>
        /// Lists the same assembly twice and registers a fixed clock instance on top of what the
        /// scan finds.
        /// </summary>
        private class ClockInitialization : IInitialization
        {
            public readonly FixedClock Fixed = new FixedClock();
            /// <summary>
            /// The same assembly is yielded twice; the Initializer must still register its types
            /// only once.
            /// </summary>
            public IEnumerable<Assembly> RegisteredAssemblies { get { yield return GetType().Assembly; yield return GetType().Assembly; } }
            public void RegisterInstances(ContainerBuilder builder) => builder.RegisterInstance(Fixed).As<IClock>();
        }

        [Fact]
        public void InitializerLetsExplicitRegistrationsWinOverScannedTypesAndRunsTheStartAction()
        {
            var init = new ClockInitialization();
            IClock started = null;
            // The start action runs with the built container, so started holds what IClock
            // resolved to at start.
            using (var container = new Initializer(init).Initialize(c => started = c.Resolve<IClock>()))
            {
                // The instance was registered after the scan, and Autofac resolves the last
                // registration, so it wins over the scanned classes.
                Assert.Same(init.Fixed, started);
                // The assembly listed twice is scanned once: each clock class once, then the instance.
                Assert.Equal(3, container.Resolve<IEnumerable<IClock>>().Count());
                // Scanned classes still resolve as themselves.
                Assert.IsType<ScannedClock>(container.Resolve<ScannedClock>());
            }
        }

        [Fact]
        public void CommonInitializationSharesProgramWideServicesAndRebuildsPerUseOnes()
        {
            using (var container = TestApp.Build(new Host()))
            {
                // Protection, ProgramStatus and UserSettingsManager must be one per container;
                // RecentFiles must be new on every resolve.
                Assert.Same(container.Resolve<Protection.Protection>(), container.Resolve<Protection.Protection>());
                Assert.Same(container.Resolve<ProgramStatus>(), container.Resolve<ProgramStatus>());
                Assert.NotSame(container.Resolve<RecentFiles>(), container.Resolve<RecentFiles>());
                Assert.Same(container.Resolve<UserSettingsManager>(), container.Resolve<UserSettingsManager>());
                // The settings come from the UserSettings registration, which TestApp maps to
                // ModuleSettings.
                Assert.IsType<ModuleSettings>(container.Resolve<UserSettingsManager>().Settings);
            }
        }
    }
}
