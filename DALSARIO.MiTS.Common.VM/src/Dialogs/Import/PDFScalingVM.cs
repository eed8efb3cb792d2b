/*
 * Dialog view model for scaling and rotating an imported PDF, with Scale starting at 1 and
 * RotationDegree at 0. The window has a fixed size, is centred on its owner and is sized to its
 * content. OK raises RequestCloseDialog with a true result.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class PDFScalingVM:IDialogVM
    {
        public PDFScalingVM()
        {
            Scale = 1;
            RotationDegree = 0;
        }

        public double Scale { get; set; }
        public double RotationDegree { get; set; }

        public string Title
        {
            get { return "PDF Scaling Dialog"; }
        }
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
            get { return WindowStyle.SingleBorderWindow; }
        }
        public ResizeMode ResizeMode
        {
            get { return ResizeMode.NoResize; }
        }

        public ICommand OK
        {
            // The null-conditional invoke does nothing when no handler is subscribed.
            get { return new SimpleCommand(() => RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true))); }
        }

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
    }
}
