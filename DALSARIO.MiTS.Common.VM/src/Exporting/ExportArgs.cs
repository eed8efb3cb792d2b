/*
 * Event argument types for batch export: a target file path for export requests, a source label
 * for started events, and a source plus an exception for failures.
 */
using System;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    public class ExportEventArgs : EventArgs
    {
        public string File { get; }

        public ExportEventArgs(string file)
        {
            File = file;
        }
    }

    /// <summary>
    /// Derives from ExportArgs so failure handlers also receive the source label.
    /// </summary>
    public class ExportFailedArgs : ExportArgs
    {
        public Exception Exception { get; }

        public ExportFailedArgs(string source, Exception exception) : base(source)
        {
            Exception = exception;
        }
    }

    public class ExportArgs : EventArgs
    {
        public string Source { get; }

        public ExportArgs(string source)
        {
            Source = source;
        }
    }
}
