/*
 * Holds a runoff coefficient picked in a dialog. `Select` stores the value and closes with true.
 * The event is raised without a null check, so a handler must be attached before `Select` is
 * called.
 */
using System;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
	public class RunoffCoefficientDialogVM : IDialogVM
	{
		public double Value { get; private set; }

		public void Select(double value)
		{
			Value = value;
			RequestCloseDialog(this, new RequestCloseEventArgs(true));
		}

		public int Height => 500;

		public ResizeMode ResizeMode => ResizeMode.NoResize;

		public SizeToContent SizeType => SizeToContent.WidthAndHeight;

		public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;

		public string Title => "Runoff Coefficient";

		public int Width => 500;

		public WindowStyle WindowStyle => WindowStyle.ToolWindow;

		public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;
	}
}
