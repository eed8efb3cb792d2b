/*
 * View model for a resizable tool-window dialog that edits node mark display settings, centered on
 * its owner and sized to content. OK raises RequestCloseDialog with true and Cancel with false,
 * and nothing is raised when no handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.Networks.Data;

namespace DALSARIO.Networks.Dialogs
{
    public class NodeMarkDisplayDialogVM : ObservableObject, IDialogVM
    {
        public NodeMarkDisplayDialogVM(NodeMarkDisplaySetting setting)
        {
            // Setting holds what setting.CreateClone() returns, not the argument, so the dialog
            // binds to that object; the caller's reference is only used here.
            Setting = setting.CreateClone();
        }

        public NodeMarkDisplaySetting Setting { get; }
        public ICommand OK => new SimpleCommand(() => RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true)));
        public ICommand Cancel => new SimpleCommand(() => RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false)));
        public int Height => 1;
        public ResizeMode ResizeMode => ResizeMode.CanResizeWithGrip;
        public SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public string Title => "Node Mark Display Dialog";
        public int Width => 1;
        public WindowStyle WindowStyle => WindowStyle.ToolWindow;
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
    }
}
