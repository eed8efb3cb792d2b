/*
 * Deletes every file directly inside the ColWidthFolder subfolder of ErrorLogger.OutputDirectory,
 * and ignores a missing folder and any error.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public class ColWidthLayout
    {
        public static string GetFolder()
        {
            return Path.Combine(ErrorLogger.OutputDirectory, "ColWidthFolder");
        }

        public void Reset()
        {
            try
            {
                var folder = GetFolder();
                if (!Directory.Exists(folder))
                    return;

                var dir = new DirectoryInfo(folder);
                var fileInfos = dir.GetFiles();
                // Subfolders are left in place, and an exception on one file stops the loop, so
                // the remaining files stay.
                foreach (var f in fileInfos)
                    f.Delete();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
