/*
 * Base for the objects that build and reload one settings page: GetControl calls the subclass's
 * Load and hooks the control's Leave to Save, and FireChange records an edit and notifies Change
 * listeners.
 */
using System;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public abstract class ParametersControlFactory
    {

        public delegate void ParameterEventHandler(object sender, EventArgs e);
        public event ParameterEventHandler Change;

        public System.Windows.Forms.Control GetControl()
        {
            // Every call after the first raises Change when DirtyOnLoad is true, so reloading a
            // page marks this factory as edited.
            if (control != null && DirtyOnLoad)
            {
                FireChange(this, null);
            }

            control = Load();
            if (control != null) control.Leave += control_Leave;
            return control;
        }

        protected virtual void control_Leave(object sender, EventArgs e)
        {
            this.Save();
        }

        protected abstract System.Windows.Forms.Control Load();

        public abstract void Save();
        private System.Windows.Forms.Control control;
        private bool dirty = false;

        protected virtual bool DirtyOnLoad
        {
            get
            {
                return true;
            }
        }

        public virtual void DataChanged()
        {
            FireChange(this, null);
        }

        protected void FireChange(object sender, EventArgs e)
        {
            // dirty is never reset, so ContentEdited stays true once any change has been fired.
            dirty = true;
            if (Change != null)
                Change(sender, e);
        }

        public virtual bool ContentEdited
        {
            get
            {
                return dirty;
            }
        }
    }
}
