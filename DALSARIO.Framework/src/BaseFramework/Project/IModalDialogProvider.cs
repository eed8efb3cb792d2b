using static DALSARIO.VectorDrawUtilities.VDHelper;

namespace DALSARIO.BaseFramework.Project
{
    /// <summary>
    /// Provides methods for opening dialog windows that require ShowDialog be called. This is
    /// useful for reducing coupling between ViewModels and how they are Viewed (windows, tabs...),
    /// while facilitating unit testing.
    /// </summary>
    public interface IModalDialogProvider
    {
        #region Modal Dialog Functions

        /// <summary>
        /// Opens a modal image exporting dialog window
        /// </summary>
        /// <returns>The file name to export to.</returns>
        string ExportImageDialog();

        /// <summary>
        /// Opens a modal export MS Word document dialog window
        /// </summary>
        /// <param name="supportWord2010">Whether the document should be saved in either,
        /// word 97-2003 or Word 2007+</param>
        string ExportDocumentDialog(bool supportWord2010);

        /// <summary>
        /// Opens a modal export DWG drawing dialog window
        /// </summary>
        /// <param name="format">The file export format (DWG / DXF)</param>
        /// <returns>The file name to export to.</returns>
        string ExportDrawingDialog(out VDOutputFileFormatEnum format);

        /// <summary>
        /// Opens a modal export MS Excel spreadsheet dialog window
        /// </summary>
        /// <returns>The file name to export to.</returns>
        string ExportSpreadsheetDialog();
        #endregion
    }
}
