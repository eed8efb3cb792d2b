using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The program's main window: the open project's verifiers fill the Verification tab, and its
    /// backup parameters (interval, most files) drive the automatic backup.
    /// </summary>
    public class MiTSMainWindowVM : MainWindowVM
    {
        public MiTSMainWindowVM(MainWindowVMParams param) : base(param)
        {
        }

        protected override IEnumerable<IVerification> CreateVerifiers() => State.CurrentProject.Verifiers;

        protected override BackupSettings GetBackupSettings(IProjectInstance project) => project.Data.Parameters.Backup;
    }
}
