/*
 * Shows simple modal messages. For each call, MessageBoxService asks its factory for a new
 * MessageBoxVM, fills in the text and title, and passes it to the dialog service. The message
 * window sizes itself to its content, cannot be resized, and closes with a positive result when OK
 * runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class MessageBoxService
    {
        private readonly IDialogService _dialogSvc;
        private readonly Func<MessageBoxVM> _vmFactory;

        public MessageBoxService(IDialogService dialogSvc, Func<MessageBoxVM> vmFactory)
        {
            _dialogSvc = dialogSvc;
            _vmFactory = vmFactory;
        }

        /// <summary>
        /// The header defaults to an empty string, which gives an untitled box.
        /// </summary>
        public void Show(string message, string header = "")
        {
            var vm = _vmFactory.Invoke();
            vm.Content = message;
            vm.Title = header;
            _dialogSvc.ShowDialog(vm);
        }
    }


    public class MessageBoxVM : ObservableObject, IDialogVM
    {
        public string Title { get; set; }
        public string Content { get; set; }

        public int Width => 0;
        public int Height => 0;
        public SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public WindowStyle WindowStyle => WindowStyle.ToolWindow;
        public ResizeMode ResizeMode => ResizeMode.NoResize;
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

        private void RaiseCloseRequest()
        {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
        }

        /// <summary>
        /// A new command object is built on each read, and each one raises the close request.
        /// </summary>
        public ICommand OK => new SimpleCommand(RaiseCloseRequest);
    }
}
