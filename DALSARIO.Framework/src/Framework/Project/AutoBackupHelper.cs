/*
 * Zips a project directory into a time-stamped backup file under its Backup subfolder and keeps at
 * most a given number of automatic backups. The zip is built in a temporary file first and then
 * copied into place. Afterwards the oldest automatic backups by creation time are deleted until
 * the count fits.
 */
using System;
using System.IO;
using DALSARIO.Utilities;

namespace DALSARIO.Framework.Project
{
    public static class AutoBackupHelper
    {
        public static void CreateBackup(string projectDirectory, string applicationVersion, int maxBackupFiles)
        {
            // The default filter skips paths containing Backup or AutoBackup folders, so earlier
            // backups are not zipped into new ones.
            CreateBackup(projectDirectory, applicationVersion, maxBackupFiles, f => !f.Contains("\\Backup\\") && !f.Contains("\\AutoBackup\\"));
        }

        public static void CreateBackup(string projectDirectory, string applicationVersion, int maxBackupFiles, Predicate<string> fileFilter)
        {
            var autoBackupParentDirectory = projectDirectory + "\\Backup";

            var dateStr = DateTime.Now.ToString("ddMMyyHHmmss");
            var zipFileName = String.Format("{0}-backup-{1}-{2}(Auto).zip", Path.GetFileName(projectDirectory), applicationVersion, dateStr);


            // Holds a length, not a path, and is used to keep the full backup path within 258
            // characters.
            var zipParentDirectory = autoBackupParentDirectory.Length;
            var curChar = 'a';

            var deltaFileName = zipFileName;
            // Tries up to 26 names. Each try trims leading characters so the path fits, and stops
            // at the first name not yet on disk. On a clash it appends a, b, and so on to the
            // original base name, so the second clash gives "(Auto)b.zip" rather than "ab".
            for (int count = 0; count < 26; count++)
            {
                var excess = Math.Max(0, zipParentDirectory + deltaFileName.Length - 258);
                deltaFileName = deltaFileName.Substring(excess);
                if (!File.Exists(Path.Combine(autoBackupParentDirectory, deltaFileName)))
                {
                    zipFileName = deltaFileName;
                    break;
                }

                deltaFileName = Path.GetFileNameWithoutExtension(zipFileName);
                deltaFileName = deltaFileName + curChar.ToString() + ".zip";
                curChar++;
            }


            if (!Directory.Exists(autoBackupParentDirectory))
            {
                Directory.CreateDirectory(autoBackupParentDirectory);
            }
            // Uses deltaFileName, the last candidate tried; Copy below overwrites if that file
            // already exists.
            var backupFile = Path.Combine(autoBackupParentDirectory, deltaFileName);
            var tempZipFile = Path.ChangeExtension(Path.GetTempFileName(), "zip");
            try
            {
                MSZipUtil.CreateFromDirectory(projectDirectory, tempZipFile, fileFilter);
                File.Copy(tempZipFile, backupFile, true);
                File.Delete(tempZipFile);
            }
            finally
            {
                if (File.Exists(tempZipFile))
                {
                    File.Delete(tempZipFile);
                }
            }

            var files = Directory.GetFiles(autoBackupParentDirectory, "*(Auto).zip", SearchOption.TopDirectoryOnly);
            // With 12 matching files and a maximum of 10, two passes each delete the oldest file
            // and then rescan the folder.
            if (files.Length > maxBackupFiles)
            {
                var filesToDelete = files.Length - maxBackupFiles;
                for (var i = 0; i < filesToDelete; i++)
                {
                    //If many, go through and find oldest and delete
                    var oldest = DateTime.Now;
                    var oldestIndex = -1;
                    for (int j = 0; j < files.Length; j++)
                    {
                        var creationTime = File.GetCreationTime(files[j]);
                        if (creationTime < oldest)
                        {
                            oldest = creationTime;
                            oldestIndex = j;
                        }
                    }

                    if (oldestIndex != -1)
                    {
                        File.Delete(files[oldestIndex]);
                    }

                    if (i < filesToDelete - 1)
                    {
                        files = Directory.GetFiles(autoBackupParentDirectory, "*(Auto).zip", SearchOption.TopDirectoryOnly);
                    }
                }
            }
        }
    }
}
