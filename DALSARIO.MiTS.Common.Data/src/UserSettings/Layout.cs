/*
 * Resets saved window layout by deleting the docking state file in ErrorLogger.OutputDirectory and
 * the column width files. The instance method then raises RefreshRequested so that listeners can
 * reload.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    public class Layout
    {
        private const string DockingStateFile = "dockingstate.dat";

        public static string GetFile()
        {
            return Path.Combine(ErrorLogger.OutputDirectory, DockingStateFile);
        }

        public static void ResetFunction()
        {
            try
            {
                var file = GetFile();
                if (File.Exists(file))
                    File.Delete(file);

                new ColWidthLayout().Reset();
            }
            catch(Exception ex)
            {
            }
        }

        public void Reset()
        {
            ResetFunction();
            // The event fires even if the deletions failed, because ResetFunction swallows every
            // error.
            RefreshRequested?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler RefreshRequested;
    }
}
