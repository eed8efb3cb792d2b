/*
 * Collects numeric values for a set of named coordinates. The caller builds CoordinateVM items and
 * passes them with a title, and the view edits each Value. After OK (true) or Cancel (false), the
 * caller reads the values from its own items, because the array passed in is stored as is.
 */
using DALSARIO.Library.Mvvm.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class CoordinateInputDialogVM : IDialogVM
    {
        /// <summary>
        /// With params, callers can list coordinates directly. For example, a title plus three
        /// CoordinateVM arguments gives three editable entries in the order given.
        /// </summary>
        public CoordinateInputDialogVM(string title, params CoordinateVM[] coordinates)
        {
            Title = title;
            Coordinates = coordinates;
        }

        /// <summary>
        /// Set once at construction; this class has no change notification, so the title cannot be
        /// changed while the dialog is open.
        /// </summary>
        public string Title
        {
            get;
            private set;
        }

        #region IDialogVM Members
        public int Width
        {
            get { return 1; }
        }

        public int Height
        {
            get { return 1; }
        }

        public SizeToContent SizeType
        {
            get { return SizeToContent.WidthAndHeight; }
        }

        public WindowStartupLocation StartupLocation
        {
            get { return WindowStartupLocation.CenterOwner; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.ToolWindow; }
        }

        public ResizeMode ResizeMode
        {
            get { return ResizeMode.NoResize; }
        }

        public IEnumerable<CoordinateVM> Coordinates
        {
            get;
            private set;
        }

        public ICommand OK
        {
            get { return new SimpleCommand(() => RequestClose(true)); }
        }

        public ICommand Cancel
        {
            get { return new SimpleCommand(() => RequestClose(false)); }
        }

        private void RequestClose(bool res)
        {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(res));
        }

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        #endregion
    }

    /// <summary>
    /// One named numeric input. The name is fixed at construction, and only Value changes while the
    /// dialog is open.
    /// </summary>
    public class CoordinateVM : Library.Mvvm.ObservableObject
    {
        public CoordinateVM(string name)
        {
            Name = name;
        }

        public string Name
        {
            get;
        }

        /// <summary>
        /// Editable through binding. The parent dialog never reads it, so its meaning is left to
        /// the caller after the dialog closes.
        /// </summary>
        public double Value
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
    }
}
