/*
 * Event data for a left click, built either with a status message or with a display object and the
 * parameter to pass to it; the other constructor's properties stay null.
 */
using System;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public class MouseLeftClickEventArgs : EventArgs
    {
        public string Message { get; }
        public DALSARIO.MiTS.Common.Data.Verification.IEntityDisplay Display { get; }
        public object Parameter { get; }
        public MouseLeftClickEventArgs(string message)
        {
            Message = message;
        }
        public MouseLeftClickEventArgs(DALSARIO.MiTS.Common.Data.Verification.IEntityDisplay display, object parameter)
        {
            Parameter = parameter;
            Display = display;
        }
    }
}
