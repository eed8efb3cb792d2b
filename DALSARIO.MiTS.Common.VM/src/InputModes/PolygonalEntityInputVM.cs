/*
 * Base view model for polygon-style input modes: it starts in line input, exposes an offset text
 * box, and offers a close command that is enabled only while IsInInput is true and only raises
 * CloseCommandRequest for a listener to act on. Subclasses supply the segment count and the delete
 * command.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Renderers;
using System;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.InputModes
{
	public abstract class PolygonalEntityInputVM : ObservableObject, IPolygonInputVM
	{
		protected PolygonalEntityInputVM(OffsetTextBoxVM txtBox)
		{
			TextBox = txtBox;
			CurrentInputType = InputType.Line;
		}

		public OffsetTextBoxVM TextBox { get; }

		public InputType CurrentInputType
		{
		    get { return Get<InputType>(); }
		    set { Set(value); }
		}

		public bool IsInInput
		{
		    get { return Get<bool>(); }
		    set { Set(value); }
		}

		#region Close Command

	    public event EventHandler CloseCommandRequest;

		public ICommand CCloseCommand => new ObservingConditionalCommand(this, "CanClose", DoCloseCommand);

		[Delegator("IsInInput")]
		private bool CanClose => IsInInput;

		private void DoCloseCommand()
		{
			// With no subscriber the request is simply dropped.
			CloseCommandRequest?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region IPolygonInputVM

		public abstract int CurveSegmentCount { get; }

		public abstract ICommand Delete { get; }

		#endregion
	}
}
