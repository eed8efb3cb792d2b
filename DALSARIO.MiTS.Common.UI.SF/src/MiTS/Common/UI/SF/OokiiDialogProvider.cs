using System.Windows;
using DALSARIO.MiTS.Common.VM.Various;
using Microsoft.Win32;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>
    /// The open, save and folder dialogs of the application, owned by the dialog service's current
    /// window; each returns null when cancelled.
    /// </summary>
    public class OokiiDialogProvider : IFileDialogProvider
    {
        private readonly WpfDialogService _dialogService;

        public OokiiDialogProvider(WpfDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public string ShowOpenFileDialog(FileDialogOptions options) => Show(new OpenFileDialog(), options);

        public string ShowSaveFileDialog(FileDialogOptions options) => Show(new SaveFileDialog(), options);

        public string ShowDirectoryDialog(string folder)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = folder ?? string.Empty })
            {
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        private string Show(FileDialog dialog, FileDialogOptions options)
        {
            dialog.DefaultExt = options.DefaultExt;
            dialog.FileName = options.FileName ?? string.Empty;
            dialog.Filter = options.Filter;
            dialog.FilterIndex = options.FilterIndex;
            dialog.InitialDirectory = options.InitialDirectory;
            dialog.Title = options.Title;
            var owner = _dialogService?.GetCurrentWindow() ?? Application.Current?.MainWindow;
            if (dialog.ShowDialog(owner) != true) return null;
            // The choice of filter is handed back so that exporters know the chosen format.
            options.FilterIndex = dialog.FilterIndex;
            return dialog.FileName;
        }
    }
}
