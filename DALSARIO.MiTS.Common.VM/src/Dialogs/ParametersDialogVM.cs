/*
 * Dialog wrapper for a parameters editor. OK first asks the content to PrepareCommit; only if that
 * returns true does it commit and close with a true result, so a failed check keeps the dialog
 * open. Cancel closes with false. Default, Save and Load pass straight through to the content's
 * methods.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Parameters;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class ParametersDialogVM : IDialogVM
    {
        public ParametersDialogVM(ParametersContentVM content)
        {
            ContentVM = content;
        }

        /// <summary>
        /// Title is settable, unlike the other dialogs here, so the caller can choose it.
        /// </summary>
        public string Title { get; set; }
        public int Width => 750;
        public int Height => 500;

        public SizeToContent SizeType => SizeToContent.Manual;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;
        public ResizeMode ResizeMode => ResizeMode.CanResizeWithGrip;

        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

        private void CloseDialog(bool result)
        {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(result));
        }
        
        
        public ICommand OK => new SimpleCommand(() =>
        {
            var val = ContentVM.PrepareCommit();
            if (val)
            {
                ContentVM.Commit();
                CloseDialog(true);
            }
        });

        public ICommand Cancel => new SimpleCommand(() => CloseDialog(false));

        /// <summary>
        /// The content's method is bound as the command's action each time the property is read.
        /// </summary>
        public ICommand Default => new SimpleCommand(ContentVM.SetDefaults);

        public ParametersContentVM ContentVM { get; }

        public ICommand Save => new SimpleCommand(ContentVM.Save);
        public ICommand Load => new SimpleCommand(ContentVM.Load);
    }
}
