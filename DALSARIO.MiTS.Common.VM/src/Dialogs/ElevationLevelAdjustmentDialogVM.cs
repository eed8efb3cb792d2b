/*
 * Asks the user for one numeric elevation adjustment, showing a title and description supplied by
 * the caller and starting from a given default. The view edits Adjustments. OK closes with true
 * and Cancel closes with false. Cancel does not restore the default, so Adjustments is meaningful
 * to the caller only when the result is true.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class ElevationLevelAdjustmentDialogVM : ObservableObject, IDialogVM
    {
        public ElevationLevelAdjustmentDialogVM(string title, string description, double defaultAdjustment)
        {
            // The default goes through the same setter the view binds to, so the dialog opens
            // showing it.
            Adjustments = defaultAdjustment;
            Description = description;
            Title = title;
        }
        public String Description { get; }

        #region Binded methods
        public double Adjustments
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        #endregion Binded methods

        #region IDialogVM Members
        public int Height
        {
            get { return 1; }
        }

        public ResizeMode ResizeMode
        {
            // Unlike the other size-to-content dialogs here, this one can also be resized with a
            // grip.
            get { return ResizeMode.CanResizeWithGrip; }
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
        /// Get-only and set once by the constructor.
        /// </summary>
        public string Title { get; }

        public int Width
        {
            get { return 1; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.ToolWindow; }
        }

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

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
        #endregion
    }
}
