/*
 * Adapts a BaseInputLayerControl to the factory contract: Load fills the control from the held
 * contents and listens to its SheetValueChanged, and Save writes the control back into that same
 * contents object. Each sheet edit refreshes the control and raises Change, which is how the
 * dialog notices edits.
 */
using System;
using System.Windows.Forms;

using DALSARIO.OutputBase.Control;
using DALSARIO.Parameters;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class BaseInputLayerControlFactory<T> : ParametersControlFactory
    {
        protected T contents;
        protected BaseInputLayerControl<T> control;

        public BaseInputLayerControlFactory(T contents, BaseInputLayerControl<T> control)
        {
            this.contents = contents;
            this.control = control;
        }

        protected override System.Windows.Forms.Control Load()
        {
            control.LoadLayer(contents);
            control.SheetValueChanged += control_SheetValueChanged;
            return control;
        }

        void control_SheetValueChanged(object s, EventArgs e)
        {
            control.Refresh();
            FireChange(s, e);
        }

        public override void Save()
        {
            control.SaveLayer(contents);
        }

    }
}
