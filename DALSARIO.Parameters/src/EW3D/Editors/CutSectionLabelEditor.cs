/*
 * Lets a property grid edit a List of CutSectionLabel through a modal dialog.
 * CutSectionLabelEditor opens dlgCutSectionLabelEditor on the current list, and the dialog
 * supplies label names, movability and the default order to its base label editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DALSARIO.Parameters.EW3D.Editors
{
    public class dlgCutSectionLabelEditor : DALSARIO.Parameters.Editors.dlgBaseLabelEditor<CutSectionLabel>
    {
        public dlgCutSectionLabelEditor(List<CutSectionLabel> currentLabels)
            : base(currentLabels)
        {
            Text = "Cut Section Label";
        }

        protected override string GetName(CutSectionLabel item)
        {
            return DALSARIO.Utilities.Utils.EnumUtils.Name(item);
        }

        /// <summary>
        /// Every cut section label may be reordered.
        /// </summary>
        protected override bool CanBeMoved(CutSectionLabel item)
        {
            return true;
        }

        /// <summary>
        /// The defaults come from a freshly built Detail, so they follow that class's
        /// CutSectionLabelOrder.
        /// </summary>
        protected override List<CutSectionLabel> GetDefaultLabels()
        {
            return new Detail().CutSectionLabelOrder;
        }
    }
    internal class CutSectionLabelEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        /// <summary>
        /// A value that is not a List&lt;CutSectionLabel&gt; is returned untouched. On OK the
        /// dialog's VisibleLabel replaces it, and any other dialog result keeps the original value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var list = value as List<CutSectionLabel>;
            if (list == null)
            {
                return value;
            }

            using (var dlg = new dlgCutSectionLabelEditor(list))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    return dlg.VisibleLabel;
                }
                return value;
            }
        }
    }
}
