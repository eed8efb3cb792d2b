/*
 * Manages a map tile database file under the local application data folder. It can delete that
 * file or overwrite it with the copy in a Resources folder under the directory
 * AssemblyUtil.GetCurrAssemblyDir returns. Each operation reports success as a bool.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Reflection;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public class GoogleMapsCache
    {
        private const string DataFile = "Data.gmdb";

        private static string WorkingDir => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GMap.NET\TileDBv5\en");

        public static string Location => Path.Combine(WorkingDir, DataFile);

        private static string CacheInstallDir
            => Path.Combine(AssemblyUtil.GetCurrAssemblyDir(), "Resources");

        public static string BackupLocation => Path.Combine(CacheInstallDir, DataFile);

        public static bool ClearCache()
        {
            // File.Delete does not throw when the file is absent, so this returns true in that
            // case.
            return FuncOperation(() => File.Delete(Location));
        }

        private static bool FuncOperation(Action action)
        {
            try
            {
                // Any exception, such as a missing source file or a locked target, is swallowed
                // and reported as false.
                action();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool CopyFromBackup()
        {
            // The true argument overwrites an existing cache file.
            return FuncOperation(() => File.Copy(BackupLocation, Location, true));
        }
    }
}
