using System;
using System.Windows.Forms;

namespace DALSARIO.Utilities.Controls
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the action on the control's own thread: through Invoke when called from another
        /// thread, directly otherwise.
        /// </summary>
        public static void Invoker(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }
    }
}
