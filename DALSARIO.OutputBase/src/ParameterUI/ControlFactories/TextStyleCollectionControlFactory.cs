/*
 * Edits a sorted map of report text styles through a TextStyleCollectionControl. Load fills the
 * control and subscribes to SheetValueChanged. Each change refreshes the control and raises
 * FireChange. Save writes the edited styles back into the dictionary given to the constructor.
 */
using DALSARIO.OutputBase.Control;
using DALSARIO.Parameters;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class TextStyleCollectionControlFactory : ParametersControlFactory
    {
        protected SortedDictionary<ReportTextStyleEnum, ReportTextStyle> contents;
        protected TextStyleCollectionControl control;

        /// <summary>
        /// The dictionary is kept by reference, so Save updates the caller's instance.
        /// </summary>
        public TextStyleCollectionControlFactory(SortedDictionary<ReportTextStyleEnum, ReportTextStyle> contents)
        {
            this.contents = contents;
            control = new TextStyleCollectionControl();
        }

        protected override System.Windows.Forms.Control Load()
        {
            control.LoadTextStyles(contents);
            control.SheetValueChanged += control_SheetValueChanged;
            return control;
        }

        private void control_SheetValueChanged(object s, System.EventArgs e)
        {
            control.Refresh();
            FireChange(s, e);
        }
        
        public override void Save()
        {
            control.SaveTextStyles(contents);
        }
    }
}
