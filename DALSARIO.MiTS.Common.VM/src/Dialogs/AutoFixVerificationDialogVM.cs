/*
 * View model for a resizable dialog that lists AutoFixItemGroup entries and reports whether the
 * user accepted. OK raises RequestCloseDialog with true and Cancel with false, and the owner reads
 * that result.
 */
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class AutoFixVerificationDialogVM : IDialogVM
    {
        public int Height => 1;
        public ResizeMode ResizeMode => ResizeMode.CanResizeWithGrip;
        public SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public string Title => "Auto Fix Verification";
        public int Width => 1;
        public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

        public IEnumerable<AutoFixItemGroup> ItemGroups { get; }

        public AutoFixVerificationDialogVM(IEnumerable<AutoFixItemGroup> itemGroups)
        {
            // The sequence is stored as passed, without being materialized, so a lazy source is
            // enumerated again on every binding read.
            ItemGroups = itemGroups; 
        }

        /// <summary>
        /// Each read returns a new command object; OK and Cancel differ only in the result flag
        /// they send.
        /// </summary>
        public ICommand OK => new SimpleCommand(() => {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
        });

        public ICommand Cancel => new SimpleCommand(() => {
            RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false));
        });
    }
}
