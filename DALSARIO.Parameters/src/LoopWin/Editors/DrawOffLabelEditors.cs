using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DALSARIO.Parameters.LoopWin.Editors
{
    /// <summary>
    /// Dialog for choosing and ordering the columns of the node draw-off table. Every label may be
    /// moved, and the reset list comes from a new Analysis.
    /// </summary>
    public class dlgDrawOffLabelEditor : DALSARIO.Parameters.Editors.dlgBaseLabelEditor<DrawOffLabel>
    {
        public dlgDrawOffLabelEditor(List<DrawOffLabel> currentLabels)
            : base(currentLabels)
        {
            Text = "Node Draw-off Table";
        }

        protected override string GetName(DrawOffLabel item)
        {
            return DALSARIO.Utilities.Utils.EnumUtils.Name(item);
        }

        protected override bool CanBeMoved(DrawOffLabel item)
        {
            return true;
        }

        protected override List<DrawOffLabel> GetDefaultLabels()
        {
            return new Analysis().DrawOffLabelOrder;
        }
    }

    /// <summary>
    /// Names each draw-off label in the order text the same way as the editor dialog.
    /// </summary>
    internal class CutSectionLabelOrderConverter : DALSARIO.Parameters.Editors.BaseLabelOrderConverter<DrawOffLabel>
    {
        protected override string GetName(DrawOffLabel item)
        {
            return DALSARIO.Utilities.Utils.EnumUtils.Name(item);
        }
    }

    /// <summary>
    /// Values that are not a List&lt;DrawOffLabel&gt; are passed back unchanged. Cancelling keeps
    /// the old list, and OK returns the dialog's visible labels.
    /// </summary>
    internal class CutSectionLabelEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var list = value as List<DrawOffLabel>;
            if (list == null)
            {
                return value;
            }

            using (var dlg = new dlgDrawOffLabelEditor(list))
            {
                return dlg.ShowDialog() == DialogResult.OK ? dlg.VisibleLabel : value;
            }
        }
    }
}
