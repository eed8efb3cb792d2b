/*
 * Supplies a property-grid drop-down for a lane count, offering the fixed integers 1 through 6.
 * Like the other drop-down editors, it keeps the editor service in a field only while the list is
 * open so that a click can close it, and it returns the selected item.
 */
namespace DALSARIO.BrivoVik.UIEditor
{
	using System;
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	public class LanesUIEditor : UITypeEditor
	{
		#region Private declaration
		/// <summary>
		/// Fixed choices shared by all instances; changing the allowed lane counts means changing
		/// this array.
		/// </summary>
		private static int[] lanesArray = new int[] { 1, 2, 3, 4, 5, 6 };
		#endregion

		#region Private declaration
		private IWindowsFormsEditorService fEdSvc = null;    // null if no UI editor editing is happening
		#endregion

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext pContext)
		{
			if (pContext != null && pContext.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(pContext);
		}

		// Displays the UI for value selection

		public override object EditValue(ITypeDescriptorContext pContext, IServiceProvider pProvider, Object pValue)
		{
			// Without a context, an instance or a provider, the value passes through untouched.
			if (pContext != null && pContext.Instance != null && pProvider != null)
			{
				try
				{
					fEdSvc = (IWindowsFormsEditorService)pProvider.GetService(typeof(IWindowsFormsEditorService));
					ListBox lbList = new ListBox();
					lbList.Click += new EventHandler(List_Click);
					FillInList(pContext, pProvider, lbList);
					lbList.SelectedItem = pValue;
					fEdSvc.DropDownControl(lbList);
					return lbList.SelectedItem;
				}
				finally
				{
					// Cleared in finally so that the field is null whenever no drop-down is open,
					// even after an exception.
					fEdSvc = null;
				}
			}
			return pValue;
		}

		#region Protected methods
		protected void List_Click(Object pSender, EventArgs pArgs)
		{
			fEdSvc.CloseDropDown();
		}

		protected void FillInList(ITypeDescriptorContext pContext, IServiceProvider pProvider, ListBox pListBox)
		{
			pListBox.Items.Clear();
			foreach (int lane in LanesUIEditor.lanesArray)
			{
				pListBox.Items.Add(lane);
			}
		}
		#endregion
	}
}
