/*
 * Holds the user's drawing choice for an import dialog: the file path, whether the drawing is used
 * as a tracing, and whether to purge it. The ImportFile command opens a file dialog limited to
 * line-entity import formats and stores a non-blank result in FilePath, and listeners react to
 * that change notification. A cancelled or blank pick leaves the previous path as it was.
 */
using System;
using DALSARIO.Library.Mvvm;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class DrawingSelectionVM : ObservableObject
    {
        private readonly IFileDialogProvider _fileDialogProvider;

        public DrawingSelectionVM(bool useAsTracing, IFileDialogProvider fileDialogProvider)
        {
            _fileDialogProvider = fileDialogProvider;
            UseAsTracing = useAsTracing;
            // Purging starts switched on for every new selection.
            DoPurge = true;
        }

        public string FilePath
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// A new command object is built each time this property is read.
        /// </summary>
        public ICommand ImportFile => new SimpleCommand(DoImportFile);

        #region File Picking

        public bool UseAsTracing
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string SelectFile()
        {
            var options = new FileDialogOptions
                          {
                              Filter = ImporterHelper.LineEntityImportFilter,
                              Title = "Open Drawing"
                          };
            var file = _fileDialogProvider.ShowOpenFileDialog(options);
            // A blank or whitespace-only result becomes null, so callers only need a null check.
            return String.IsNullOrWhiteSpace(file) ? null : file;
        }

        private void DoImportFile()
        {
            var file = SelectFile();
            if (String.IsNullOrWhiteSpace(file))
                return;
            FilePath = file;
        }

        #endregion

        public bool DoPurge
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
