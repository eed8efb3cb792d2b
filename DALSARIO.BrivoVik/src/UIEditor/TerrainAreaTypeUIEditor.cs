/*
 * Supplies a property-grid drop-down of terrain types. The choices come from the project's terrain
 * list, filtered by the edited object's location type. With several selected objects, the first
 * one's project and location decide the list. The editor service is held in a field while the
 * drop-down is open, so that a click in the list can close it.
 */
namespace DALSARIO.BrivoVik.UIEditor
{
	using System;
	using System.Linq;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;


    public class TerrainAreaTypeUIEditor : UITypeEditor
    {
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
                    // DropDownControl blocks until the list closes, which is why the service must
                    // be reachable from List_Click through this field.
                    this.fEdSvc = (IWindowsFormsEditorService)pProvider.GetService(typeof(IWindowsFormsEditorService));

                    ListBox lbList = new ListBox();
                    lbList.Click += new EventHandler(this.List_Click);
                    this.FillInList(pContext, pProvider, lbList);
                    // Set after FillInList so that the list is bound before the current terrain is
                    // preselected.
                    lbList.SelectedItem = pValue;
                    this.fEdSvc.DropDownControl(lbList);
 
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

            if (pContext.Instance is Array)
            {
                // Every selected object must be an IEditableRoadSpecs, and at least one must
                // exist.
                var editors = (pContext.Instance as Array).Cast<IEditableRoadSpecs>().ToArray();
                var rep = editors[0];
                pListBox.DataSource = rep.ProjWeakRef.RoadProject.TerrainList.GetTerrains(rep.LocationType);
            }
            else if (pContext.Instance is IEditableRoadSpecs)
            {
                var editor = pContext.Instance as IEditableRoadSpecs;
                pListBox.DataSource = editor.ProjWeakRef.RoadProject.TerrainList.GetTerrains(editor.LocationType);
            }
        }
        #endregion
    }
}
