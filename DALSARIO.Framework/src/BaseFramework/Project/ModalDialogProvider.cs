/*
 * Shows Windows Forms save-file dialogs for image, spreadsheet, document and drawing export, each
 * opening in a shared per-user default folder. Each method disposes its dialog and returns the
 * chosen path, or null when the user cancels. Only the drawing dialog also reports which filter
 * was chosen; the others return just a path, so callers must infer the format from the file
 * extension.
 */
using System.Windows.Forms;
using DALSARIO.VectorDrawUtilities;

namespace DALSARIO.BaseFramework.Project
{
    /// <summary>
    /// One shared instance is exposed through Instance, but the public constructor still allows
    /// other instances, each with its own copy of the default folder.
    /// </summary>
    class ModalDialogProvider : IModalDialogProvider
    {
        public static ModalDialogProvider Instance { get; } = new ModalDialogProvider();

        /// <summary>
        /// Resolved once per instance from the per-user application data path, so every dialog from
        /// the same instance opens in the same folder.
        /// </summary>
        private string defaultFolder = System.IO.Path.Combine(Application.UserAppDataPath, "LoopWin Projects");

        public ModalDialogProvider()
        {
            
            
        }

        public string ExportImageDialog()
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = defaultFolder;
                // FilterIndex is 1-based, so index 1 preselects Bitmap; the two Excel entries let
                // this dialog return .xls or .xlsx paths as well as images.
                saveFileDialog.Filter = "Bitmap|*.bmp|Jpeg image|*.jpg|PNG image|*.png|Excel 2003|*.xls|Excel 2007|*.xlsx";
                saveFileDialog.FilterIndex = 1;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }

            return null;
        }

        public string ExportImageDialog2()
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = defaultFolder;
                // Same as ExportImageDialog but limited to the three bitmap formats.
                saveFileDialog.Filter = "Bitmap|*.bmp|Jpeg image|*.jpg|PNG image|*.png";
                saveFileDialog.FilterIndex = 1;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }

            return null;
        }

        public string ExportDocumentDialog(bool supportWord2010 = false)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                
                saveFileDialog.InitialDirectory = defaultFolder;
                // No FilterIndex is set, so the first entry is preselected: .docx when
                // supportWord2010 is true, otherwise .doc.
                if (supportWord2010)
                {
                    saveFileDialog.Filter = "Word 2010 Document|*.docx|Word Document (1997-2003)|*.doc|Adobe PDF|*.pdf";
                }
                else
                {
                    saveFileDialog.Filter = "Word Document (1997 - 2003)|*.doc|Adobe PDF|*.pdf";
                }

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }

            return null;
        }

        public string ExportSpreadsheetDialog()
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = defaultFolder;
                // Lists xlsx first, so index 1 preselects the newer workbook format.
                saveFileDialog.Filter = "Excel 2007|*.xlsx|Excel 2003|*.xls";
                saveFileDialog.FilterIndex = 1;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }

            return null;
        }

        public string ExportDrawingDialog(out VectorDrawUtilities.VDHelper.VDOutputFileFormatEnum format)
        {
            // Assigned before the dialog opens because an out parameter must be set on every path,
            // including cancel.
            format = VectorDrawUtilities.VDHelper.VDOutputFileFormatEnum.DWG2007;
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = defaultFolder;

                saveFileDialog.ShowHelp = false;
                saveFileDialog.Filter = "DXF version 2007|*.dxf|DXF version 2004|*.dxf|DXF version 2000|*.dxf|DWG format|*.dwg|DXF version 12|*.dxf|DXF version 14|*.dxf";
                // Index 4 is the single DWG entry, so it is preselected.
                saveFileDialog.FilterIndex = 4;
                saveFileDialog.AddExtension = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Maps the 1-based filter index to the enum by subtracting one, so the filter
                    // list order must match the enum member order; for example, choosing the
                    // second entry yields enum value 1.
                    format = (VectorDrawUtilities.VDHelper.VDOutputFileFormatEnum)(saveFileDialog.FilterIndex - 1);
                    return saveFileDialog.FileName;
                }
            }

            return null;
        }
    }
}
