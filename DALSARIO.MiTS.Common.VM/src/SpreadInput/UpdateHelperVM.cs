/*
 * Asks the user, in a dialog titled "Apply " plus the given type, how many items to apply a change
 * to, up to max.
 */
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.MiTS.Common.VM.Dialogs;

namespace DALSARIO.MiTS.Common.VM.SpreadInput
{
    public class UpdateHelperVM
    {
	    private readonly IDialogService _dlgSvc;

	    public IActionManager ActionManager { get; }

	    public UpdateHelperVM(IDialogService dlgSvc, IActionManager actionManager)
        {
	        _dlgSvc = dlgSvc;
	        ActionManager = actionManager;
        }

		public int? GetNrItems(string type, int max)
		{
			var dlg = new NrRowsDialogVM(max) { Title = "Apply " + type };
			if (_dlgSvc.ShowDialog(dlg) == true)
			{
				return dlg.Value;
			}

			// Any dialog result other than true, such as cancel, yields null.
			return null;
		}
    }
}
