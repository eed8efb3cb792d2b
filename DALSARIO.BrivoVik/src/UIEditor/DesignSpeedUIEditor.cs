/*
 * Supplies a property-grid drop-down of design speeds. The allowable speeds come from the V1 or V2
 * design standards, chosen by the project's road design setting, which is reached through the
 * edited object's ProjWeakRef. For a single edited object the list is also capped at its
 * MaxDesignSpeed. For a multi-selection, the first object's project chooses the standard and every
 * allowable speed is listed. The editor service is held in a field only while the drop-down is
 * open, so that the click handler can close it.
 */
namespace DALSARIO.BrivoVik.UIEditor
{
	using System;
	using System.Linq;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using DALSARIO.RenviTra.Engine;

    public class DesignSpeedUIEditor : UITypeEditor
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
                    this.fEdSvc = (IWindowsFormsEditorService)pProvider.GetService(typeof(IWindowsFormsEditorService));

                    ListBox lbList = new ListBox();
                    lbList.Click += new EventHandler(this.List_Click);
                    this.FillInList(pContext, pProvider, lbList);
                    // Preselects the current speed, so closing the list without clicking returns
                    // it unchanged.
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

            pListBox.Items.Clear();

            // Stays empty when the instance is neither an array nor an IEditableRoadSpecs, which
            // leaves the list empty.
            int[] speeds = new int[0];

            if (pContext.Instance is Array)
            {
                // A property grid with several selected objects passes them as an array; every
                // element must be an IEditableRoadSpecs for Cast to succeed, and at least one must
                // exist for editors[0].
                var editors = (pContext.Instance as Array).Cast<IEditableRoadSpecs>().ToArray();
                var editor = editors[0];
                speeds = editor.ProjWeakRef.Parameter.RoadDesign.DesignStandards == Parameters.Road.ParaRoad.StandardType.V1 ? new DALSARIO.RenviTra.Engine.Standards.V1.DesignStandards().GetAllowableSpeeds() : new DALSARIO.RenviTra.Engine.Standards.V2.DesignStandards().GetAllowableSpeeds();
            }
            else if (pContext.Instance is IEditableRoadSpecs)
            {
                var editor = pContext.Instance as IEditableRoadSpecs;
                speeds = editor.ProjWeakRef.Parameter.RoadDesign.DesignStandards == Parameters.Road.ParaRoad.StandardType.V1 ? new DALSARIO.RenviTra.Engine.Standards.V1.DesignStandards().GetAllowableSpeeds() : new DALSARIO.RenviTra.Engine.Standards.V2.DesignStandards().GetAllowableSpeeds();
                var maxSpeed = editor.MaxDesignSpeed;
                // For example, allowable speeds 40, 60, 80 and 100 with MaxDesignSpeed 80 leave
                // 40, 60 and 80.
                speeds = speeds.Where(x => x <= maxSpeed).ToArray();
            }
            foreach (int speed in speeds)
            {
                pListBox.Items.Add(speed);
            }
        }
        #endregion
    }
}
