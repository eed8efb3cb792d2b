using System.Windows.Forms;

namespace DALSARIO.Framework.Interface
{
    /// <summary>
    /// provies methods that displays a dialog box that enables
    /// a user to select a file to save.
    /// </summary>
    public interface ISaveFileService
    {
        #region Save File Functions
        bool OverwritePrompt { get; set; }
        string FileName { get; set; }
        string Filter { get; set; }
        string InitialDirectory { get; set; }
        /// <summary>
        /// The result is nullable, so callers must handle null apart from true and false.
        /// </summary>
        bool? ShowDialog(IWin32Window owner);
        #endregion
    }
}
