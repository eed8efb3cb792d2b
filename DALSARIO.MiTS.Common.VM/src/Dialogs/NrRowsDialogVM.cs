/*
 * Asks the user for a number of rows, starting at 1, and exposes a maximum given by the caller for
 * the view to use. OK closes with true and Cancel closes with false. The caller reads Value
 * afterwards.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class NrRowsDialogVM : ObservableObject, IDialogVM
    {
        public NrRowsDialogVM(int max)
        {
            MaxValue = max;
            // Starts at 1 rather than the int default of 0.
            Value = 1;
        }

        /// <summary>
        /// Only exposed for binding. Value is not clamped to it here, so any limit must come from
        /// the view or the caller.
        /// </summary>
        public int MaxValue { get; }

        public int Value
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public ICommand OK
        {
            get
            {
                return new SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
                });
            }
        }

        public ICommand Cancel
        {
            get
            {
                return new SimpleCommand(() =>
                {
                    RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false));
                });
            }
        }

        #region IDialogVM Members
        public int Height
        {
            get { return 1; }
        }

        public ResizeMode ResizeMode
        {
            get { return ResizeMode.NoResize; }
        }

        public SizeToContent SizeType
        {
            get { return SizeToContent.WidthAndHeight; }
        }

        public WindowStartupLocation StartupLocation
        {
            get { return WindowStartupLocation.CenterOwner; }
        }

        /// <summary>
        /// Set by the caller instead of being fixed, and it raises no change notification.
        /// </summary>
        public string Title { get; set; }

        public int Width
        {
            get { return 1; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.ToolWindow; }
        }

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        #endregion
    }
}
