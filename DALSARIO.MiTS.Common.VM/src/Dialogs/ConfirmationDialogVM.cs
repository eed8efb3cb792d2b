/*
 * Provides a reusable confirmation dialog with Yes, No and Cancel buttons that can be relabelled
 * or hidden. The factory methods start from the constructor defaults, which show all three buttons
 * captioned Yes, No and Cancel, and then hide or rename some of them. Each button stores its
 * outcome in Result and raises RequestCloseDialog with the same value: true for Yes, false for No
 * and null for Cancel.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class ConfirmationDialogVM : ObservableObject, IDialogVM
    {
        /// <summary>
        /// Only the Yes button stays visible.
        /// </summary>
        public static ConfirmationDialogVM CreateYesDialog()
        {
            return new ConfirmationDialogVM
            {
                IsCancelVisible = false,
                IsNoVisible = false
            };
        }

        public static ConfirmationDialogVM CreateYesNoDialog()
        {
            return new ConfirmationDialogVM
            {
                IsCancelVisible = false
            };
        }

        /// <summary>
        /// The OK and Cancel shown here are the relabelled Yes and No buttons, so OK yields true
        /// and this Cancel yields false, not null. The third Cancel button is hidden.
        /// </summary>
        public static ConfirmationDialogVM CreateOKCancelDialog()
        {
            return new ConfirmationDialogVM
            {
                YesContent = "OK",
                NoContent = "Cancel",
                IsCancelVisible = false
            };
        }

        public static ConfirmationDialogVM CreateYesNoCancelDialog()
        {
            return new ConfirmationDialogVM();
        }

        /// <summary>
        /// All three buttons start visible with default captions; the factories and callers
        /// override these through the public setters.
        /// </summary>
        public ConfirmationDialogVM()
        {
            IsYesVisible = true;
            YesContent = "Yes";
            IsNoVisible = true;
            NoContent = "No";
            IsCancelVisible = true;
            CancelContent = "Cancel";
        }

        /// <summary>
        /// Title and Content start unset and are filled in by the caller after creation, for
        /// example through the factory result.
        /// </summary>
        public string Title
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Content
        {
            get { return Get<string>(); }
            set { Set(value); }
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

        public string YesContent
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        public bool IsYesVisible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string NoContent
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        public bool IsNoVisible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string CancelContent
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        public bool IsCancelVisible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand Yes
        {
            get { return new SimpleCommand(() => RequestClose(true)); }
        }

        public ICommand No
        {
            get { return new SimpleCommand(() => RequestClose(false)); }
        }

        public ICommand Cancel
        {
            get { return new SimpleCommand(() => RequestClose(null)); }
        }

        /// <summary>
        /// Stays null until a button is pressed, and null is also the Cancel value. A null Result
        /// alone therefore does not tell a cancelled dialog from one that was never answered.
        /// </summary>
        public bool? Result
        {
            get;
            private set;
        }

        /// <summary>
        /// Result is set before the event is raised, so a handler that closes the dialog can
        /// already read it.
        /// </summary>
        private void RequestClose(bool? res)
        {
            Result = res;
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(res));
        }

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        #endregion
    }
}
