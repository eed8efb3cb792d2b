using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Protection.Hardlock;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    /// <summary>
    /// View model to show Hardlock information and to Deactivate a hardlock.
    /// </summary>
    public class HardlockDialogVM : IDialogVM
    {
        private readonly IDialogService _diagSrv;

        #region Command Binding
        /// <summary>
        /// Deactivates a current harlock.
        /// </summary>
        public ICommand DeactivateCommand
        {
            get { return new SimpleCommand(DeactivateMethod); }
        }

        /// <summary>
        /// Takes the deactivation code, shows it in an OK/Cancel dialog and copies it to the
        /// clipboard only when OK gives true.
        /// </summary>
        private void DeactivateMethod()
        {
            // DeactivateCode is called as soon as the command runs; the message text says the
            // software is already deactivated, so Cancel only skips the copy.
            var deactivationCode = ActivateReActivate.DeactivateCode();
            ConfirmationDialogVM conf = ConfirmationDialogVM.CreateOKCancelDialog();
            conf.Title = "Deactivation code";
            conf.Content = "Your software has been deactivated. Your deactivation code is " + deactivationCode + ". Please send the code to support@modeller-help.example for for the next step. Click OK to copy the deactivation code.";

            // Compares with true because ShowDialog gives a nullable result.
            if (_diagSrv.ShowDialog(conf) == true)
            {
                Clipboard.SetText(deactivationCode);
            }
        }

        public ICommand OK
        {
            get { return new SimpleCommand(() => { this.RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true)); }); }
        }
        #endregion

        #region Hardlock Properties
        /// <summary>
        /// The hardlock identifier.
        /// </summary>
        public string HardlockID { get; }

        /// <summary>
        /// The customer id, obtained as combination of the device type and serial number.
        /// </summary>
        public string CustomerID { get; }

        /// <summary>
        /// The available applications of the hardlock as a , separated list.
        /// </summary>
        public string Applications { get; }

        /// <summary>
        /// The device type of the hardlock.
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// The date the hardlock was created.
        /// </summary>
        public string CreationDate { get; }

        /// <summary>
        /// The expiry date of the hardlock.
        /// </summary>
        public string ExpiryDate { get; }

        /// <summary>
        /// A null hardlock leaves every property null and no dialog service stored, so the dialog
        /// shows blanks and DeactivateCommand would fail.
        /// </summary>
        public HardlockDialogVM(HardlockInfo hardlock, IDialogService dialogSrv)
        {
            if (hardlock == null)
                return;

            _diagSrv = dialogSrv;

            HardlockID = hardlock.HardlockID;
            // For example, device type "USB" and serial 1234 give "USB-1234".
            CustomerID = hardlock.DeviceType + "-" + hardlock.SerialNumber;
            Applications = String.Join(", ", hardlock.AvailableApps.Select(arr => arr.Description()));
            Type = hardlock.DeviceType.ToString();
            CreationDate = hardlock.BuildDate.ToString();
            // With no timer information ExpiryDate stays null and shows as blank.
            ExpiryDate = hardlock.TimerInformation?.ExpiryDate.ToString();
        }
        #endregion

        #region IDialogVM Members
        public int Height
        {
            get { return 1; }
        }

        public ResizeMode ResizeMode
        {
            get { return ResizeMode.NoResize; }
        }

        public SizeToContent SizeType
        {
            get { return SizeToContent.WidthAndHeight; }
        }

        public WindowStartupLocation StartupLocation
        {
            get { return WindowStartupLocation.CenterOwner; }
        }

        public string Title
        {
            get { return "Hardlock info"; }
        }

        public int Width
        {
            get { return 1; }
        }

        public WindowStyle WindowStyle
        {
            get { return WindowStyle.SingleBorderWindow; }
        }

        public event System.EventHandler<RequestCloseEventArgs> RequestCloseDialog;
        #endregion
    }
}
