/*
 * Supplies a property-grid drop-down listing design radii as integers. The list comes from the
 * engine's set of valid radii, read once when the type is first used. For a horizontal curve it is
 * narrowed to radii no smaller than the curve's minimum. EditValue stores the editor service in a
 * field while the drop-down is open, so that the list's click handler can close it.
 */
namespace DALSARIO.BrivoVik.UIEditor
{
	using System;
	using System.Linq;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Engine = DALSARIO.RenviTra.Engine;

    public class DesignRadiusUIEditor : UITypeEditor
    {
		#region Private declaration
        /// <summary>
        /// Shared by all instances and computed once, when the type is initialized; FillInList
        /// builds a filtered copy rather than changing it.
        /// </summary>
        private static int[] radiusArray = Engine.DesignRadiusHelper.GetValidValues();
		#endregion

		#region Private declaration
		private IWindowsFormsEditorService fEdSvc = null;    // IWindowsFormsEditorService object passed into EditValue inside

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
            if (pContext != null && pContext.Instance != null && pProvider != null)
            {
                try
                {
                    this.fEdSvc = (IWindowsFormsEditorService)pProvider.GetService(typeof(IWindowsFormsEditorService));

                    ListBox lbList = new ListBox();
                    lbList.Click += new EventHandler(this.List_Click);
                    this.FillInList(pContext, pProvider, lbList);
                    lbList.SelectedItem = pValue;
                    // DropDownControl returns only after the drop-down closes, which List_Click
                    // triggers on any click in the list, so the field must be set before this
                    // call.
                    this.fEdSvc.DropDownControl(lbList);
 
                    // Because pValue is preselected, closing without a click returns the current
                    // radius unchanged.
                    return lbList.SelectedItem;
                }
                finally
                {
                    // cleanup
                    this.fEdSvc = null;
                }
            }

            return pValue;
        }

        #region Protected methods
        protected void List_Click(Object pSender, EventArgs pArgs)
        {
            // close the drop down as soon as something is clicked
            this.fEdSvc.CloseDropDown();
        }

        protected void FillInList(ITypeDescriptorContext pContext, IServiceProvider pProvider, ListBox pListBox)
        {
            // fill in the listbox with whatever values you want to choose from

            pListBox.Items.Clear();
            int[] radiusArray = DesignRadiusUIEditor.radiusArray;
            if (pContext.Instance is HorzCurveFacade curve)
            {
                int minR = curve.MinRadius;
                // Keeps radii at or above the curve's minimum: for example, valid values 100, 200
                // and 300 with MinRadius 150 leave 200 and 300. Other instances get the full list.
                radiusArray = radiusArray.Where(x => x >= minR).ToArray();
            }
            foreach (int radius in radiusArray)
            {
                pListBox.Items.Add(radius);
            }
        }
        #endregion
    }
}
