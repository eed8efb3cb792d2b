using System.Windows.Forms;

namespace DALSARIO.Framework.Interface
{
    /// <summary>
    /// Provides function that displays a dialog box that enables
    /// the user to select a file to open.
    /// </summary>
    public interface IOpenFileService
    {
        #region Open File Functions
        string FileName { get; set; }
        string Filter { get; set; }
        string InitialDirectory { get; set; }
        int FilterIndex { get; set; }
        bool RestoreDirectory { get; set; }
        string Title { get; set; }
        /// <summary>
        /// The result is nullable, so callers must handle null as well as true and false.
        /// </summary>
        bool? ShowDialog(IWin32Window owner);

        #endregion
    }
}
