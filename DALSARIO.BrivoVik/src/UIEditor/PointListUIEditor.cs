/*
 * Edits a boundary's point list in a modal point-list dialog. EditValue lifts the boundary's 2D
 * points to 3D with zero height, and the dialog edits them in 2D mode. On OK the points are
 * converted back with ToPointD and returned as a new list. Any other instance, or a cancelled
 * dialog, returns the original value.
 */
namespace DALSARIO.BrivoVik.UIEditor
{
	using System;
    using System.Linq;
    using System.Drawing.Design;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    using DALSARIO.Geometry;
    using DALSARIO.Framework.Dialogs;

    public class PointListUIEditor : UITypeEditor
    {
        private bool showDialog(List<Point3D> pts)
        {
            using (var dlg = new dlgPointListEditor())
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.For2D = true;
                dlg.Points = pts;
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    // Replaces the contents of the caller's list in place, because EditValue keeps
                    // using ptList after this method returns.
                    pts.Clear();
                    pts.AddRange(dlg.Points);
                    return true;
                }
            }
            return false;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context.Instance is BoundaryFacade b)
            {
                var ptList = b.Points.Select(pt => new Point3D(pt.X, pt.Y, 0.0)).ToList();
                if (showDialog(ptList))
                {
                    return ptList.Select(x => x.ToPointD()).ToList();
                }
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
