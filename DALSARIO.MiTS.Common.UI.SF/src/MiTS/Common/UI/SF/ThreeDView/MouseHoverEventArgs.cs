/*
 * Event data for a viewport hover, carrying only a message string.
 */
using System;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public class MouseHoverEventArgs : EventArgs
    {
        public string Message { get; }
        public MouseHoverEventArgs(string message)
        {
            Message = message;
        }
    }
}
