/*
 * Packs a project into a zip backup: it copies the project folder's files into a scratch
 * directory, writes the serialized project beside them, lets the project add its own data, zips
 * everything outside Backup subfolders into a temporary file and copies that to the target path.
 * Failures turn into a false return with a message in the out parameter, and the temporary zip is
 * deleted on every path.
 */
using DALSARIO.Utilities.Logs;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Resources;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.Data.Backup
{
    public class BackupCreator
    {
        private readonly IProject _project;
        private readonly ISerializer _serializer;
        private readonly ILogger _logger;

        public BackupCreator(IProject project, ISerializer serializer, ILogger logger)
        {
            _project = project;
            _serializer = serializer;
            _logger = logger;
        }

        public bool CreateBackup(string tempDir, string fileName, out string failureException,
            List<string> extensions = null)
        {
            failureException = string.Empty;
            string projectDirectory = _project.ProjectFolder();
            if (Directory.Exists(projectDirectory) == false)
            {
                // A project without a folder has nothing to back up, which counts as success.
                return true;
            }

            string tempFile = Path.ChangeExtension(System.IO.Path.GetTempFileName(), "zip");
            try
            {

                List<string> Exts = new List<string>();
                if (extensions != null)
                    Exts = extensions.ToList();
                // Extensions passed in are copied first so the caller's list stays unchanged; .glp
                // is always included.
                Exts.Add(".glp");
                DirFileUtil.CopyAll(new DirectoryInfo(projectDirectory), new DirectoryInfo(tempDir), Exts);
                _serializer.Write(_project,Path.Combine(tempDir, _project.ProjectName()+_project.FileExtension()));
                _project.BackupAction(tempDir);
                // The filter drops any path containing \Backup\, so earlier backups are not packed
                // into the new one.
                MSZipUtil.CreateFromDirectory(tempDir, tempFile, CompressionLevel.Fastest, false, Encoding.UTF8,
                    f => !f.Contains(@"\Backup\"));

                // Appends .zip when the name lacks it and overwrites any existing file at that
                // path.
                File.Copy(tempFile, fileName.EndsWith(".zip") ? fileName : fileName + ".zip", true);
                return true;
            }
            catch (IOException ioException)
            {
                var link = WebsiteResources.DALSARIO100 +
                           "/blog/guide-on-what-to-do-when-software-crash-during-modelling-and-when-backup-a-project-file/";
                // IO failures get a readable message with a help link instead of the raw exception
                // text.
                failureException =
                    "IO Exception." + "You may try to clear the %temp% folder manually, see <a>{" + link + "}here</a>";
                _logger?.Warning("Export", ioException);
                return false;
            }
            catch (Exception exception)
            {
                failureException = exception.ToString();
                _logger?.Warning("Export", exception);
                return false;
            }
            finally
            {
                try
                {
                    // Cleanup errors are swallowed so they cannot replace the result already
                    // decided above.
                    if (File.Exists(tempFile)) File.Delete(tempFile);
                }
                catch
                {
                    //no-op
                }
            }
        }

        public bool CreateBackup(string fileName, out string failureReason)
        {
            // The scratch folder exists only for this call, scoped by the using block.
            using (TmpFolder folder = new TmpFolder())
            {
                return CreateBackup(folder.Path, fileName, out failureReason);
            }
        }
    }
}
