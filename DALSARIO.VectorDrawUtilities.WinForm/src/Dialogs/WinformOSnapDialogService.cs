/*
 * Shows VectorDraw's object-snap dialog through IOSnapDialogService and reports true only when the
 * user confirms with OK.
 */
using DALSARIO.VectorDrawUtilities.Interface;
using System.Windows.Forms;
using VectorDraw.Professional.Dialogs;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.WinForm.Dialogs
{
    public class WinformOSnapDialogService :IOSnapDialogService
    {
        public object ParentControl { get; set; }

        public bool? Show(vdDocument doc)
        {
            // If ParentControl is not a WinForms Control, the `as` cast yields null and the dialog
            // is given no owner.
            return OSnapDialog.Show(doc, ParentControl as Control) == DialogResult.OK ? true : false;
        }
    }
}
