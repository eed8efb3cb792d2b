using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DALSARIO.Utilities.Forms
{
    public class TitleColorDialog : ColorDialog
    {
        /// <summary>
        /// Sets the title of the ColorDialog
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if ((value != null) && (value != title))
                {
                    title = value;
                    titleSet = false;
                }
            }
        }

        /// <summary>
        /// Hook procedure of the dialog; sets the title once it has changed.
        /// </summary>
        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            if (titleSet == false)
            {
                SetWindowText(hWnd, title);
                titleSet = true;
            }
            return base.HookProc(hWnd, msg, wparam, lparam);
        }

        /// <summary>
        /// Call the P/Invoke function to set the title of the window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetWindowText(IntPtr hWnd, string lpString);

        private string title = string.Empty;
        private bool titleSet;
    }
}
