/*
 * View model for a resizable tool-window dialog that edits a single EdgeReorientationEnum value,
 * centered on its owner and sized to content. OK raises RequestCloseDialog with true and Cancel
 * with false, and nothing is raised when no handler is attached. The value is held through the
 * Get/Set store of ObservableObject.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.Dialogs
{
    public class EdgeReorientDialogVM : ObservableObject, IDialogVM
    {
        public EdgeReorientationEnum EdgeReorientation
        {
            get { return Get<EdgeReorientationEnum>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Every read of OK or Cancel returns a new SimpleCommand.
        /// </summary>
        public ICommand OK => new SimpleCommand(() => RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true)));
        public ICommand Cancel => new SimpleCommand(() => RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false)));
        public int Height => 1;
        public ResizeMode ResizeMode => ResizeMode.CanResizeWithGrip;
        public SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public string Title => "Edge Reorientation Dialog";
        public int Width => 1;
        public WindowStyle WindowStyle => WindowStyle.ToolWindow;
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
    }
}
