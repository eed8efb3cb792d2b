using System;
using System.Diagnostics;
using System.Threading;
using Autofac;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Protection;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using Xunit;

namespace DALSARIO.MiTS.Common.VM.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void ProtectionThatCommonInitializationSetsUpRefusesWithoutLicence()
        {
            using (var container = TestApp.Build(new Host()))
            {
                var protection = container.Resolve<Protection.Protection>();
                State? reported = null;
                // Records the last state the protection reports, so the event and the property can
                // be checked against each other.
                protection.StateUpdate += (s, e) => reported = e.State;
                // No criterium is set yet, so verification has not begun.
                Assert.Equal(State.Waiting, protection.VerificationState);

                // Handing over the criterium starts the check. The loop polls every 20 ms, for at
                // most 20 seconds, until the state leaves Waiting.
                protection.Criterium = container.Resolve<IOpenCriterium>();
                var watch = Stopwatch.StartNew();
                while (protection.VerificationState == State.Waiting && watch.Elapsed < TimeSpan.FromSeconds(20))
                    Thread.Sleep(20);

                Assert.Equal(State.Fail, protection.VerificationState);
                Assert.Equal(State.Fail, reported);
                // The failure must come from the missing licence, not from a connected dongle.
                Assert.NotEqual(ConnectedDongleStatus.OK, protection.CurrentHardlock.Status.StatusEnum);
                Assert.Contains("Intellilock", protection.CurrentHardlock.Status.AuthorizationStatus);
                protection.Dispose();
            }
        }

        [Fact]
        public void FreshBuildPassesTheThreeYearFreshnessCheck()
        {
            // The build writes its own date into the BuildDate resource.
            using (var check = new FreshnessCheck())
                Assert.True(check.CheckFresh());
        }

        [Fact]
        public void IntelliLockWithoutLicenceGrantsNothingEvenThoughItsMissingModulesTextNamesAModule()
        {
            // Trial info with no licence. Initialize works out what the connection grants for this
            // criterium.
            var connection = new IntellilockConnection(new IntellilockTrialLicenseInfo());
            var criterium = new AppEnumCriterium(AppEnum.MiTSDranet, 1);
            connection.Initialize(criterium);
            var info = connection.HardlockInfo;

            // "not found" stands in for the missing Modules entry; its letters are read as modules.
            Assert.Contains(AppEnum.App_MiTS_D, info.AvailableApps);
            // There is no timer licence either.
            Assert.Equal(TimerLockReturnCode.T_DEVICE_NOT_FOUND, info.TimerInformation.State);
            // Although App_MiTS_D is listed, the dongle check still reports no hardlock.
            Assert.Equal(ConnectedDongleStatus.NoHardlock, DongleDetection.CheckStatus(criterium, info));
        }

        [Fact]
        public void LicenceReactivationIsRefusedAndThereIsNoLicenceToDeactivate()
        {
            // What the reactivation and hardlock dialogs call (their WPF window types do not load under Mono).
            Assert.False(ActivateReActivate.ReactiveLicense("1234-ABCD"));
            Assert.Equal(string.Empty, ActivateReActivate.DeactivateCode());
        }
    }
}
