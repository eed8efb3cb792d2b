/*
 * Builds an AutoBackup for an opened project from the project's data and change monitor, a backup
 * creator made for that data, and the shared status and logger.
 */
namespace DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Backup;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Logs;

public class AutoBackupFactory
{
    private readonly BackupFactory _factory;
    private readonly ProgramStatus _status;
    private readonly ILogger _logger;

    public AutoBackupFactory(BackupFactory factory, ProgramStatus status, ILogger logger)
    {
        _factory = factory;
        _status = status;
        _logger = logger;
    }


    public AutoBackup Create(IProjectInstance project, BackupSettings settings, string applicationVersion)
    {
        // The returned object starts its timer at once, and only Dispose stops it for good.
        return new AutoBackup(project.Data, settings, applicationVersion, _factory.Create(project.Data, _logger),
            _status, project.ChangeMonitor, _logger);
    }
}
