/*
 * Event data holding a file path, which handlers may replace, and a purge flag.
 */
using System;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class RequestPurgedFileEventArgs : EventArgs
    {
        public string File { get; set; }
        public bool DoPurge { get; set; }
    }
}
