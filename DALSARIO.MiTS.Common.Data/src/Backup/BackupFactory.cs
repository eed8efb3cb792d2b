/*
 * Builds BackupCreator instances that share one serializer, pairing it with each project and
 * logger; a null project gives null instead of a creator.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Utilities.Logs;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Backup
{
    public class BackupFactory
    {
        private readonly ISerializer _serializer;

        public BackupFactory(ISerializer serializer)
        {
            _serializer = serializer;
        }

        public virtual BackupCreator Create(IProject project, ILogger logger)
        {
            if (project == null)
                return null;
            return new BackupCreator(project, _serializer, logger);
        }
    }
}
