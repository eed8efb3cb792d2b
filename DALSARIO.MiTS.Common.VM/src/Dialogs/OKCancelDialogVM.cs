/*
 * Base view model for OK/Cancel dialogs: subclasses supply the title and the two actions, and each
 * command runs its action first and then raises RequestCloseDialog with true or false. Window
 * settings are virtual defaults that subclasses may override.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public abstract class OKCancelDialogVM : ObservableObject, IDialogVM
    {
        public abstract string Title { get; }
        protected abstract void OKMethod();
        protected abstract void CancelMethod();

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

        public ICommand OK => new SimpleCommand(() =>
        {
            // If OKMethod throws, the close request is not raised and the dialog stays open.
            OKMethod();
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
        });

        public ICommand Cancel => new SimpleCommand(() =>
        {
            CancelMethod();
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false));
        });

        public virtual int Width => 1;
        public virtual int Height => 1;

        public virtual SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public virtual WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public virtual WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;
        public virtual ResizeMode ResizeMode => ResizeMode.CanResizeWithGrip;
    }
}
