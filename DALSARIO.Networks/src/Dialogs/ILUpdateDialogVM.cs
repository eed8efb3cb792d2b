/*
 * Holds the choices of a dialog that sets how invert levels are updated: an update type and an
 * adjustment amount, with the amount seeded by the constructor. The view binds UpdateType and
 * Adjustments, and Result packs their current values into one object. OK and Cancel close the
 * dialog by raising RequestCloseDialog with true or false. Window size, title, style and placement
 * are fixed values.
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
    /// <summary>
    /// Dialog state for an invert-level update rule and its adjustment amount.
    /// </summary>
    public class ILUpdateDialogVM : ObservableObject, IDialogVM
    {
        public ILUpdateDialogVM(double defaultAdjustment)
        {
            // Only the amount is seeded here; UpdateType is not set by this constructor.
            Adjustments = defaultAdjustment;
        }

        /// <summary>
        /// Built fresh on every read from the current type and adjustment.
        /// </summary>
        public ILUpdateInformation Result => new ILUpdateInformation(UpdateType, Adjustments);
        public ILUpdateType UpdateType
        {
            get { return Get<ILUpdateType>(); }
            set { Set(value); }
        }

        public double Adjustments
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Prompt text follows UpdateType.
        /// </summary>
        [Delegator(nameof(UpdateType))]
        public string UpdateTypeNote =>
            UpdateType == ILUpdateType.Adjustment
                ? "Raise (or lower) the Invert Level by :"
                : "Set IL higher (or lower) than GL by ";

        public int Height => 1;
        public ResizeMode ResizeMode => ResizeMode.CanResizeWithGrip;
        public SizeToContent SizeType => SizeToContent.WidthAndHeight;
        public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;
        public string Title => "Rules to Update Invert Level Dialog";
        public int Width => 1;
        public WindowStyle WindowStyle => WindowStyle.ToolWindow;
        public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        /// <summary>
        /// Each read creates a new command, and if RequestCloseDialog has no subscriber, running
        /// the command does nothing.
        /// </summary>
        public ICommand OK => new SimpleCommand(() => RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true)));
        public ICommand Cancel => new SimpleCommand(() => RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false)));
    }
}
