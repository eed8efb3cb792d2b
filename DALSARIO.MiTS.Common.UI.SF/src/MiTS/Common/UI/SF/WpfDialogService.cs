/*
 * Shows modal dialogs and progress dialogs whose owner is the top of a stack of windows. Init
 * pushes the main window, and each dialog is pushed while it runs, so a dialog opened from inside
 * another one is owned by it. ShowDialog runs on the owner's dispatcher and returns the dialog's
 * result. ShowProgress queues the progress dialog on that dispatcher and blocks the caller only
 * until the dialog is about to appear. The view model's CloseRequested event then closes it.
 */
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.WpfUtilities;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.Library.Mvvm;
using System.Threading;
using System.Windows;
using DALSARIO.Utilities.Logs;
using System.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// Presents WPF dialogs. A GENERIC implementation of the <see cref="IDialogService"/> interface based on WPF framework
    /// </summary>
    public class WpfDialogService : IDialogService
    {
        #region Declaration

        /// <summary>
        /// Fallback owner, used when WPF rejects the intended owner.
        /// </summary>
        private Window _mainWindow;
        /// <summary>
        /// After Init the main window is at the bottom, and the top is the owner for the next
        /// dialog.
        /// </summary>
        private Stack<Window> _ownerStack = new Stack<Window>();
        /// <summary>
        /// ShowProgressInternal signals this just before its modal display starts, which releases
        /// the thread waiting in ShowProgress.
        /// </summary>
        private AutoResetEvent _windowShownEvent = new AutoResetEvent(false);
        public ILogger Logger { get; }
        #endregion

        #region Constructor

        public WpfDialogService(ILogger logger = null)
        {
            Logger = logger;
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Must be called before any dialog is shown. A root that is not a Window throws
        /// InvalidCastException.
        /// </summary>
        public void Init(object root)
        {
            this._mainWindow = (Window)root;
            this._ownerStack.Push(_mainWindow);
        }

        /// <summary>
        /// Returns null before Init, because the stack is still empty.
        /// </summary>
        public Window GetCurrentWindow() => _ownerStack.Any()? _ownerStack.Peek() : null;

        /// <summary>
        /// Shows the GENERIC dialog
        /// </summary>
        /// <param name="vm">The view model</param>
        /// <returns>Returns the dialog result</returns>
        public bool? ShowDialog(IDialogVM vm)
        {
            // Before Init nothing is shown and the result is null.
            if (!_ownerStack.Any()) return null;
            Window c = _ownerStack.Peek();
            // From another thread the call is marshalled synchronously, so the caller blocks until
            // the dialog closes, and the closure carries the result back.
            if (!c.CheckAccess())
            {
                bool? res = null;
                c.Dispatcher.Invoke(() => {
                    res = ShowDialogInternal(vm);
                });
                return res;
            }
            else
            {
                return ShowDialogInternal(vm);
            }
        }

        private void SetWindowOwner(Window window, Window owner)
        {
            try
            {
                // WPF throws InvalidOperationException for some owners, for example a window that
                // has not been shown yet. The dialog then falls back to the main window.
                window.Owner = owner;
            }
            catch(InvalidOperationException ex)
            {
                Logger?.Error("Dialog Service", ex);
                window.Owner = this._mainWindow;
            }
        }
        private bool? ShowDialogInternal(IDialogVM vm)
        {
            var dialog = new Dialog();
            Window ownerWin = _ownerStack.Peek();
            this.SetWindowOwner(dialog, ownerWin);
            // Reads the owner that was actually set, which may be the main window after a
            // fallback.
            dialog.Icon = dialog.Owner.Icon;
            dialog.DataContext = vm;
            dialog.WindowStartupLocation = vm.StartupLocation;
            dialog.UseNativeChrome = true;
            
            // Pushed before showing, so any dialog opened from inside this one is owned by it.
            this._ownerStack.Push(dialog);
            try
            {
                // Blocks until the dialog closes. The result comes from Dialog.Result rather than
                // from the return value of ShowDialog.
                dialog.ShowDialog();
                return dialog.Result;
            }
            finally
            {
                // The pop sits in finally, so an exception cannot leave a closed dialog as the
                // owner of later windows.
                this._ownerStack.Pop();
            }
        }

        /// <summary>
        /// Shows the progress dialog
        /// </summary>
        /// <param name="vm">The view model</param>
        public void ShowProgress(Progress vm)
        {
            // Clears any signal left from an earlier call, so WaitOne waits for this dialog only.
            this._windowShownEvent.Reset();
            Window c = this._ownerStack.Peek();
            // BeginInvoke does not wait for ShowProgressInternal, which stays inside ShowDialog
            // until the dialog closes. The caller instead resumes when the event is set and can
            // then drive the view model.
            c.Dispatcher.BeginInvoke(new Action(() => this.ShowProgressInternal(vm)));
            this._windowShownEvent.WaitOne();
        }

        private void ShowProgressInternal(Progress vm)
        {
            ProgressDialog dialog = new ProgressDialog();
            Window owner = this._ownerStack.Peek();
            this.SetWindowOwner(dialog, owner);
            
            dialog.Icon = dialog.Owner.Icon;
            // Copies the owner's Syncfusion visual style, so the progress dialog looks like its
            // owner.
            SkinStorage.SetVisualStyle(dialog, SkinStorage.GetVisualStyle(dialog.Owner));
            dialog.DataContext = vm;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowInTaskbar = false;
            
            this._ownerStack.Push(dialog);
            // The handler is kept in a variable so that finally can unsubscribe the same delegate.
            EventHandler vm_CloseRequested = (object o, EventArgs e) => this.CloseWindow(dialog);
            try
            {
                vm.CloseRequested += vm_CloseRequested;
                // Set before ShowDialog, because ShowDialog only returns once the dialog has
                // closed.
                this._windowShownEvent.Set();
                dialog.ShowDialog();
            }
            finally
            {
                this._ownerStack.Pop();
                vm.CloseRequested -= vm_CloseRequested;
            }
        }

        private void CloseWindow(Window window)
        {
            // CloseRequested may be raised on a worker thread, so Close is marshalled to the
            // dialog's own dispatcher.
            if (!window.CheckAccess())
            {
                window.Dispatcher.Invoke(window.Close);
            }
            else
            {
                window.Close();
            }
        }
        #endregion
    }
}
