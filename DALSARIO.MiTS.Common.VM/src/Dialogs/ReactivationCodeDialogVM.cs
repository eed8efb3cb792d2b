/*
 * Collects a reactivation code. OK passes the code to `ActivateReActivate.ReactiveLicense` and
 * closes the dialog with that call's result. Cancel closes with false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
	public class ReactivationCodeDialogVM : IDialogVM
	{
	
		public int Height => 1;

		public ResizeMode ResizeMode => ResizeMode.CanResize;

		public SizeToContent SizeType => SizeToContent.WidthAndHeight;

		public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;

		public string Title => "Reactivation Dialog";

		public int Width => 1;

		public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;

		public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

		/// <summary>
		/// A plain auto-property with no change notification, so the view only pushes values into
		/// it.
		/// </summary>
		public string ReactivationCode { get; set; }

		public ICommand OKCommand
		{
			get => new SimpleCommand(SimpleMethod);
		}


		private void SimpleMethod()
		{
			// The dialog closes on both outcomes. The caller tells success from failure by the
			// `RequestCloseEventArgs` flag.
			bool result = DALSARIO.MiTS.Common.VM.Various.ActivateReActivate.ReactiveLicense(this.ReactivationCode);
			if (result)
			{
				RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(true));
			}
			else
			{
				RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false));
			}
			
		}




		public ICommand CancelCommand
		{
			get => new SimpleCommand(() => { RequestCloseDialog?.Invoke(this, new RequestCloseEventArgs(false)); });
		}
	}
}
