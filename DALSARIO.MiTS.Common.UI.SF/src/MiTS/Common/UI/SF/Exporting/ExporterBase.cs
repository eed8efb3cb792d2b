/*
 * Base for exporters. It wraps the subclass's ExportingFunc so that path and disk errors become a
 * logged warning and a message box instead of an exception. Subclasses supply the write step,
 * their save dialog options and format initialization. LoggerProps must be set from outside to get
 * logging and messages; when it is null, these errors are caught with no log or message.
 * Exceptions of any other kind reach the caller.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.Utilities.Logs;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public abstract class ExporterBase : ObservableObject, IExporter, IBatchExporter
    {
        protected abstract void ExportingFunc(string file);
        public LoggerHelpers LoggerProps { get; set; }

        /// <summary>
        /// Also matches ExternalException subclasses such as COMException.
        /// </summary>
        private static bool IORelatedException(Exception e) =>
            e is System.IO.IOException ||
            e is UnauthorizedAccessException ||
            e is System.Runtime.InteropServices.ExternalException;

        
        public abstract FileDialogOptions SaveDialogOptions { get; }
        
               
        public ExporterBase()
        {
        }

        public void Export(string file)
        {
            try
            {
                ExportingFunc(file);
            }
            catch (ArgumentException e)
            {
                // Any ArgumentException thrown by the subclass lands here, not only those raised
                // by path checks.
                var message = $@"The path {file} contains illegal characters; consider saving it somewhere else";
                LoggerProps?.Logger?.Warning(LogCategory.Error, e, message);
                LoggerProps?.MessageBoxService.Show(message, @"Error");
            }
            catch (Exception e) when (IORelatedException(e))
            {
                var message = $@"Unable to access the document at {file} on disk, make sure that it is not locked by other processes";                
                LoggerProps?.Logger?.Warning(LogCategory.Error, e, message);                
                LoggerProps?.MessageBoxService.Show(message, @"Error");
            }
        }

        public abstract void Initialize(ExportFormats formats);
    }
}
