using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Protection.Sense5;
using DALSARIO.Protection.Structs;
using DALSARIO.Protection.Utils;
using Xunit;

namespace DALSARIO.Protection.Tests
{
    public class ProtectionTests
    {
        [Fact]
        public void Sense5ConnectionRefusesWithoutDongle()
        {
            // Wired as the program's initialization wires it.
            var licenseInfo = new Sense5LicenseInfo();
            // The connection reports its results through the licence info object it was given.
            var connection = new Sense5Connection(licenseInfo);

            connection.Initialize(new AppEnumCriterium(AppEnum.MiTSDranet, 1));

            // With no dongle attached, the licence is not OK and the return code is anything other
            // than SS_OK.
            Assert.False(licenseInfo.IsOK);
            Assert.NotEqual(SSErrCode.SS_OK, licenseInfo.ReturnCode);
            // No apps are available, so both programs return null.
            Assert.Empty(connection.HardlockInfo.AvailableApps);
            Assert.Null(connection.ExecuteProgram<RawData>(Files.AppEnumFunc, null));
            Assert.Null(connection.ExecuteProgram<RawData>(Files.BarredDataFunc, null));
        }

        [Fact]
        public void AppEnumCriteriumAcceptsOnlySourcesGrantingItsApp()
        {
            var criterium = new AppEnumCriterium(AppEnum.MiTSSewnet, 1);

            // A null HardlockInfo means no dongle is attached.
            Assert.Equal(ConnectedDongleStatus.NoHardlock, criterium.CheckDongleStatus(null).StatusEnum);
            // A dongle that does not grant this app is NotSuitable, not NoHardlock.
            Assert.Equal(ConnectedDongleStatus.NotSuitable,
                criterium.CheckDongleStatus(new HardlockInfo { AvailableApps = new[] { AppEnum.MiTSDranet } }).StatusEnum);
            // A licence file names the same app by its letter.
            Assert.Equal(ConnectedDongleStatus.OK,
                criterium.CheckDongleStatus(new HardlockInfo { AvailableApps = new[] { AppEnum.App_MiTS_S } }).StatusEnum);
        }
    }
}
