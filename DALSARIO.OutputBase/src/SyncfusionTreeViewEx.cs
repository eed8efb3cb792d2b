/*
 * Extends the Syncfusion tree view with a SelectedNodeChanged event. The event is raised after
 * every selection and also on any mouse-up while no node is selected. The Obsolete attribute is
 * set as an error, so any code that uses this type fails to compile.
 */
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace DALSARIO.OutputBase
{
    [Obsolete("Should now be retired because TreeViewAdv has an equivalent event, nodemouseclick", true)]
    public class SyncfusionTreeViewEx : TreeViewAdv
    {
        public event EventHandler SelectedNodeChanged;

        public SyncfusionTreeViewEx() :base()
        {
            AfterSelect += new EventHandler(TreeViewAfterSelect);
            MouseUp += new MouseEventHandler(MouseUpEvent);
        }

        private void TreeViewAfterSelect(object sender, EventArgs e)
        {
            SelectNodeChangedEvent(sender, e);
        }

        private void SelectNodeChangedEvent(object sender, EventArgs e)
        {
            SelectedNodeChanged?.Invoke(sender, e);
        }

        private void MouseUpEvent(object sender, MouseEventArgs e)
        {
            if (SelectedNode == null)
            {
                // A mouse-up with nothing selected also raises the event, with empty EventArgs, so
                // listeners hear about clicks that leave no node selected.
                SelectNodeChangedEvent(sender, new EventArgs());
            }
        }
    }
}
