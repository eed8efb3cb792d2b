/*
 * Lets view models show dialogs and message boxes through interfaces instead of windows. A dialog
 * view model exposes OK and Cancel commands and raises a close event carrying CloseEventArgs.
 */
using System;
using System.Windows;

namespace DALSARIO.Civil3DIntegrator.VM.BindingDevice
{
    public interface IDialogService
    {
        bool? ShowDialog(IDialogWindowVM dialogWindowVM);
    }
    public interface IDialogWindowVM
    {
        System.Windows.Input.ICommand OK { get; }
        System.Windows.Input.ICommand Cancel { get; }
        event EventHandler<CloseEventArgs> CloseEventHandler;
    }
    public interface IMessageBoxService
    {
        MessageBoxResult Show(string message, string caption = "", MessageBoxButton messageBoxButton = MessageBoxButton.OK);
    }
}
