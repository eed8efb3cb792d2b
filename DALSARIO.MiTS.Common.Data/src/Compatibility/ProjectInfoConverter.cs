/*
 * Copies the company, designer and project names from the old general parameters into the project
 * info, and the backup interval and file count into the backup settings as unsigned values.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.Data.Compatibility
{
    public class ProjectInfoConverter
    {
        public void Convert(ParaGeneral old, ProjectInfo projectInfo, BackupSettings backup)
        {
            projectInfo.CompanyName = old.CompanyName;
            projectInfo.DesignerName = old.DesignerName;
            projectInfo.ProjectName = old.ProjectName;

            backup.Interval = (uint)old.BackupInterval;
            backup.MaxFiles = (uint)old.BackupFiles;
        }
    }
}
