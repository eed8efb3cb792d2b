/*
 * Event data carrying a nullable dialog result, fixed at construction.
 */
using System;

namespace DALSARIO.MiTS.Common.VM
{
    public class RequestCloseEventArgs : EventArgs
    {
        public RequestCloseEventArgs(Boolean? dialogResult)
        {
            this.DialogResult = dialogResult;
        }

        public Boolean? DialogResult { get; private set; }
    }
}
